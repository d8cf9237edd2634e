/*
 * Runs a recipe search in the background and collects what it finds for the view. StartRun builds
 * a RecipeGenerator over the enabled reagents, using the chosen product's concentration bounds,
 * and runs it on a worker task. Each found recipe, and the end of the run, is moved back onto the
 * UI thread. IsRunning and IsPaused together gate the commands: Start needs neither to be set,
 * Pause needs running, Resume needs paused, and End needs either. Each colour name keeps its
 * cheapest recipe, both in AllRecipes and in the profile's paint or ribbon book, and the profile
 * is saved when a run completes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DesertPaintCodex.Models;
using DesertPaintCodex.Services;
using ReactiveUI;

namespace DesertPaintCodex.ViewModels;

public class RecipeGeneratorViewModel : ViewModelBase {
	/// <summary>
	/// Upper end of the MaxConcentration range offered for paint; the ribbon value below plays the
	/// same role, and MaxConcentrationMax picks between them.
	/// </summary>
	private const int PaintMaxConcentration = 20;
	private const int RibbonMaxConcentration = 100;

	/// <summary>
	/// Read once at construction, so later runs keep using this profile even if ProfileManager
	/// loads another one.
	/// </summary>
	private readonly PlayerProfile _profile = ProfileManager.CurrentProfile!;
	/// <summary>
	/// The latest run's generator, which Pause, Resume and End act on; it stays null until the
	/// first Start.
	/// </summary>
	private RecipeGenerator? _generator;

	public List<Reagent> Reagents => ReagentService.Reagents;
	public ObservableCollection<GeneratorRecipe> AllRecipes { get; } = new();

	private int _productIndex;
	/// <summary>
	/// 0 for paint, 1 for ribbons.
	/// </summary>
	public int ProductIndex {
		get => _productIndex;
		set {
			this.RaiseAndSetIfChanged(ref _productIndex, value);
			// MaxConcentrationMax has no setter of its own because it derives from ProductIndex,
			// so its change must be raised here.
			this.RaisePropertyChanged(nameof(MaxConcentrationMax));
			// The product's least and greatest concentration bound the search's.
			MaxConcentration = Math.Clamp(MaxConcentration, MinConcentration, MaxConcentrationMax);
		}
	}

	public int MaxConcentrationMax => IsRibbons ? RibbonMaxConcentration : PaintMaxConcentration;

	private int _maxReagents = 4;
	public int MaxReagents {
		get => _maxReagents;
		set => this.RaiseAndSetIfChanged(ref _maxReagents, value);
	}

	private int _maxConcentration = 14;
	public int MaxConcentration {
		get => _maxConcentration;
		set => this.RaiseAndSetIfChanged(ref _maxConcentration, value);
	}

	private bool _isRunning;
	public bool IsRunning {
		get => _isRunning;
		private set => this.RaiseAndSetIfChanged(ref _isRunning, value);
	}

	private bool _isPaused;
	public bool IsPaused {
		get => _isPaused;
		private set => this.RaiseAndSetIfChanged(ref _isPaused, value);
	}

	private readonly ObservableAsPropertyHelper<bool> _isInProgress;
	public bool IsInProgress => _isInProgress.Value;

	private readonly ObservableAsPropertyHelper<bool> _canClear;
	public bool CanClear => _canClear.Value;

	/// <summary>
	/// The progress bar is indeterminate: the search's size is not known in advance.
	/// </summary>
	public int Progress => 0;

	private int _selectedView;
	public int SelectedView {
		get => _selectedView;
		set => this.RaiseAndSetIfChanged(ref _selectedView, value);
	}

	private long _permutationCount;
	public long PermutationCount {
		get => _permutationCount;
		private set => this.RaiseAndSetIfChanged(ref _permutationCount, value);
	}

	private GeneratorRecipe? _mostRecentRecipe;
	public GeneratorRecipe? MostRecentRecipe {
		get => _mostRecentRecipe;
		private set => this.RaiseAndSetIfChanged(ref _mostRecentRecipe, value);
	}

	private string _mostRecentTime = string.Empty;
	public string MostRecentTime {
		get => _mostRecentTime;
		private set => this.RaiseAndSetIfChanged(ref _mostRecentTime, value);
	}

	public ReactiveCommand<Unit, Unit> Start { get; }
	public ReactiveCommand<Unit, Unit> Pause { get; }
	public ReactiveCommand<Unit, Unit> Resume { get; }
	public ReactiveCommand<Unit, Unit> End { get; }
	public ReactiveCommand<Unit, Unit> Clear { get; }

	private bool IsRibbons => ProductIndex == 1;
	private int MinConcentration => IsRibbons ? PaintRecipe.RibbonMinConcentration : PaintRecipe.PaintMinConcentration;

	public RecipeGeneratorViewModel() {
		// True while a run is either running or paused; Start, End and IsInProgress all share this
		// stream.
		var inProgress = this.WhenAnyValue(x => x.IsRunning, x => x.IsPaused, (running, paused) => running || paused);
		_isInProgress = inProgress.ToProperty(this, x => x.IsInProgress);
		// Clearing needs something to clear and no run that could still add recipes to the list.
		_canClear = this.WhenAnyValue(x => x.IsInProgress, x => x.AllRecipes.Count, (busy, count) => !busy && count > 0)
			.ToProperty(this, x => x.CanClear);

		Start = ReactiveCommand.Create(StartRun, inProgress.Select(busy => !busy));
		Pause = ReactiveCommand.Create(() => {
			// Pause is only enabled while IsRunning, and StartRun assigns _generator before
			// setting that flag.
			_generator?.Pause();
			IsRunning = false;
			IsPaused = true;
		}, this.WhenAnyValue(x => x.IsRunning));
		Resume = ReactiveCommand.Create(() => {
			_generator?.Resume();
			IsPaused = false;
			IsRunning = true;
		}, this.WhenAnyValue(x => x.IsPaused));
		// End only stops the generator; IsRunning and IsPaused are cleared later, by the
		// completion callback in StartRun.
		End = ReactiveCommand.Create(() => _generator?.Stop(), inProgress);
		Clear = ReactiveCommand.Create(() => {
			AllRecipes.Clear();
			// Only the view's list and counters are reset; recipes already put into the profile's
			// books stay there.
			PermutationCount = 0;
			MostRecentRecipe = null;
		}, this.WhenAnyValue(x => x.CanClear));
	}

	private void StartRun() {
		// MinConcentration follows the product chosen now, and only reagents marked Enabled take
		// part in the search.
		var generator = new RecipeGenerator(_profile, Reagents.Where(r => r.Enabled), MinConcentration, MaxConcentration, MaxReagents);
		_generator = generator;
		// Captured so that switching product during a run still files its results in the book of
		// the product it started with.
		bool ribbons = IsRibbons;
		// The count accumulates across runs until Clear: if an earlier run tested 11 and this one
		// has reached 5, the view shows 16.
		long countBefore = PermutationCount;
		IsRunning = true;
		SelectedView = 1;
		// Polls the generator's count four times a second on the UI thread rather than raising a
		// change for every permutation.
		var countTimer = Observable.Interval(TimeSpan.FromMilliseconds(250)).ObserveOn(RxApp.MainThreadScheduler)
			.Subscribe(_ => PermutationCount = countBefore + generator.PermutationCount);
		// The generator runs on a worker through Task.Run, so results are observed on the main
		// thread before they touch bound collections.
		generator.RecipeFound.ObserveOn(RxApp.MainThreadScheduler).Subscribe(
			found => AddRecipe(found, ribbons),
			() => {
				countTimer.Dispose();
				// Sets the exact final count, since the last timer tick may have come before the
				// run ended.
				PermutationCount = countBefore + generator.PermutationCount;
				_profile.Save();
				// Broadcasts the saved profile; SimulatorViewModel listens for this and
				// recomputes.
				MessageBus.Current.SendMessage(_profile);
				IsRunning = false;
				IsPaused = false;
			});
		// Started last, so both subscriptions are in place before any recipe can be found.
		Task.Run(generator.Run);
	}

	private void AddRecipe(GeneratorRecipe found, bool ribbons) {
		MostRecentRecipe = found;
		MostRecentTime = DateTime.Now.ToString("T");
		// Matching is by colour name, and at most one entry per name is kept in the list.
		int index = AllRecipes.ToList().FindIndex(r => r.ColorName == found.ColorName);
		if (index < 0) AllRecipes.Add(found);
		else if (AllRecipes[index].Cost > found.Cost) AllRecipes[index] = found;
		var book = ribbons ? _profile.RibbonRecipes : _profile.Recipes;
		// The profile's book follows the same rule: an absent colour is added, and a present one
		// is replaced only by a lower cost.
		if (!book.TryGetValue(found.ColorName, out var known) || known.Cost > found.Cost) {
			_profile.SetRecipe(found.ColorName, found.Recipe, ribbons);
		}
	}
}
