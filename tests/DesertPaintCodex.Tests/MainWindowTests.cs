/*
 * Tests moving a profile in and out of files and the prompt on exit. A zip import brings another
 * profile's reactions and recipes in and leaves nothing unsaved. A PracticalPaint text file
 * round-trips reactions: importing it replaces the target's reactions, and a malformed file throws
 * and leaves them untouched. The recipe books export as a sorted wiki table per book and as a
 * plain list of the paint book. ValidateSafeExit asks only when changes are unsaved, and each of
 * the three answers maps to whether closing may go on and whether changes remain unsaved.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using DesertPaintCodex.Models;
using DesertPaintCodex.Services;
using DesertPaintCodex.ViewModels;
using Xunit;
using static DesertPaintCodex.Tests.TestSetup;

namespace DesertPaintCodex.Tests;

public class MainWindowTests {
	/// <summary>
	/// A GUID in the name gives each call its own path in the temp folder.
	/// </summary>
	private static string TempFile(string name) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);

	[Fact]
	public void ProfileZipImportOverwritesAnotherProfile() {
		var source = NewProfile();
		source.SetReaction(R("Copper"), R("Silver Powder"), new Reaction(-10, 5, 20));
		source.SetRecipe("Teal", Recipe(("Copper", 5), ("Silver Powder", 5)), false);
		source.Save();
		string zip = TempFile(".zip");
		source.Export(zip);

		var target = NewProfile();
		target.SetReaction(R("Carrot"), R("Clay"), new Reaction(1, 2, 3));
		target.Save();
		// After the import the target has the source's reaction and its Teal recipe, with no
		// unsaved changes.
		target.Import(zip);
		Assert.Equal(new Reaction(-10, 5, 20), target.FindReaction(R("Copper"), R("Silver Powder")));
		Assert.Equal("Copper 5, Silver Powder 5", target.Recipes["Teal"].ToString());
		Assert.False(target.HasUnsavedChanges);
	}

	[Fact]
	public void PracticalPaintRoundTripReplacesReactionsAndMalformedFileKeepsThem() {
		var source = NewProfile();
		source.SetReaction(R("Copper"), R("Silver Powder"), new Reaction(-10, 5, 20));
		source.SetReaction(R("Falcon's Bait"), R("Lime"), new Reaction(3, 0, -7));
		string file = TempFile(".txt");
		source.ExportPracticalPaint(file);
		// In the file, Falcon's Bait appears as EarthLight, followed by the three reaction values.
		Assert.Contains("EarthLight Lime 3 0 -7", File.ReadAllLines(file));

		var target = NewProfile();
		target.SetReaction(R("Carrot"), R("Clay"), new Reaction(1, 2, 3));
		target.ImportPracticalPaint(file);
		// Lookups work with the pair in the reverse order from how it was written.
		Assert.Equal(new Reaction(-10, 5, 20), target.FindReaction(R("Silver Powder"), R("Copper")));
		Assert.Equal(new Reaction(3, 0, -7), target.FindReaction(R("Lime"), R("Falcon's Bait")));
		// The target's own Carrot and Clay reaction is gone, so an import replaces reactions
		// rather than merging them.
		Assert.Null(target.FindReaction(R("Carrot"), R("Clay")));

		// The bad lines are one with only two numbers, one naming Gold, and one with a non-numeric
		// value.
		foreach (string bad in new[] { "Copper Silver 1 2\n", "Copper Gold 1 2 3\n", "Copper Silver 1 x 3\n" }) {
			File.WriteAllText(file, "Carrot Clay 4 5 6\n" + bad);
			// Each one throws, and even the good first line is not applied, so the reactions from
			// the earlier import stay exactly as they were.
			Assert.Throws<FormatException>(() => target.ImportPracticalPaint(file));
			Assert.Equal(new Reaction(3, 0, -7), target.FindReaction(R("Lime"), R("Falcon's Bait")));
			Assert.Null(target.FindReaction(R("Carrot"), R("Clay")));
		}
	}

	[Fact]
	public void RecipeBooksExportAsWikiTableAndPaintMixByColourName() {
		var profile = NewProfile();
		profile.SetRecipe("Teal", Recipe(("Copper", 5), ("Silver Powder", 5)), false);
		profile.SetRecipe("Alice Blue", Recipe(("Falcon's Bait", 9), ("Lime", 1)), false);
		profile.SetRecipe("Navy", Recipe(("Silver Powder", 50)), true);
		// Rows are sorted by colour name, so Alice Blue comes before Teal even though it was added
		// after; the ribbon book gets its own table.
		Assert.Equal("{| class=\"wikitable\"\n! Color !! Recipe\n" +
			"|-\n| Alice Blue || Falcon's Bait 9, Lime 1\n" +
			"|-\n| Teal || Copper 5, Silver Powder 5\n|}\n", profile.WikiRecipes(false));
		Assert.Equal("{| class=\"wikitable\"\n! Color !! Recipe\n|-\n| Navy || Silver Powder 50\n|}\n", profile.WikiRecipes(true));
		// Only the paint book is listed here; the ribbon recipe Navy does not appear.
		Assert.Equal("Alice Blue: Falcon's Bait 9, Lime 1\nTeal: Copper 5, Silver Powder 5\n", profile.PaintMixRecipes());
	}

	/// <summary>
	/// Answer 0 (Save) allows closing and saves; 1 (Don't Save) allows closing but leaves the
	/// changes; 2 (Cancel) blocks closing and leaves the changes.
	/// </summary>
	[Theory]
	[InlineData(0, true, false)]
	[InlineData(1, true, true)]
	[InlineData(2, false, true)]
	public void ValidateSafeExitAsksOnlyWithUnsavedChanges(int choice, bool mayClose, bool stillUnsaved) {
		var profile = NewProfile();
		var vm = new MainWindowViewModel();
		int asked = 0;
		vm.ShowMessageBoxDialog.RegisterHandler(context => {
			asked++;
			Assert.Equal(new[] { "Save", "Don't Save", "Cancel" },
				new[] { context.Input.OptionAText, context.Input.OptionBText, context.Input.OptionCText });
			context.SetOutput(choice);
		});
		// With nothing unsaved, exit is allowed and no prompt appears.
		Assert.True(vm.ValidateSafeExit().Result);
		Assert.Equal(0, asked);

		profile.SetReaction(R("Copper"), R("Carrot"), new Reaction(1, 1, 1));
		// One change leads to exactly one prompt, offering the three options checked in the
		// handler.
		Assert.Equal(mayClose, vm.ValidateSafeExit().Result);
		Assert.Equal(1, asked);
		Assert.Equal(stillUnsaved, profile.HasUnsavedChanges);
	}
}
