/*
 * Backs the new-profile dialog: it trims the typed name, flags a name whose folder already exists,
 * and lets Ok create the folder and return the name.
 */
using System.Reactive;
using System.Reactive.Linq;
using DesertPaintCodex.Services;
using ReactiveUI;

namespace DesertPaintCodex.ViewModels;

public class CreateProfileViewModel : ViewModelBase {
	private string _profileName = string.Empty;
	public string ProfileName {
		get => _profileName;
		set => this.RaiseAndSetIfChanged(ref _profileName, value);
	}

	private readonly ObservableAsPropertyHelper<bool> _duplicateWarning;
	public bool DuplicateWarning => _duplicateWarning.Value;

	/// <summary>
	/// Creates the profile and gives its name.
	/// </summary>
	public ReactiveCommand<Unit, string> Ok { get; }
	public ReactiveCommand<Unit, Unit> Cancel { get; }

	public CreateProfileViewModel() {
		var name = this.WhenAnyValue(x => x.ProfileName, (string text) => text.Trim());
		_duplicateWarning = name.Select(ProfileManager.HasProfile).ToProperty(this, x => x.DuplicateWarning);
		Ok = ReactiveCommand.Create(() => {
				string newName = ProfileName.Trim();
				ProfileManager.CreateProfile(newName);
				return newName;
			},
			name.Select(n => n.Length > 0 && !ProfileManager.HasProfile(n)));
		Cancel = ReactiveCommand.Create(() => { });
	}
}
