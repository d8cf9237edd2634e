/*
 * Binds a boolean control to one enum member named by the converter parameter, comparing by string
 * form. ConvertBack hands back the parameter only when the control turns true and otherwise leaves
 * the source alone. The Not variant inverts both directions.
 */
using System;
using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace DesertPaintCodex.Converters;

/// <summary>
/// True when the value is the enum member named by the parameter; back, true gives the parameter.
/// </summary>
public class EnumBooleanConverter : IValueConverter {
	public virtual object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
		Equals(value?.ToString(), parameter?.ToString());

	public virtual object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
		value is true ? parameter : BindingOperations.DoNothing;
}

public class NotEnumBooleanConverter : EnumBooleanConverter {
	public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
		!(bool)base.Convert(value, targetType, parameter, culture)!;

	/// <summary>
	/// Flips the incoming value before the base sees it, so false selects the parameter and true
	/// gives DoNothing.
	/// </summary>
	public override object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
		base.ConvertBack(value is false, targetType, parameter, culture);
}
