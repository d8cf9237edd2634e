/*
 * Tests colour mixing, missing-reaction reporting, profile persistence, and the simulator view
 * model. A mix is the quantity-weighted average of the reagents' colours plus each known pair's
 * reaction, rounded down and clamped per channel. Catalysts add only their reactions, and a mix
 * with a missing reaction, or of catalysts alone, has no colour. A saved profile reloads with the
 * same reactions, found in either order, and separate paint and ribbon books. The simulator test
 * walks through picking reagents, editing quantities and storing the resulting recipe.
 */
using System;
using System.IO;
using DesertPaintCodex.Models;
using DesertPaintCodex.Services;
using DesertPaintCodex.ViewModels;
using Xunit;
using static DesertPaintCodex.Tests.TestSetup;

namespace DesertPaintCodex.Tests;

public class SimulatorTests {
	[Fact]
	public void MixIsWeightedAverageOfColoursPlusEachPairsReactionRounded() {
		var profile = NewProfile();
		profile.SetReaction(R("Silver Powder"), R("Copper"), new Reaction(-10, 5, 20));
		// Copper (64,192,192) x3 and Silver Powder (16,16,32) x1: (52, 148, 152) before the reaction.
		var recipe = Recipe(("Copper", 3), ("Silver Powder", 1));
		// Adding the one reaction: 52 − 10 = 42, 148 + 5 = 153 and 152 + 20 = 172.
		Assert.Equal(new PaintColor(42, 153, 172), recipe.ComputeColor(profile.FindReaction));
		// Carrot (224,112,32) + Clay (128,96,32) x2: red 160, green 101.33 rounds down, blue 32.
		profile.SetReaction(R("Carrot"), R("Clay"), new Reaction(0, 0, 0));
		// A zero reaction still counts as known; without it this mix would have no colour.
		Assert.Equal(new PaintColor(160, 101, 32), Recipe(("Carrot", 1), ("Clay", 2)).ComputeColor(profile.FindReaction));
	}

	[Fact]
	public void CatalystsAddOnlyTheirReactionsAndChannelsClamp() {
		var profile = NewProfile();
		profile.SetReaction(R("Copper"), R("Lime"), new Reaction(-100, 90, 0));
		var recipe = Recipe(("Copper", 5), ("Lime", 5));
		// Lime's colour does not enter the average, only its reaction does: 64 − 100 clamps to 0,
		// 192 + 90 clamps to 255, and blue stays 192.
		Assert.Equal(new PaintColor(0, 255, 192), recipe.ComputeColor(profile.FindReaction));
		// Even with every reaction known as zero, a mix of catalysts alone has no colour.
		Assert.Null(Recipe(("Lime", 5), ("Sulfur", 5)).ComputeColor((_, _) => new Reaction(0, 0, 0)));
	}

	[Fact]
	public void MissingReactionsLeaveNoColourAndAreListed() {
		var profile = NewProfile();
		profile.SetReaction(R("Copper"), R("Carrot"), new Reaction(1, 1, 1));
		var recipe = Recipe(("Copper", 4), ("Carrot", 4), ("Clay", 1));
		Assert.Null(recipe.ComputeColor(profile.FindReaction));
		// Each unknown pair is listed as "A + B", in recipe order.
		Assert.Equal(new[] { "Copper + Clay", "Carrot + Clay" }, recipe.MissingReactions(profile));
		// Concentration is still the total quantity, 4 + 4 + 1, even without a colour.
		Assert.Equal(9, recipe.Concentration);
	}

	[Fact]
	public void ProfileSavesAndLoadsReactionsBothWaysRoundAndRecipes() {
		var profile = NewProfile();
		profile.SetReaction(R("Copper"), R("Silver Powder"), new Reaction(-10, 5, 20));
		profile.SetRecipe("Teal", Recipe(("Copper", 5), ("Silver Powder", 5)), false);
		profile.SetRecipe("Navy", Recipe(("Silver Powder", 50)), true);
		Assert.True(profile.HasUnsavedChanges);
		profile.Save();
		Assert.False(profile.HasUnsavedChanges);

		var loaded = new PlayerProfile(profile.Name, profile.Folder);
		loaded.Load();
		// The reaction was stored as Copper with Silver Powder and is found in the reverse order
		// after reloading.
		Assert.Equal(new Reaction(-10, 5, 20), loaded.FindReaction(R("Silver Powder"), R("Copper")));
		Assert.Null(loaded.FindReaction(R("Copper"), R("Carrot")));
		Assert.Equal("Copper 5, Silver Powder 5", loaded.Recipes["Teal"].ToString());
		// Paint and ribbon recipes come back in their separate books.
		Assert.Equal("Silver Powder 50", loaded.RibbonRecipes["Navy"].ToString());
	}

	[Fact]
	public void SimulatorMixesPickedReagentsAndSavesTheRecipe() {
		var profile = NewProfile();
		profile.SetReaction(R("Copper"), R("Silver Powder"), new Reaction(-10, 5, 20));
		var vm = new SimulatorViewModel();
		// An empty simulator does not have a valid concentration.
		Assert.False(vm.IsValidConcentration);

		vm.ActiveReagents.Add(R("Copper"));
		vm.ActiveReagents.Add(R("Carrot"));
		Assert.True(vm.HasMissingReactions);
		Assert.Equal("Copper + Carrot", vm.MissingReactionList);
		// Removing Carrot drops its component, and Silver Powder comes in at quantity 1.
		vm.ActiveReagents.Remove(R("Carrot"));
		vm.ActiveReagents.Add(R("Silver Powder"));
		Assert.Equal(2, vm.RecipeItems.Count);
		Assert.All(vm.RecipeItems, item => Assert.Equal(1, item.Quantity));
		// With one of each reagent, the mix's concentration is 2 and the recipe is not yet good.
		Assert.False(vm.IsGoodRecipe);

		foreach (var item in vm.RecipeItems) item.Quantity = 5;
		// Equal parts give (40, 104, 112); adding the reaction gives 30, 109 and 132.
		Assert.Equal(new PaintColor(30, 109, 132), vm.PaintColor);
		Assert.True(vm.IsGoodRecipe);
		Assert.Null(vm.ExistingRecipe);

		// The recipe is stored as Teal, the nearest palette name, and written to recipes.txt as
		// pipe-separated name and quantity pairs.
		vm.ReplaceRecipe.Execute().Subscribe();
		Assert.Equal("Copper 5, Silver Powder 5", vm.ExistingRecipe!.ToString());
		Assert.Contains("Teal|Copper|5|Silver Powder|5", File.ReadAllLines(Path.Combine(profile.Folder, "recipes.txt")));
	}
}
