/*
 * Generic base for user controls bound to a view model of type T.
 */
using Avalonia.ReactiveUI;

namespace DesertPaintCodex.Views;

public class UserControlBase<T> : ReactiveUserControl<T> where T : class {
}
