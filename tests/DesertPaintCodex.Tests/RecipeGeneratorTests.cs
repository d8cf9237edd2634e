/*
 * Tests the recipe search directly and through its view model. Run drives a generator on the test
 * thread and returns what it found, plus how many permutations it tested. The direct tests check
 * the counts, which keep only the cheapest recipe per colour, respect each reagent's RecipeMax and
 * the concentration range, and pair reagents only through known reactions. The view model test
 * runs with only two reagents enabled, waits for the run to finish, and checks the count and the
 * results. It also checks that the profile book matches them and was saved, and that Clear resets
 * the view's list and count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using DesertPaintCodex.Models;
using DesertPaintCodex.Services;
using DesertPaintCodex.ViewModels;
using Xunit;
using static DesertPaintCodex.Tests.TestSetup;

namespace DesertPaintCodex.Tests;

public class RecipeGeneratorTests {
	private static List<GeneratorRecipe> Run(PlayerProfile profile, string[] reagents, int min, int max, int maxReagents, out long tested) {
		var generator = new RecipeGenerator(profile, reagents.Select(R), min, max, maxReagents);
		var found = new List<GeneratorRecipe>();
		// Results are added synchronously, because Run executes on this thread.
		generator.RecipeFound.Subscribe(found.Add);
		generator.Run();
		tested = generator.PermutationCount;
		return found;
	}

	[Fact]
	public void KeepsOnlyTheCheapestRecipePerColourUpToEachReagentsMax() {
		var profile = NewProfile();
		// Copper's RecipeMax is 10 here, so only Copper 10 falls within 10 to 12 and one
		// permutation is tested.
		Run(profile, new[] { "Copper" }, 10, 12, 1, out long tested);
		Assert.Equal(1, tested);
		// R returns the shared reagent, so the raised max must be put back in finally for the
		// tests that follow.
		R("Copper").RecipeMax = 12;
		try {
			// Copper 10, 11 and 12 are one colour; only the first, cheapest, is kept.
			var recipe = Assert.Single(Run(profile, new[] { "Copper" }, 10, 12, 1, out tested));
			Assert.Equal(3, tested);
			Assert.Equal("Copper 10", recipe.Recipe.ToString());
			Assert.Equal(10, recipe.Cost);
			Assert.Equal(PaletteService.FindNearest(R("Copper").Color!), recipe.ColorName);
		} finally {
			R("Copper").RecipeMax = 10;
		}
	}

	[Fact]
	public void TestsOnlyKnownReactionsWithinTheLimits() {
		var profile = NewProfile();
		profile.SetReaction(R("Copper"), R("Silver Powder"), new Reaction(-10, 5, 20));
		var reagents = new[] { "Copper", "Silver Powder", "Carrot" };

		var found = Run(profile, reagents, 10, 11, 2, out long tested);
		// Three singles at their Max # of 10, and Copper with Silver Powder in 9 + 10 splits.
		Assert.Equal(3 + 19, tested);
		Assert.All(found, r => Assert.InRange(r.Recipe.Concentration, 10, 11));
		Assert.Contains(found, r => r.Recipe.Components.Count == 2);
		// Carrot has no known reaction with anything, so it is never paired.
		Assert.DoesNotContain(found, r => r.Recipe.Components.Count == 2 && r.Recipe.ToString().Contains("Carrot"));

		Assert.All(Run(profile, reagents, 10, 11, 1, out _), r => Assert.Single(r.Recipe.Components));
		// A minimum above the maximum finds nothing.
		Assert.Empty(Run(profile, reagents, 50, 40, 2, out _));
	}

	[Fact]
	public void RunPutsItsRecipesInTheProfileBookAndSavesIt() {
		var profile = NewProfile();
		profile.SetReaction(R("Copper"), R("Silver Powder"), new Reaction(-10, 5, 20));
		var vm = new RecipeGeneratorViewModel { MaxReagents = 2, MaxConcentration = 10 };
		var unused = vm.Reagents.Where(r => r.Name != "Copper" && r.Name != "Silver Powder").ToList();
		// Only Copper and Silver Powder stay enabled; the others are re-enabled in finally because
		// the reagent list is shared.
		unused.ForEach(r => r.Enabled = false);
		try {
			vm.Start.Execute().Subscribe();
			var clock = Stopwatch.StartNew();
			while (vm.IsInProgress && clock.Elapsed < TimeSpan.FromSeconds(20)) Thread.Sleep(20);
		} finally {
			unused.ForEach(r => r.Enabled = true);
		}
		Assert.False(vm.IsInProgress);
		Assert.Equal(1, vm.SelectedView);
		Assert.Equal(11, vm.PermutationCount);
		Assert.NotEmpty(vm.AllRecipes);
		// The profile is fresh, so its paint book holds exactly the run's colours, enumerated in
		// name order.
		Assert.Equal(vm.AllRecipes.Select(r => r.ColorName).OrderBy(n => n), profile.Recipes.Keys);
		// The completion callback saved the profile, and a reload shows the same number of
		// recipes.
		Assert.False(profile.HasUnsavedChanges);
		var saved = new PlayerProfile(profile.Name, profile.Folder);
		saved.Load();
		Assert.Equal(profile.Recipes.Count, saved.Recipes.Count);

		vm.Clear.Execute().Subscribe();
		Assert.Empty(vm.AllRecipes);
		Assert.Equal(0, vm.PermutationCount);
	}
}
