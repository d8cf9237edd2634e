/*
 * Wires the main window to its view model, closing on its Exit signal and showing message, about
 * and screen-settings dialogs while active, and holds every close until an async exit check
 * passes.
 */
using System;
using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using DesertPaintCodex.ViewModels;
using DesertPaintCodex.Views;
using DynamicData.Binding;
using ReactiveUI;
using System.ComponentModel;
using DesertPaintCodex.Util;

namespace DesertPaintCodex.Views;
public class MainWindow : ReactiveWindow<MainWindowViewModel> {
   public MainWindow() {
      InitializeComponent();
      
      // Handlers are registered per activation and disposed on deactivation.
      this.WhenActivated(disposables => {
         this.ViewModel?.Exit.Subscribe(_ => Close()).DisposeWith(disposables);
         this.ViewModel?.ShowMessageBoxDialog.RegisterHandler(DialogUtil.ShowDialog<MessageBoxView, MessageBoxViewModel, int>).DisposeWith(disposables);
         this.ViewModel?.ShowAboutDialog.RegisterHandler(DialogUtil.ShowDialog<AboutView, AboutViewModel, System.Reactive.Unit>).DisposeWith(disposables);
         this.ViewModel?.ShowScreenSettingsDialog.RegisterHandler(DialogUtil.ShowDialog<ScreenSettingsView, ScreenSettingsViewModel, System.Reactive.Unit>).DisposeWith(disposables);
      });
   }
   private void InitializeComponent() {
      AvaloniaXamlLoader.Load(this);
   }
   
   private bool _closeValidated;
   public async void OnMainWindowClosing(object sender, CancelEventArgs e)
   {
      if (_closeValidated)
         return;

      if (ViewModel is null)
         return;

      // The close is cancelled before awaiting, since the Closing event completes at the first
      // await.
      e.Cancel = true;

      if (!await ViewModel.ValidateSafeExit())
         return;

      // Setting this first lets the second Closing event pass straight through instead of looping.
      _closeValidated = true;
      Close();
   }
}
