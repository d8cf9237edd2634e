/*
 * Reads a screen area through Xlib and looks for the Pigment Lab swatch in it. Capture takes the
 * area saved in settings, or the whole screen when no positive width and height are saved, and
 * copies each pixel's low 24 bits into a row-major array for FindSwatch. FindSwatch looks for the
 * top-left corner of a uniform square with black to its left and above, and IsSwatch then checks
 * the whole square and its frame.
 */
using System;
using System.Runtime.InteropServices;
using DesertPaintCodex.Models;

namespace DesertPaintCodex.Services;

/// <summary>
/// Reads the game's screen: grabs the area saved in settings from the X display and finds the
/// Pigment Lab's result swatch in it.
/// </summary>
public static class ScreenCapture {
	/// <summary>
	/// Counted in game pixels; the pixel multiplier converts it to screen pixels.
	/// </summary>
	private const int MinSwatchSize = 20;
	private const uint Black = 0x000000;

	[DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
	[DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);
	[DllImport("libX11.so.6")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
	[DllImport("libX11.so.6")] private static extern int XDefaultScreen(IntPtr display);
	[DllImport("libX11.so.6")] private static extern int XDisplayWidth(IntPtr display, int screen);
	[DllImport("libX11.so.6")] private static extern int XDisplayHeight(IntPtr display, int screen);
	[DllImport("libX11.so.6")] private static extern IntPtr XGetImage(IntPtr display, IntPtr drawable, int x, int y,
		uint width, uint height, ulong planeMask, int format);
	[DllImport("libX11.so.6")] private static extern ulong XGetPixel(IntPtr image, int x, int y);
	[DllImport("libX11.so.6")] private static extern int XDestroyImage(IntPtr image);

	/// <summary>
	/// The swatch's colour, or a message for the user when it cannot be read.
	/// </summary>
	public static (PaintColor? Color, string? Error) Capture() {
		IntPtr display = XOpenDisplay(IntPtr.Zero);
		if (display == IntPtr.Zero) return (null, "Could not open the X display to read the screen.");
		try {
			int screen = XDefaultScreen(display);
			int width = SettingsService.Get(SettingKey.ScreenWidth, 0);
			int height = SettingsService.Get(SettingKey.ScreenHeight, 0);
			// The X and Y offsets are read only when a size is saved; otherwise capture starts at
			// 0, 0.
			int x = 0, y = 0;
			if (width > 0 && height > 0) {
				x = SettingsService.Get(SettingKey.ScreenX, 0);
				y = SettingsService.Get(SettingKey.ScreenY, 0);
			} else {
				width = XDisplayWidth(display, screen);
				height = XDisplayHeight(display, screen);
			}
			// A plane mask with every bit set asks for all colour planes.
			IntPtr image = XGetImage(display, XDefaultRootWindow(display), x, y, (uint)width, (uint)height, ulong.MaxValue, 2);
			if (image == IntPtr.Zero) return (null, "Could not read the screen area in Screen Settings.");
			var pixels = new uint[width * height];
			for (int row = 0; row < height; row++)
				for (int col = 0; col < width; col++)
					pixels[row * width + col] = (uint)XGetPixel(image, col, row) & 0xFFFFFF;
			XDestroyImage(image);
			var color = FindSwatch(pixels, width, height, SettingsService.Get(SettingKey.PixelMultiplier, 1));
			return color == null ? (null, "No Pigment Lab swatch was found on the screen.") : (color, null);
		} finally {
			// The display is closed on every return that follows a successful open.
			XCloseDisplay(display);
		}
	}

	/// <summary>
	/// Finds a square of one colour, at least 20 x 20 game pixels, inside a black frame one game
	/// pixel wide. Pixels are 0xRRGGBB, row by row.
	/// </summary>
	public static PaintColor? FindSwatch(uint[] pixels, int width, int height, int multiplier) {
		// With multiplier 2, the square must be at least 40 screen pixels wide, and the frame is 2
		// pixels thick.
		int min = MinSwatchSize * multiplier;
		for (int y = multiplier; y + min < height; y++) {
			for (int x = multiplier; x + min < width; x++) {
				uint color = pixels[y * width + x];
				// A candidate corner is non-black with black one game pixel to its left and above;
				// starting both loops at multiplier keeps those reads inside the array.
				if (color == Black || pixels[y * width + x - multiplier] != Black || pixels[(y - multiplier) * width + x] != Black) continue;
				int size = 0;
				while (x + size < width && pixels[y * width + x + size] == color) size++;
				// Also requires room for the right and bottom frame before IsSwatch reads it.
				if (size < min || x + size + multiplier > width || y + size + multiplier > height) continue;
				if (IsSwatch(pixels, width, x, y, size, multiplier, color)) {
					return new PaintColor((byte)(color >> 16), (byte)(color >> 8), (byte)color);
				}
			}
		}
		return null;
	}

	private static bool IsSwatch(uint[] pixels, int width, int left, int top, int size, int multiplier, uint color) {
		// Walks the square plus its frame: every pixel inside must equal the colour and every
		// frame pixel must be black.
		for (int y = top - multiplier; y < top + size + multiplier; y++) {
			for (int x = left - multiplier; x < left + size + multiplier; x++) {
				bool inside = x >= left && x < left + size && y >= top && y < top + size;
				if (pixels[y * width + x] != (inside ? color : Black)) return false;
			}
		}
		return true;
	}
}
