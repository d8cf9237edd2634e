/*
 * Shows a message box window that closes itself when its view model's PickOption emits, handing
 * the emitted value back as the dialog result.
 */
using System;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using DesertPaintCodex.ViewModels;
using ReactiveUI;

namespace DesertPaintCodex.Views
{
    public class MessageBoxView : ReactiveWindow<MessageBoxViewModel>
    {
        public MessageBoxView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                // Registering the subscription with d ends it when the window deactivates.
                d(ViewModel?.PickOption.Subscribe(val =>
                {
                    Close(val);
                }));
            });
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        private void OnOK(int val)
        {
            Close(val);
        }
    }
}
