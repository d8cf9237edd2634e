/*
 * The welcome window; while it is active, it closes itself when its view model's CloseView fires,
 * and the subscription is dropped on deactivation.
 */
using System;
using System.Reactive.Disposables;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using DesertPaintCodex.ViewModels;
using ReactiveUI;

namespace DesertPaintCodex.Views;

public class WelcomeView : ReactiveWindow<WelcomeViewModel> {
	public WelcomeView() {
		InitializeComponent();
		this.WhenActivated(disposables =>
			ViewModel?.CloseView.Subscribe(_ => Close()).DisposeWith(disposables));
	}

	private void InitializeComponent() {
		AvaloniaXamlLoader.Load(this);
	}
}
