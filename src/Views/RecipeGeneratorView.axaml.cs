/*
 * Code-behind for a user control typed to the recipe generator view model, populated from its XAML
 * markup.
 */
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using DesertPaintCodex.ViewModels;

namespace DesertPaintCodex.Views;

public class RecipeGeneratorView : UserControlBase<RecipeGeneratorViewModel>
{
    public RecipeGeneratorView()
    {
        // Builds the control's contents from XAML, so they exist only after this call.
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
