/*
 * Backs the about dialog, with a CloseDialog command that runs no code of its own.
 */
using System.Reactive;
using ReactiveUI;

namespace DesertPaintCodex.ViewModels;

public class AboutViewModel : ViewModelBase {
	public ReactiveCommand<Unit, Unit> CloseDialog { get; } = ReactiveCommand.Create(() => { });
}
