/*
 * Turns a PaintColor bound in a view into an opaque solid brush of the same RGB; any other value,
 * null included, gives null, and converting back is not supported.
 */
using System;
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;
using DesertPaintCodex.Models;

namespace DesertPaintCodex.Converters;

public class PaintToBrushConverter : IValueConverter {
	public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
		value is PaintColor color ? new SolidColorBrush(new Color(255, color.Red, color.Green, color.Blue)) : null;

	public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
		throw new NotSupportedException();
}
