/*
 * Reads the reagent list once, when the class is first used, and finds reagents by their name or
 * by their PracticalPaint name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DesertPaintCodex.Models;

namespace DesertPaintCodex.Services;

/// <summary>
/// The reagents of Data/ingredients.txt: Name|PracticalPaintName|R|G|B, or Name|PracticalPaintName|catalyst.
/// </summary>
public static class ReagentService {
	public static List<Reagent> Reagents { get; } = Load();

	private static List<Reagent> Load() =>
		File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "ingredients.txt"))
			.Where(line => line.Trim().Length > 0)
			.Select(line => line.Split('|'))
			.Select(p => new Reagent(p[0], p[1],
				p[2] == "catalyst" ? null : new PaintColor(byte.Parse(p[2]), byte.Parse(p[3]), byte.Parse(p[4]))))
			.ToList();

	/// <summary>
	/// Exact, case-sensitive match; the first reagent in the list wins, and null means the name is
	/// unknown.
	/// </summary>
	public static Reagent? FindByName(string name) => Reagents.FirstOrDefault(r => r.Name == name);

	public static Reagent? FindByPracticalPaintName(string name) => Reagents.FirstOrDefault(r => r.PracticalPaintName == name);
}
