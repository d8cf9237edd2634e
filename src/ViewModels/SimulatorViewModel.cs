/*
 * Mixes a user-chosen set of reagents and shows the resulting colour, any missing reactions, and
 * whether the mix can be stored. ActiveReagents is the picked set, and every change to it brings
 * RecipeItems in line. A newly added reagent gets quantity 1 and a subscription that recomputes
 * when its quantity is edited. UpdateRecipe rebuilds a PaintRecipe from RecipeItems and derives
 * every shown property from it and the profile. It also runs whenever a PlayerProfile is sent on
 * the message bus, so reactions or recipes saved elsewhere appear here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DesertPaintCodex.Models;
using DesertPaintCodex.Services;
using DesertPaintCodex.Util;
using ReactiveUI;

namespace DesertPaintCodex.ViewModels;

public class SimulatorViewModel : ViewModelBase {
	/// <summary>
	/// Read once at construction; all lookups and saves go to this profile.
	/// </summary>
	private readonly PlayerProfile _profile = ProfileManager.CurrentProfile!;

	public List<Reagent> Reagents => ReagentService.Reagents;
	public ObservableCollection<Reagent> ActiveReagents { get; } = new();
	public ObservableCollection<RecipeComponent> RecipeItems { get; } = new();

	private PaintColor? _paintColor;
	public PaintColor? PaintColor {
		get => _paintColor;
		private set => this.RaiseAndSetIfChanged(ref _paintColor, value);
	}

	private bool _isValidConcentration;
	public bool IsValidConcentration {
		get => _isValidConcentration;
		private set => this.RaiseAndSetIfChanged(ref _isValidConcentration, value);
	}

	private bool _hasMissingReactions;
	public bool HasMissingReactions {
		get => _hasMissingReactions;
		private set => this.RaiseAndSetIfChanged(ref _hasMissingReactions, value);
	}

	private string _missingReactionList = string.Empty;
	public string MissingReactionList {
		get => _missingReactionList;
		private set => this.RaiseAndSetIfChanged(ref _missingReactionList, value);
	}

	private bool _isGoodRecipe;
	public bool IsGoodRecipe {
		get => _isGoodRecipe;
		private set => this.RaiseAndSetIfChanged(ref _isGoodRecipe, value);
	}

	private PaintRecipe? _existingRecipe;
	public PaintRecipe? ExistingRecipe {
		get => _existingRecipe;
		private set => this.RaiseAndSetIfChanged(ref _existingRecipe, value);
	}

	public ReactiveCommand<Unit, Unit> ReplaceRecipe { get; }
	public ReactiveCommand<Unit, Unit> CopyToClipboard { get; }

	public SimulatorViewModel() {
		ActiveReagents.CollectionChanged += OnActiveReagentsChanged;
		// Reactions recorded or recipes found elsewhere are announced with the profile.
		MessageBus.Current.Listen<PlayerProfile>().Subscribe(_ => UpdateRecipe());
		// Both commands are gated on IsGoodRecipe, which requires a non-null PaintColor, so the
		// PaintColor! below holds when they run.
		var isGoodRecipe = this.WhenAnyValue(x => x.IsGoodRecipe);
		ReplaceRecipe = ReactiveCommand.Create(() => {
			// Stores the mix as a paint recipe under the palette name nearest its colour, then
			// saves and recomputes so ExistingRecipe shows the new entry.
			_profile.SetRecipe(PaletteService.FindNearest(PaintColor!), CurrentRecipe(), false);
			_profile.Save();
			UpdateRecipe();
		}, isGoodRecipe);
		// Without a window or clipboard the command completes without doing anything; the text has
		// the form "Name: recipe".
		CopyToClipboard = ReactiveCommand.CreateFromTask(() =>
			DialogUtil.MainWindow?.Clipboard?.SetTextAsync($"{PaletteService.FindNearest(PaintColor!)}: {CurrentRecipe()}")
			?? Task.CompletedTask, isGoodRecipe);
		// Computes the state of the empty mix so the bound properties start out consistent.
		UpdateRecipe();
	}

	private void OnActiveReagentsChanged(object? sender, NotifyCollectionChangedEventArgs e) {
		// Drops components whose reagent has left ActiveReagents; ToList copies the matches first
		// because the loop removes from RecipeItems.
		foreach (var item in RecipeItems.Where(c => !ActiveReagents.Contains(c.Reagent)).ToList()) {
			RecipeItems.Remove(item);
		}
		// Adds a component at quantity 1 for each newly active reagent, while existing components
		// keep their quantities.
		foreach (var reagent in ActiveReagents.Where(r => RecipeItems.All(c => c.Reagent != r)).ToList()) {
			var component = new RecipeComponent(reagent, 1);
			// Skip(1) ignores the value WhenAnyValue emits on subscribing, since UpdateRecipe runs
			// once after these loops anyway.
			component.WhenAnyValue(c => c.Quantity).Skip(1).Subscribe(_ => UpdateRecipe());
			RecipeItems.Add(component);
		}
		UpdateRecipe();
	}

	private PaintRecipe CurrentRecipe() {
		var recipe = new PaintRecipe();
		// Components go in RecipeItems order, which is the order in which reagents were added.
		foreach (var item in RecipeItems) recipe.AddReagent(item.Reagent, item.Quantity);
		return recipe;
	}

	private void UpdateRecipe() {
		var recipe = CurrentRecipe();
		var missing = recipe.MissingReactions(_profile);
		HasMissingReactions = missing.Count > 0;
		MissingReactionList = string.Join(", ", missing);
		// Always judged against the paint minimum; the simulator has no ribbon mode.
		IsValidConcentration = recipe.Concentration >= PaintRecipe.PaintMinConcentration;
		// Reactions are looked up in the profile; the tests show the result is null when a needed
		// reaction is missing or when every reagent is a catalyst.
		PaintColor = recipe.ComputeColor(_profile.FindReaction);
		// Only the paint book is consulted, under the palette name nearest the mixed colour.
		ExistingRecipe = PaintColor == null ? null : _profile.Recipes.GetValueOrDefault(PaletteService.FindNearest(PaintColor));
		IsGoodRecipe = PaintColor != null && IsValidConcentration;
	}
}
