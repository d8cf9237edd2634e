using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform.Storage;
using ReactiveUI;

namespace DesertPaintCodex.Util;

public static class DialogUtil {
	public static Window? MainWindow =>
		(Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;

	/// <summary>
	/// Shows a view for the interaction's view model as a dialog of the main window, and hands back
	/// the value that the dialog closes with.
	/// </summary>
	public static async Task ShowDialog<TView, TViewModel, TResult>(IInteractionContext<TViewModel, TResult> interaction)
		where TView : Window, new() {
		var dialog = new TView { DataContext = interaction.Input };
		interaction.SetOutput(await dialog.ShowDialog<TResult>(MainWindow!));
	}

	public static async Task<string?> PickFileToOpen(string title, string pattern) {
		var files = await MainWindow!.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions {
			Title = title,
			FileTypeFilter = new[] { new FilePickerFileType(pattern) { Patterns = new[] { pattern } } }
		});
		return files.FirstOrDefault()?.TryGetLocalPath();
	}

	public static async Task<string?> PickFileToSave(string title, string suggestedName) {
		var file = await MainWindow!.StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions {
			Title = title,
			SuggestedFileName = suggestedName
		});
		return file?.TryGetLocalPath();
	}
}
