/*
 * Shows an up or down arrow for each of the red, green and blue channels from the ClipType bits in
 * Flags, or hides that channel's arrow when neither bit is set. Any Flags change reaches
 * UpdateFlags through a class handler registered once for all instances.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Markup.Xaml;
using DesertPaintCodex.Models;

namespace DesertPaintCodex.Views;

public class ClipArrowsView : UserControl {
	public static readonly DirectProperty<ClipArrowsView, ClipType> FlagsProperty =
		AvaloniaProperty.RegisterDirect<ClipArrowsView, ClipType>(nameof(Flags),
			o => o.Flags,
			(o, v) => o.Flags = v,
			unsetValue: ClipType.None);

	private ClipType _flags;

	public ClipType Flags {
		get => _flags;
		set => SetAndRaise(FlagsProperty, ref _flags, value);
	}

	private readonly Path _redArrow;
	private readonly Path _greenArrow;
	private readonly Path _blueArrow;

	static ClipArrowsView() {
		// Runs on every Flags change, including changes made through bindings or styles.
		FlagsProperty.Changed.AddClassHandler<ClipArrowsView>((x, _) => x.UpdateFlags());
	}

	public ClipArrowsView() {
		InitializeComponent();
		// The three named paths must exist in the XAML loaded just before.
		_redArrow    = this.FindControl<Path>("RedArrow")!;
		_greenArrow  = this.FindControl<Path>("GreenArrow")!;
		_blueArrow   = this.FindControl<Path>("BlueArrow")!;

		// Syncs the arrows with the initial Flags value, since no change event has fired yet.
		UpdateFlags();
	}

	private void InitializeComponent() {
		AvaloniaXamlLoader.Load(this);
	}

	private void UpdateFlags() {
		UpdateArrow(_redArrow, ClipType.RedHigh, ClipType.RedLow);
		UpdateArrow(_greenArrow, ClipType.GreenHigh, ClipType.GreenLow);
		UpdateArrow(_blueArrow, ClipType.BlueHigh, ClipType.BlueLow);
	}

	/// <summary>
	/// Update the views Classes &amp; Set visibility
	/// </summary>
	private void UpdateArrow( Control arrow, ClipType highFlag, ClipType lowFlag ) {
		// High is tested first, so with both bits set the arrow points up; for example,
		// RedHigh|BlueLow gives red up, green hidden, blue down.
		if ( Flags.HasFlag( highFlag ) ) {
			arrow.Classes.Remove("DownArrow");
			arrow.Classes.Add("UpArrow");
			arrow.IsVisible = true;
		} else if ( Flags.HasFlag( lowFlag ) ) {
			arrow.Classes.Remove("UpArrow");
			arrow.Classes.Add("DownArrow");
			arrow.IsVisible = true;
		} else {
			arrow.IsVisible = false;
		}
	}
}
