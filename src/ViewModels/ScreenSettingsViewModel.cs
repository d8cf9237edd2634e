/*
 * Lists the main window's screens and saves the chosen screen and pixel multiplier as settings.
 * Save always stores the index and the multiplier, but copies the screen's position and size only
 * when the index is inside the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using Avalonia.Platform;
using DesertPaintCodex.Services;
using DesertPaintCodex.Util;
using ReactiveUI;

namespace DesertPaintCodex.ViewModels;

public class ScreenSettingsViewModel : ViewModelBase {
	/// <summary>
	/// With no main window the list is empty, so Save can store only the index and the multiplier.
	/// </summary>
	private readonly IReadOnlyList<Screen> _screens = DialogUtil.MainWindow?.Screens.All ?? new List<Screen>();

	public List<string> Screens { get; }

	private int _screenIndex = SettingsService.Get(SettingKey.ScreenIndex, 0);
	public int ScreenIndex {
		get => _screenIndex;
		set => this.RaiseAndSetIfChanged(ref _screenIndex, value);
	}

	private int _pixelMultiplier = SettingsService.Get(SettingKey.PixelMultiplier, 1);
	public int PixelMultiplier {
		get => _pixelMultiplier;
		set => this.RaiseAndSetIfChanged(ref _pixelMultiplier, value);
	}

	public ReactiveCommand<Unit, Unit> Save { get; }

	public ScreenSettingsViewModel() {
		// Each label shows position, then a tab, then size, in the same order as _screens, so
		// ScreenIndex indexes both lists.
		Screens = _screens.Select(s => $"{s.Bounds.X}, {s.Bounds.Y}\t{s.Bounds.Width} x {s.Bounds.Height}").ToList();
		Save = ReactiveCommand.Create(() => {
			SettingsService.Set(SettingKey.ScreenIndex, ScreenIndex);
			SettingsService.Set(SettingKey.PixelMultiplier, PixelMultiplier);
			// An out-of-range index, such as a stored 2 when only one screen exists, leaves the
			// previously stored bounds unchanged.
			if (ScreenIndex < 0 || ScreenIndex >= _screens.Count) return;
			var bounds = _screens[ScreenIndex].Bounds;
			SettingsService.Set(SettingKey.ScreenX, bounds.X);
			SettingsService.Set(SettingKey.ScreenY, bounds.Y);
			SettingsService.Set(SettingKey.ScreenWidth, bounds.Width);
			SettingsService.Set(SettingKey.ScreenHeight, bounds.Height);
		});
	}
}
