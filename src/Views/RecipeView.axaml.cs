/*
 * Shows a PaintRecipe's components through an ItemsControl loaded from the markup. Recipe is a
 * direct property, so it can be bound from XAML. A change handler registered once for the whole
 * class points the ItemsControl at the new recipe's Components, or at null when the recipe is
 * null.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using DesertPaintCodex.Models;

namespace DesertPaintCodex.Views;

public class RecipeView : UserControl
{
    public static readonly DirectProperty<RecipeView, PaintRecipe?> RecipeProperty = AvaloniaProperty.RegisterDirect<RecipeView, PaintRecipe?>(
        nameof(Recipe),
        o => o.Recipe,
        (o, v) => o.Recipe = v);

    /// <summary>
    /// Set in the constructor after the markup loads, so the change handler can use it.
    /// </summary>
    private readonly ItemsControl _components;

    private PaintRecipe? _recipe;
    public PaintRecipe? Recipe
    {
        get => _recipe;
        set => SetAndRaise(RecipeProperty, ref _recipe, value);
    }

    public RecipeView()
    {
        InitializeComponent();
        // The name must match the Name attribute in RecipeView.axaml.
        _components = this.FindControl<ItemsControl>("Components")!;
    }

    static RecipeView()
    {
        RecipeProperty.Changed.AddClassHandler<RecipeView>((x, _) => x._components.ItemsSource = x.Recipe?.Components);
    }

    private void InitializeComponent() => AvaloniaXamlLoader.Load(this);
}
