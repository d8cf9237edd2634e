/*
 * Shows a paint color as a filled swatch, its hex text and, when ShowName is set, a palette name.
 * Class handlers registered once in the static constructor refresh all three parts when Color
 * changes and only the name when ShowName changes. The constructor loads the XAML and finds the
 * named children before the first refresh, because every update method writes to them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using DesertPaintCodex.Models;
using DesertPaintCodex.Services;

namespace DesertPaintCodex.Views;

public class PaintSwatchView : UserControl
{
    /// <summary>
    /// Backed by _color; SetAndRaise raises the change only when the value differs, which then runs
    /// UpdateColor.
    /// </summary>
    public static readonly DirectProperty<PaintSwatchView, PaintColor?> ColorProperty = AvaloniaProperty.RegisterDirect<PaintSwatchView, PaintColor?>(
        nameof(Color),
        o => o.Color,
        (o, v) => o.Color = v);
    public static readonly StyledProperty<bool> ShowNameProperty = AvaloniaProperty.Register<PaintSwatchView, bool>(nameof(ShowName));
    
    private readonly Border _colorSwatch;
    private readonly TextBlock _hexCode;
    private readonly TextBlock _colorName;
    
    /// <summary>
    /// One shared empty brush, used for a null Color so no earlier fill remains.
    /// </summary>
    private static readonly SolidColorBrush NoColor = new();

    private PaintColor? _color;
    public PaintColor? Color
    {
        get => _color;
        set => SetAndRaise(ColorProperty, ref _color, value);
    }
    
    public bool ShowName
    {
        get => GetValue(ShowNameProperty);
        set => SetValue(ShowNameProperty, value);
    }
    
    static PaintSwatchView()
    {
        ColorProperty.Changed.AddClassHandler<PaintSwatchView>((x, _) => x.UpdateColor());
        ShowNameProperty.Changed.AddClassHandler<PaintSwatchView>((x, _) => x.UpdateColorName());
    }
    
    public PaintSwatchView()
    {
        InitializeComponent();
        
        _colorSwatch = this.FindControl<Border>("ColorSwatch")!;
        _hexCode = this.FindControl<TextBlock>("HexCode")!;
        _colorName = this.FindControl<TextBlock>("ColorName")!;
        
        UpdateColor();
    }
    
    private void InitializeComponent() => AvaloniaXamlLoader.Load(this);

    private void UpdateColor()
    {
        UpdateColorSwatch();
        UpdateHexCode();
        UpdateColorName();
    }
    /// <summary>
    /// Alpha is fixed at 255, so every swatch is opaque.
    /// </summary>
    private void UpdateColorSwatch() => _colorSwatch.Background = Color is null ? NoColor : new SolidColorBrush(new Color(255, Color.Red, Color.Green, Color.Blue));
    private void UpdateHexCode() => _hexCode.Text = Color?.ToHexString() ?? string.Empty;
    private void UpdateColorName()
    {
        // Hiding leaves the old text in place; it is rewritten when ShowName turns true again.
        if (!ShowName) _colorName.IsVisible = false;
        else
        {
            _colorName.IsVisible = true;
            _colorName.Text = Color == null ? "[Unknown]" : PaletteService.FindNearest(Color);
        }
    }
}
