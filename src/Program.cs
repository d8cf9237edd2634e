using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.ReactiveUI;
using DesertPaintCodex.ViewModels;
using ReactiveUI;

namespace DesertPaintCodex;

sealed class Program {
	// Initialization code. Don't use any Avalonia, third-party APIs or any
	// SynchronizationContext-reliant code before AppMain is called: things aren't initialized
	// yet and stuff might break.
	[STAThread]
	public static void Main(string[] args) {
		BuildAvaloniaApp()
			.StartWithClassicDesktopLifetime(args);
	}

	// Avalonia configuration, don't remove; also used by visual designer.
	public static AppBuilder BuildAvaloniaApp() {
		return AppBuilder.Configure<App>()
					.UsePlatformDetect()
					.LogToTrace()
					.UseReactiveUI();
	}
}

internal class ViewLocator : IDataTemplate {
	public bool SupportsRecycling => false;

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Trimming", "IL2057:Unrecognized value passed to the parameter of method. It's not possible to guarantee the availability of the target type.", Justification = "<Pending>")]
	public Control? Build(object? data) {
		// Maps a view model to its view by name, so DesertPaintCodex.ViewModels.AboutViewModel
		// becomes DesertPaintCodex.Views.AboutView. Every occurrence is replaced, which is how the
		// namespace moves too.
		string name = data!.GetType().FullName!.Replace("ViewModel", "View");
		// Without an assembly-qualified name, only the calling assembly and the core library are
		// searched.
		Type? type = Type.GetType(name);

		if (type != null) {
			return (Control)Activator.CreateInstance(type)!;
		}
		// An unmatched view model shows this placeholder text instead of throwing.
		return new TextBlock { Text = "Not Found: " + name };
	}

	public bool Match(object? data) {
		// Only view models deriving from ViewModelBase are resolved here.
		return data is ViewModelBase;
	}
}
