/*
 * Loads its XAML layout, lets the user drag the window by pressing anywhere on it, and closes the
 * window whenever the view model's CloseDialog emits, disposing that subscription on deactivation.
 */
using System;
using System.Reactive.Disposables;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using ReactiveUI;

namespace DesertPaintCodex.Views;

public class AboutView : ReactiveWindow<ViewModels.AboutViewModel> {
	public AboutView() {
		InitializeComponent();

		PointerPressed += (_, e) => {
			BeginMoveDrag(e);
		};

		this.WhenActivated(disposables =>
			ViewModel?.CloseDialog.Subscribe(b => Close()).DisposeWith(disposables));
	}

	private void InitializeComponent() {
		AvaloniaXamlLoader.Load(this);
	}
}
