/*
 * Tests the welcome flow and palette naming. A new profile can be created only under a fresh,
 * non-empty name, and after creation the same selection view comes back with the new name
 * selected. A duplicate name raises a warning and disables Ok. Ok on the selection view loads the
 * profile and fires CloseView. A new welcome view lists profiles that already exist on disk.
 * FindNearest returns the palette name closest to a given colour.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using DesertPaintCodex.Models;
using DesertPaintCodex.Services;
using DesertPaintCodex.ViewModels;
using Xunit;

namespace DesertPaintCodex.Tests;

public class ProfileFlowTests {
	[Fact]
	public void CreateRefusesDuplicateAndOkLoadsTheSelectedProfile() {
		var welcome = new WelcomeViewModel();
		bool closed = false;
		welcome.CloseView.Subscribe(_ => closed = true);
		var select = Assert.IsType<SelectProfileViewModel>(welcome.Content);
		// The GUID suffix keeps the name apart from any profile that already exists.
		string name = "Ann" + Guid.NewGuid().ToString("N");

		select.NewProfile.Execute().Subscribe();
		var create = Assert.IsType<CreateProfileViewModel>(welcome.Content);
		// Ok stays disabled while the name is empty.
		Assert.False(create.Ok.CanExecute.FirstAsync().Wait());
		create.ProfileName = name;
		create.Ok.Execute().Subscribe();
		// Creating registers the profile and returns to the very same selection view, with the new
		// name selected.
		Assert.True(ProfileManager.HasProfile(name));
		Assert.Same(select, welcome.Content);
		Assert.Equal(name, select.SelectedItem);

		select.NewProfile.Execute().Subscribe();
		create = Assert.IsType<CreateProfileViewModel>(welcome.Content);
		create.ProfileName = name;
		// Reusing the name shows the warning and keeps Ok disabled.
		Assert.True(create.DuplicateWarning);
		Assert.False(create.Ok.CanExecute.FirstAsync().Wait());
		create.Cancel.Execute().Subscribe();
		Assert.Same(select, welcome.Content);

		// Ok makes the chosen profile current and fires CloseView.
		select.Ok.Execute().Subscribe();
		Assert.Equal(name, ProfileManager.CurrentProfile!.Name);
		Assert.True(closed);
	}

	[Fact]
	public void NewWelcomeListsProfileFolders() {
		var profile = TestSetup.NewProfile();
		var select = (SelectProfileViewModel)new WelcomeViewModel().Content;
		Assert.Contains(profile.Name, select.Profiles);
		Assert.True(Directory.Exists(profile.Folder));
	}

	[Fact]
	public void FindNearestNamesTheClosestPaletteColour() {
		// An exact palette colour and two near ones: one close to red and one close to black.
		Assert.Equal("Alice Blue", PaletteService.FindNearest(new PaintColor(240, 248, 255)));
		Assert.Equal("Red", PaletteService.FindNearest(new PaintColor(250, 5, 3)));
		Assert.Equal("Black", PaletteService.FindNearest(new PaintColor(4, 0, 6)));
	}
}
