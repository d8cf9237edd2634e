/*
 * Searches recipes depth first: AddReagents grows subsets of the reagents in list order,
 * TryQuantities spreads quantities over each subset within the concentration limits, and Test
 * prices each mix. A mix is reported through RecipeFound when it beats the cheapest recipe kept
 * for its nearest palette colour. Pause, Resume and Stop act from other threads through a reset
 * event and a volatile flag that are checked before each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using DesertPaintCodex.Models;

namespace DesertPaintCodex.Services;

/// <summary>
/// Tries every recipe of the given reagents whose reactions the profile holds, and keeps the
/// cheapest recipe found for each colour name. Run blocks; the view model runs it on a task.
/// </summary>
public class RecipeGenerator {
	private readonly PlayerProfile _profile;
	private readonly List<Reagent> _reagents;
	private readonly int _minConcentration;
	private readonly int _maxConcentration;
	private readonly int _maxReagents;
	/// <summary>
	/// Starts set, so Run proceeds until Pause resets it.
	/// </summary>
	private readonly ManualResetEventSlim _running = new(true);
	private volatile bool _stopped;
	private long _permutationCount;
	private readonly Dictionary<string, GeneratorRecipe> _cheapest = new();
	private readonly Subject<GeneratorRecipe> _recipeFound = new();

	/// <summary>
	/// Each recipe cheaper than any found before for its colour; completes when the run ends.
	/// </summary>
	public IObservable<GeneratorRecipe> RecipeFound => _recipeFound;
	public long PermutationCount => Interlocked.Read(ref _permutationCount);

	public RecipeGenerator(PlayerProfile profile, IEnumerable<Reagent> reagents, int minConcentration,
		int maxConcentration, int maxReagents) {
		_profile = profile;
		_reagents = reagents.ToList();
		_minConcentration = minConcentration;
		_maxConcentration = maxConcentration;
		_maxReagents = maxReagents;
	}

	public void Pause() => _running.Reset();
	public void Resume() => _running.Set();

	public void Stop() {
		_stopped = true;
		// Sets the event as well, so a paused run wakes, sees _stopped and unwinds.
		_running.Set();
	}

	public void Run() {
		AddReagents(new List<Reagent>(), 0);
		_recipeFound.OnCompleted();
	}

	private void AddReagents(List<Reagent> chosen, int start) {
		// Every subset is tried, not only full-size ones, so one-reagent recipes are tested too.
		if (chosen.Count > 0) TryQuantities(chosen, new int[chosen.Count], 0, 0);
		if (chosen.Count == _maxReagents) return;
		for (int i = start; i < _reagents.Count && !_stopped; i++) {
			var reagent = _reagents[i];
			// A reagent is skipped unless the profile holds its reaction with every reagent
			// already chosen, so each tested mix has all of its pair reactions.
			if (chosen.Any(c => _profile.FindReaction(c, reagent) == null)) continue;
			chosen.Add(reagent);
			AddReagents(chosen, i + 1);
			chosen.RemoveAt(chosen.Count - 1);
		}
	}

	private void TryQuantities(List<Reagent> chosen, int[] quantities, int index, int total) {
		if (index == chosen.Count) {
			if (total >= _minConcentration) Test(chosen, quantities);
			return;
		}
		// Each later reagent needs at least 1, so the loop leaves room for them: with 3 reagents,
		// index 0, total 0 and a maximum of 10, q runs to at most 8.
		int stillToAdd = chosen.Count - index - 1;
		for (int q = 1; q <= chosen[index].RecipeMax && total + q + stillToAdd <= _maxConcentration && !_stopped; q++) {
			quantities[index] = q;
			TryQuantities(chosen, quantities, index + 1, total + q);
		}
	}

	private void Test(List<Reagent> chosen, int[] quantities) {
		_running.Wait();
		if (_stopped) return;
		var recipe = new PaintRecipe();
		for (int i = 0; i < chosen.Count; i++) recipe.AddReagent(chosen[i], quantities[i]);
		Interlocked.Increment(ref _permutationCount);
		var color = recipe.ComputeColor(_profile.FindReaction);
		if (color == null) return;
		string name = PaletteService.FindNearest(color);
		int cost = recipe.Cost;
		// A tie keeps the earlier recipe; only a strictly cheaper one replaces it and is
		// announced.
		if (_cheapest.TryGetValue(name, out var best) && best.Cost <= cost) return;
		var found = new GeneratorRecipe(name, color, recipe, cost);
		_cheapest[name] = found;
		_recipeFound.OnNext(found);
	}
}
