/*
 * Hosts the welcome window's content and swaps between choosing a profile and creating one.
 * NewProfile brings in a fresh creation view each time; its Ok adds and selects the new name, and
 * both its Ok and its Cancel return to the same selection view.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;

namespace DesertPaintCodex.ViewModels;

public class WelcomeViewModel : ViewModelBase {
	private ViewModelBase _content;
	public ViewModelBase Content {
		get => _content;
		private set => this.RaiseAndSetIfChanged(ref _content, value);
	}

	/// <summary>
	/// Fires once a profile is loaded, or on Cancel, to close the welcome window.
	/// </summary>
	public IObservable<Unit> CloseView { get; }

	public WelcomeViewModel() {
		var select = new SelectProfileViewModel();
		_content = select;
		CloseView = select.Ok.Merge(select.Cancel);
		// Each request builds a new CreateProfileViewModel with its own subscriptions, so no state
		// carries over from an earlier attempt.
		select.NewProfile.Subscribe(_ => {
			var create = new CreateProfileViewModel();
			create.Ok.Subscribe(name => {
				// The selection view reads profile names only at construction, so the new name has
				// to be added to its list here.
				select.Profiles.Add(name);
				select.SelectedItem = name;
				Content = select;
			});
			create.Cancel.Subscribe(_ => Content = select);
			Content = create;
		});
	}
}
