/*
 * Common base for the view models, giving them ReactiveObject's property change notification.
 */
using ReactiveUI;

namespace DesertPaintCodex.ViewModels;

public class ViewModelBase : ReactiveObject {
}
