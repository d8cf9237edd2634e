/*
 * Holds a list of reagent quantities and derives the recipe's concentration, cost and mixed colour
 * from it. ComputeColor takes its pair reactions from a lookup the caller passes in, and
 * MissingReactions names the pairs that a profile lacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DesertPaintCodex.Services;

namespace DesertPaintCodex.Models;

public class PaintRecipe {
	public const int PaintMinConcentration = 10;
	public const int RibbonMinConcentration = 50;

	public List<RecipeComponent> Components { get; } = new();

	/// <summary>
	/// Concentration counts catalysts too, while the colour average below leaves them out.
	/// </summary>
	public int Concentration => Components.Sum(c => c.Quantity);
	public int Cost => Components.Sum(c => c.Quantity * c.Reagent.Cost);

	public void AddReagent(Reagent reagent, int quantity) => Components.Add(new RecipeComponent(reagent, quantity));

	/// <summary>
	/// Every unordered pair of distinct reagents in the recipe.
	/// </summary>
	private IEnumerable<(Reagent, Reagent)> Pairs() {
		var reagents = Components.Select(c => c.Reagent).Distinct().ToList();
		for (int i = 0; i < reagents.Count; i++)
			for (int j = i + 1; j < reagents.Count; j++)
				yield return (reagents[i], reagents[j]);
	}

	/// <summary>
	/// The quantity-weighted average of the non-catalyst colours plus each pair's reaction, rounded
	/// and clamped. Null without a coloured reagent or while a pair's reaction is unknown.
	/// </summary>
	public PaintColor? ComputeColor(Func<Reagent, Reagent, Reaction?> reactionOf) {
		// Catalysts add no colour and zero quantities add no weight, so both are dropped from the
		// average; e.g. Red 2 at (200,0,0) and Blue 1 at (0,0,90) give red 400/3 ≈ 133.3 and blue
		// 90/3 = 30.
		var colored = Components.Where(c => !c.Reagent.IsCatalyst && c.Quantity > 0).ToList();
		double total = colored.Sum(c => c.Quantity);
		if (total == 0) return null;
		double red = colored.Sum(c => c.Quantity * c.Reagent.Color!.Red) / total;
		double green = colored.Sum(c => c.Quantity * c.Reagent.Color!.Green) / total;
		double blue = colored.Sum(c => c.Quantity * c.Reagent.Color!.Blue) / total;
		// Each distinct pair's reaction is added once after averaging, so it is not weighted by
		// quantity: the mix above with reaction (-10,0,5) reaches (123.3,0,35) before rounding.
		foreach (var (a, b) in Pairs()) {
			var reaction = reactionOf(a, b);
			if (reaction == null) return null;
			red += reaction.Red;
			green += reaction.Green;
			blue += reaction.Blue;
		}
		return new PaintColor(Channel(red), Channel(green), Channel(blue));
	}

	/// <summary>
	/// Rounds halves away from zero, e.g. 254.5 becomes 255, then clamps channels that reactions
	/// pushed below 0 or above 255.
	/// </summary>
	private static byte Channel(double value) => (byte)Math.Clamp(Math.Round(value, MidpointRounding.AwayFromZero), 0, 255);

	public List<string> MissingReactions(PlayerProfile profile) =>
		Pairs().Where(p => profile.FindReaction(p.Item1, p.Item2) == null)
			.Select(p => $"{p.Item1.Name} + {p.Item2.Name}").ToList();

	public override string ToString() => string.Join(", ", Components.Select(c => $"{c.Reagent.Name} {c.Quantity}"));
}
