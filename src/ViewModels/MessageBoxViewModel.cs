using ReactiveUI;

namespace DesertPaintCodex.ViewModels;

public class MessageBoxViewModel : ViewModelBase {
	public string Title { get; }
	public string Message { get; }
	public string? OptionAText { get; }
	public string? OptionBText { get; }
	public string? OptionCText { get; }

	/// <summary>
	/// Takes the option's number, "0" to "2", and gives it as the dialog's result.
	/// </summary>
	public ReactiveCommand<string, int> PickOption { get; } = ReactiveCommand.Create<string, int>(int.Parse);

	public MessageBoxViewModel(string title, string message, string? optionAText, string? optionBText = null,
		string? optionCText = null) {
		Title = title;
		Message = message;
		OptionAText = optionAText;
		OptionBText = optionBText;
		OptionCText = optionCText;
	}
}
