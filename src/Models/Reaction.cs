namespace DesertPaintCodex.Models;

/// <summary>
/// The change that a pair of reagents makes to a mix, per channel.
/// </summary>
public record Reaction(int Red, int Green, int Blue) {
	public override string ToString() => $"{Red}, {Green}, {Blue}";
}
