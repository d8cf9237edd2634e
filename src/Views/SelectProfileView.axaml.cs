/*
 * A reactive user control typed to SelectProfileViewModel; its constructor loads the matching XAML
 * markup.
 */
namespace DesertPaintCodex.Views;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using DesertPaintCodex.ViewModels;

public class SelectProfileView : ReactiveUserControl<SelectProfileViewModel>
{
    public SelectProfileView()
    {
        // Loads the markup during construction so its controls exist before the control is used.
        this.InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
