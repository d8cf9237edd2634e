/*
 * Offers the profile names for choosing one; Ok loads the selected profile and is enabled only
 * while an item is selected. Cancel and NewProfile do nothing on their own, and WelcomeViewModel
 * reacts to them.
 */
using System.Collections.ObjectModel;
using System.Reactive;
using DesertPaintCodex.Services;
using ReactiveUI;

namespace DesertPaintCodex.ViewModels;

public class SelectProfileViewModel : ViewModelBase {
	/// <summary>
	/// Filled once at construction, so any profile created later must be added by the caller.
	/// </summary>
	public ObservableCollection<string> Profiles { get; } = new(ProfileManager.GetProfileNames());

	private string? _selectedItem;
	public string? SelectedItem {
		get => _selectedItem;
		set => this.RaiseAndSetIfChanged(ref _selectedItem, value);
	}

	public ReactiveCommand<Unit, Unit> Ok { get; }
	public ReactiveCommand<Unit, Unit> Cancel { get; }
	public ReactiveCommand<Unit, Unit> NewProfile { get; }

	public SelectProfileViewModel() {
		Ok = ReactiveCommand.Create(() => ProfileManager.LoadProfile(SelectedItem!),
			this.WhenAnyValue(x => x.SelectedItem, (string? name) => name != null));
		Cancel = ReactiveCommand.Create(() => { });
		NewProfile = ReactiveCommand.Create(() => { });
	}
}
