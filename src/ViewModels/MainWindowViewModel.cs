/*
 * Backs the main window's commands for the current profile: managing profiles, zip import and
 * export, PracticalPaint reaction import and export, recipe exports and clipboard copies, screen
 * settings, links and the about box. Dialogs go through Interactions that the view handles.
 * Exports share ExportFile, which asks for a path and then reports it in the status bar, and
 * ValidateSafeExit asks about unsaved changes before the program closes.
 */
using System;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Avalonia;
using DesertPaintCodex.Services;
using DesertPaintCodex.Util;
using ReactiveUI;

namespace DesertPaintCodex.ViewModels;

public class MainWindowViewModel : ViewModelBase {
	/// <summary>
	/// Read once; the imports change this same profile object and then call App.RefreshMainWindow.
	/// </summary>
	private readonly PlayerProfile _profile = ProfileManager.CurrentProfile!;

	private string _statusText;
	public string StatusText {
		get => _statusText;
		set => this.RaiseAndSetIfChanged(ref _statusText, value);
	}

	public ReactiveCommand<Unit, Unit> ManageProfiles { get; }
	public ReactiveCommand<Unit, Unit> ImportProfile { get; }
	public ReactiveCommand<Unit, Unit> ExportProfile { get; }
	public ReactiveCommand<Unit, Unit> ImportFromPP { get; }
	public ReactiveCommand<Unit, Unit> ExportForPP { get; }
	public ReactiveCommand<Unit, Unit> ExportPaintRecipes { get; }
	public ReactiveCommand<Unit, Unit> ExportRibbonRecipes { get; }
	public ReactiveCommand<Unit, Unit> CopyPaintRecipes { get; }
	public ReactiveCommand<Unit, Unit> CopyRibbonRecipes { get; }
	public ReactiveCommand<Unit, Unit> ExportPaintMixRecipes { get; }
	public ReactiveCommand<Unit, Unit> ShowScreenSettings { get; }
	public ReactiveCommand<Unit, Unit> Exit { get; }
	public ReactiveCommand<string, Unit> OpenBrowser { get; }
	public ReactiveCommand<Unit, Unit> ShowAbout { get; }

	public Interaction<MessageBoxViewModel, int> ShowMessageBoxDialog { get; } = new();
	public Interaction<AboutViewModel, Unit> ShowAboutDialog { get; } = new();
	public Interaction<ScreenSettingsViewModel, Unit> ShowScreenSettingsDialog { get; } = new();

	/// <summary>
	/// Null when the running application is not this program's App, and every use then does
	/// nothing.
	/// </summary>
	private static App? App => Application.Current as App;

	public MainWindowViewModel() {
		_statusText = $"Profile: {_profile.Name}";
		ManageProfiles = ReactiveCommand.Create(() => App?.ReturnToWelcome());
		ImportProfile = ReactiveCommand.CreateFromTask(async () => {
			string? path = await DialogUtil.PickFileToOpen("Import Profile", "*.zip");
			if (path == null) return;
			// Import overwrites the profile folder from the zip and reloads it; unlike the
			// PracticalPaint import, it leaves no changes marked unsaved.
			_profile.Import(path);
			App?.RefreshMainWindow();
		});
		ExportProfile = ReactiveCommand.CreateFromTask(() =>
			ExportFile("Export Profile", $"{_profile.Name}.zip", _profile.Export, "profile"));
		ImportFromPP = ReactiveCommand.CreateFromTask(async () => {
			string? path = await DialogUtil.PickFileToOpen("Import PracticalPaint Reactions", "*.txt");
			if (path == null) return;
			try {
				_profile.ImportPracticalPaint(path);
			} catch (FormatException e) {
				await ShowMessageBoxDialog.Handle(new MessageBoxViewModel("Import Failed",
					$"{Path.GetFileName(path)} is not a PracticalPaint reactions file. {e.Message}", "OK"));
				return;
			}
			// Saved straight away, so the imported reactions are on disk before the window
			// refreshes.
			_profile.Save();
			App?.RefreshMainWindow();
		});
		ExportForPP = ReactiveCommand.CreateFromTask(() =>
			ExportFile("Export PracticalPaint Reactions", "reactions.txt", _profile.ExportPracticalPaint, "PracticalPaint reactions"));
		ExportPaintRecipes = ReactiveCommand.CreateFromTask(() =>
			ExportFile("Export Paint Recipes", "paint_recipes.txt", path => File.WriteAllText(path, _profile.WikiRecipes(false)), "paint recipes"));
		ExportRibbonRecipes = ReactiveCommand.CreateFromTask(() =>
			ExportFile("Export Ribbon Recipes", "ribbon_recipes.txt", path => File.WriteAllText(path, _profile.WikiRecipes(true)), "ribbon recipes"));
		CopyPaintRecipes = ReactiveCommand.CreateFromTask(() => CopyText(_profile.WikiRecipes(false), "paint recipes"));
		CopyRibbonRecipes = ReactiveCommand.CreateFromTask(() => CopyText(_profile.WikiRecipes(true), "ribbon recipes"));
		ExportPaintMixRecipes = ReactiveCommand.CreateFromTask(() =>
			ExportFile("Export Paint Recipes", "paint_mix.txt", path => File.WriteAllText(path, _profile.PaintMixRecipes()), "paint recipes"));
		ShowScreenSettings = ReactiveCommand.CreateFromTask(async () => {
			await ShowScreenSettingsDialog.Handle(new ScreenSettingsViewModel());
		});
		Exit = ReactiveCommand.Create(() => { });
		OpenBrowser = ReactiveCommand.CreateFromTask<string>(async url => {
			// Needs the main window's launcher; with no main window the command does nothing.
			if (DialogUtil.MainWindow != null) await DialogUtil.MainWindow.Launcher.LaunchUriAsync(new Uri(url));
		});
		ShowAbout = ReactiveCommand.CreateFromTask(async () => {
			await ShowAboutDialog.Handle(new AboutViewModel());
		});
	}

	private async Task ExportFile(string title, string suggestedName, Action<string> write, string what) {
		string? path = await DialogUtil.PickFileToSave(title, suggestedName);
		// A cancelled picker returns null and leaves the status text unchanged.
		if (path == null) return;
		write(path);
		StatusText = $"Exported {what} to {path}";
	}

	private async Task CopyText(string text, string what) {
		var clipboard = DialogUtil.MainWindow?.Clipboard;
		// Without a main window or a clipboard nothing is copied and the status text stays.
		if (clipboard == null) return;
		await clipboard.SetTextAsync(text);
		StatusText = $"Copied {what} to the clipboard";
	}

	/// <summary>
	/// True when the program may close: no unsaved changes, or the player chose Save or Don't Save.
	/// </summary>
	public async Task<bool> ValidateSafeExit() {
		if (!_profile.HasUnsavedChanges) return true;
		// The buttons are numbered in order, 0 Save, 1 Don't Save and 2 Cancel; only Cancel keeps
		// the program open, e.g. choice 1 returns true without saving.
		int choice = await ShowMessageBoxDialog.Handle(new MessageBoxViewModel("Unsaved Changes",
			"Your profile has changes that are not saved yet.", "Save", "Don't Save", "Cancel"));
		if (choice == 0) _profile.Save();
		return choice != 2;
	}
}
