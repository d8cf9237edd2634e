/*
 * An RGB paint colour that prints as #RRGGBB in upper-case hex.
 */
namespace DesertPaintCodex.Models;

public record PaintColor(byte Red, byte Green, byte Blue) {
	public string ToHexString() => $"#{Red:X2}{Green:X2}{Blue:X2}";
}
