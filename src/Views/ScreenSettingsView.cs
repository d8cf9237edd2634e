/*
 * Avalonia window that loads its layout from XAML and closes itself each time its
 * ScreenSettingsViewModel's Save emits; that subscription is disposed when the window deactivates.
 */
using System;
using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.ReactiveUI;
using ReactiveUI;
using DesertPaintCodex.ViewModels;

namespace DesertPaintCodex.Views;

public class ScreenSettingsView : ReactiveWindow<ScreenSettingsViewModel>
{
    public ScreenSettingsView()
    {
        InitializeComponent();
        this.WhenActivated(disposables =>
        {
            var vm = ViewModel;
            // Without a view model at activation, nothing subscribes, so Save won't close the
            // window.
            if (vm is null)
                return;

            vm.Save.Subscribe(_ => Close()).DisposeWith(disposables);
        });
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
