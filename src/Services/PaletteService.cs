using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DesertPaintCodex.Models;

namespace DesertPaintCodex.Services;

/// <summary>
/// The game's paint colours, from Data/colors.txt: Name|R|G|B.
/// </summary>
public static class PaletteService {
	private static readonly List<(string Name, PaintColor Color)> Colors =
		File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "colors.txt"))
			.Where(line => line.Trim().Length > 0)
			.Select(line => line.Split('|'))
			.Select(p => (p[0], new PaintColor(byte.Parse(p[1]), byte.Parse(p[2]), byte.Parse(p[3]))))
			.ToList();

	/// <summary>
	/// The name of the palette colour at the least squared RGB distance.
	/// </summary>
	public static string FindNearest(PaintColor color) =>
		Colors.MinBy(c => Square(c.Color.Red - color.Red) + Square(c.Color.Green - color.Green) + Square(c.Color.Blue - color.Blue)).Name;

	private static int Square(int value) => value * value;
}
