/*
 * Backs the experiment log, where the player picks two reagents, reads the mixed colour off the
 * screen and records the pair's reaction. Capture checks the pair, reads the swatch through
 * ScreenCapture and passes it to Observe, which subtracts the reaction-free equal-parts mix.
 * Record saves that reaction to the current profile and sends the profile on the message bus.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using DesertPaintCodex.Models;
using DesertPaintCodex.Services;
using ReactiveUI;

namespace DesertPaintCodex.ViewModels;

public class ExperimentLogViewModel : ViewModelBase {
	/// <summary>
	/// Zero change on every channel, used to compute the colour a pair would make with no reaction.
	/// </summary>
	private static readonly Reaction NoReaction = new(0, 0, 0);
	/// <summary>
	/// Read once at construction, so a profile must be loaded before this view model is made.
	/// </summary>
	private readonly PlayerProfile _profile = ProfileManager.CurrentProfile!;

	public List<Reagent> Reagents => ReagentService.Reagents;

	private Reagent? _reagent1;
	public Reagent? Reagent1 {
		get => _reagent1;
		set => this.RaiseAndSetIfChanged(ref _reagent1, value);
	}

	private Reagent? _reagent2;
	public Reagent? Reagent2 {
		get => _reagent2;
		set => this.RaiseAndSetIfChanged(ref _reagent2, value);
	}

	private PaintColor? _observedColor;
	public PaintColor? ObservedColor {
		get => _observedColor;
		private set => this.RaiseAndSetIfChanged(ref _observedColor, value);
	}

	private Reaction? _reaction;
	public Reaction? Reaction {
		get => _reaction;
		private set => this.RaiseAndSetIfChanged(ref _reaction, value);
	}

	private ClipType _clipFlags;
	public ClipType ClipFlags {
		get => _clipFlags;
		private set => this.RaiseAndSetIfChanged(ref _clipFlags, value);
	}

	private Reaction? _recordedReaction;
	public Reaction? RecordedReaction {
		get => _recordedReaction;
		private set => this.RaiseAndSetIfChanged(ref _recordedReaction, value);
	}

	private string? _message;
	public string? Message {
		get => _message;
		private set => this.RaiseAndSetIfChanged(ref _message, value);
	}

	public ReactiveCommand<Unit, Unit> Capture { get; }
	public ReactiveCommand<Unit, Unit> Record { get; }

	public ExperimentLogViewModel() {
		// A new pair drops the reading of the last one and shows the pair's recorded reaction.
		this.WhenAnyValue(x => x.Reagent1, x => x.Reagent2).Subscribe(pair => {
			ClearReading(null);
			RecordedReaction = pair.Item1 == null || pair.Item2 == null ? null : _profile.FindReaction(pair.Item1, pair.Item2);
		});
		Capture = ReactiveCommand.Create(() => {
			if (Reagent1 == null || Reagent2 == null) {
				ClearReading("Pick two reagents first.");
			} else if (Reagent1 == Reagent2) {
				ClearReading("A reagent does not react with itself: pick two different reagents.");
			} else if (Reagent1.IsCatalyst && Reagent2.IsCatalyst) {
				ClearReading("Two catalysts make no paint: pick at least one coloured reagent.");
			} else {
				var (color, error) = ScreenCapture.Capture();
				if (color == null) ClearReading(error);
				else Observe(color);
			}
		});
		Record = ReactiveCommand.Create(() => {
			// Save writes the whole profile, so recipes and any other unsaved changes reach the
			// disk as well.
			_profile.SetReaction(Reagent1!, Reagent2!, Reaction!);
			_profile.Save();
			RecordedReaction = Reaction;
			MessageBus.Current.SendMessage(_profile);
		}, this.WhenAnyValue(x => x.Reaction, x => x.ClipFlags, (reaction, flags) => reaction != null && flags == ClipType.None));
	}

	/// <summary>
	/// Works out the reaction as the observed colour less the equal-parts mix of the pair, and
	/// which channels clipped at 0 or 255.
	/// </summary>
	public void Observe(PaintColor observed) {
		var mix = new PaintRecipe();
		mix.AddReagent(Reagent1!, 1);
		mix.AddReagent(Reagent2!, 1);
		// Each reagent at weight 1 gives the plain average: e.g. (200,0,0) and (0,0,90) give an
		// expected (100,0,45), so an observed (110,0,40) gives the reaction (10,0,-5).
		var expected = mix.ComputeColor((_, _) => NoReaction)!;
		Message = null;
		ObservedColor = observed;
		// Each channel sets its low flag at 0 and its high flag at 255, and the three results are
		// combined with OR.
		ClipFlags = Clip(observed.Red, ClipType.RedLow, ClipType.RedHigh)
			| Clip(observed.Green, ClipType.GreenLow, ClipType.GreenHigh)
			| Clip(observed.Blue, ClipType.BlueLow, ClipType.BlueHigh);
		Reaction = new Reaction(observed.Red - expected.Red, observed.Green - expected.Green, observed.Blue - expected.Blue);
	}

	private void ClearReading(string? message) {
		ObservedColor = null;
		Reaction = null;
		ClipFlags = ClipType.None;
		Message = message;
	}

	private static ClipType Clip(byte channel, ClipType low, ClipType high) =>
		channel == 0 ? low : channel == 255 ? high : ClipType.None;
}
