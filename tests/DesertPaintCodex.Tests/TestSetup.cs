using System;
using System.IO;
using System.Runtime.CompilerServices;
using DesertPaintCodex.Models;
using DesertPaintCodex.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DesertPaintCodex.Tests;

internal static class TestSetup {
	/// <summary>
	/// Points HOME and XDG_CONFIG_HOME at a temporary folder, so no real settings or profiles are touched.
	/// </summary>
	[ModuleInitializer]
	internal static void Init() {
		string home = Path.Combine(Path.GetTempPath(), "dpc-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		Environment.SetEnvironmentVariable("HOME", home);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
	}

	internal static Reagent R(string name) => ReagentService.FindByName(name)!;

	/// <summary>
	/// Creates and loads a new profile, as the welcome window does.
	/// </summary>
	internal static PlayerProfile NewProfile() {
		string name = "p" + Guid.NewGuid().ToString("N");
		ProfileManager.CreateProfile(name);
		ProfileManager.LoadProfile(name);
		return ProfileManager.CurrentProfile!;
	}

	internal static PaintRecipe Recipe(params (string Name, int Quantity)[] parts) {
		var recipe = new PaintRecipe();
		foreach (var (name, quantity) in parts) recipe.AddReagent(R(name), quantity);
		return recipe;
	}
}
