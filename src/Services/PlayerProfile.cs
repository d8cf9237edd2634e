/*
 * Stores one player's pair reactions and two recipe books, paint and ribbon, as pipe-separated
 * text files in the profile folder. Load replaces memory from those files, resolving reagent names
 * through ReagentService and throwing FormatException on an unknown name, and Save writes
 * everything back. The setters only change memory and raise HasUnsavedChanges, which Load and Save
 * clear. Export zips the folder, Import unzips over it, and the PracticalPaint methods use
 * space-separated lines with that program's reagent names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using DesertPaintCodex.Models;

namespace DesertPaintCodex.Services;

/// <summary>
/// A player's reactions and recipe books, kept in the profile's folder.
/// </summary>
public class PlayerProfile {
	public string Name { get; }
	public string Folder { get; }

	// One entry per unordered pair: the key holds the pair ordered by name.
	private readonly Dictionary<(Reagent, Reagent), Reaction> _reactions = new();
	/// <summary>
	/// Sorted by colour name, so saved files and exports list recipes in the default string order.
	/// </summary>
	public SortedDictionary<string, PaintRecipe> Recipes { get; } = new();
	public SortedDictionary<string, PaintRecipe> RibbonRecipes { get; } = new();
	public bool HasUnsavedChanges { get; private set; }

	private string ReactionsFile => Path.Combine(Folder, "reactions.txt");
	private string RecipesFile => Path.Combine(Folder, "recipes.txt");
	private string RibbonsFile => Path.Combine(Folder, "ribbons.txt");

	public PlayerProfile(string name, string folder) {
		Name = name;
		Folder = folder;
	}

	/// <summary>
	/// Orders the pair by ordinal name so that (a, b) and (b, a) reach the same entry; e.g.
	/// Key(Salt, Ash) gives (Ash, Salt).
	/// </summary>
	private static (Reagent, Reagent) Key(Reagent a, Reagent b) =>
		string.CompareOrdinal(a.Name, b.Name) <= 0 ? (a, b) : (b, a);

	public Reaction? FindReaction(Reagent a, Reagent b) => _reactions.GetValueOrDefault(Key(a, b));

	public void SetReaction(Reagent a, Reagent b, Reaction reaction) {
		_reactions[Key(a, b)] = reaction;
		HasUnsavedChanges = true;
	}

	public void SetRecipe(string colorName, PaintRecipe recipe, bool ribbon) {
		(ribbon ? RibbonRecipes : Recipes)[colorName] = recipe;
		HasUnsavedChanges = true;
	}

	private static Reagent ParseReagent(string name, Func<string, Reagent?> find) =>
		find(name) ?? throw new FormatException($"Unknown reagent: {name}");

	private static Reaction ParseReaction(string red, string green, string blue) =>
		new(int.Parse(red), int.Parse(green), int.Parse(blue));

	/// <summary>
	/// A missing file reads as empty, so a new profile loads with no reactions or recipes; blank
	/// lines are skipped.
	/// </summary>
	private static IEnumerable<string> ReadLines(string path) =>
		File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Trim().Length > 0) : Enumerable.Empty<string>();

	public void Load() {
		_reactions.Clear();
		// Each line is Name|Name|red|green|blue; a later line for the same pair replaces an
		// earlier one.
		foreach (var p in ReadLines(ReactionsFile).Select(l => l.Split('|'))) {
			_reactions[Key(ParseReagent(p[0], ReagentService.FindByName), ParseReagent(p[1], ReagentService.FindByName))] =
				ParseReaction(p[2], p[3], p[4]);
		}
		LoadRecipes(RecipesFile, Recipes);
		LoadRecipes(RibbonsFile, RibbonRecipes);
		HasUnsavedChanges = false;
	}

	private static void LoadRecipes(string path, IDictionary<string, PaintRecipe> book) {
		book.Clear();
		foreach (var p in ReadLines(path).Select(l => l.Split('|'))) {
			var recipe = new PaintRecipe();
			// Fields after the colour name come in Name|quantity pairs; i + 1 < p.Length skips a
			// trailing name with no quantity, e.g. Blue|Ash|3|Salt reads only Ash 3.
			for (int i = 1; i + 1 < p.Length; i += 2) {
				recipe.AddReagent(ParseReagent(p[i], ReagentService.FindByName), int.Parse(p[i + 1]));
			}
			book[p[0]] = recipe;
		}
	}

	public void Save() {
		// Creates the profile folder first so the writes below have a place to go; it does nothing
		// when the folder already exists.
		Directory.CreateDirectory(Folder);
		File.WriteAllLines(ReactionsFile,
			_reactions.Select(r => $"{r.Key.Item1.Name}|{r.Key.Item2.Name}|{r.Value.Red}|{r.Value.Green}|{r.Value.Blue}"));
		SaveRecipes(RecipesFile, Recipes);
		SaveRecipes(RibbonsFile, RibbonRecipes);
		HasUnsavedChanges = false;
	}

	private static void SaveRecipes(string path, IDictionary<string, PaintRecipe> book) =>
		File.WriteAllLines(path, book.Select(r =>
			string.Join("|", r.Value.Components.Select(c => $"{c.Reagent.Name}|{c.Quantity}").Prepend(r.Key))));

	public void Export(string zipPath) {
		// CreateFromDirectory fails when the target file exists, so any old zip is removed first;
		// File.Delete does nothing when there is none.
		File.Delete(zipPath);
		ZipFile.CreateFromDirectory(Folder, zipPath);
	}

	/// <summary>
	/// Overwrites this profile's files with those of a zipped profile folder, then reloads them.
	/// </summary>
	public void Import(string zipPath) {
		// True overwrites files of the same name; files in the folder but not in the zip stay, and
		// Load then rereads all three files.
		ZipFile.ExtractToDirectory(zipPath, Folder, true);
		Load();
	}

	public void ExportPracticalPaint(string path) =>
		File.WriteAllLines(path, _reactions.Select(r =>
			$"{r.Key.Item1.PracticalPaintName} {r.Key.Item2.PracticalPaintName} {r.Value.Red} {r.Value.Green} {r.Value.Blue}"));

	/// <summary>
	/// Replaces every reaction with a PracticalPaint file's. A malformed file throws a
	/// FormatException and leaves the reactions as they were.
	/// </summary>
	public void ImportPracticalPaint(string path) {
		var imported = new Dictionary<(Reagent, Reagent), Reaction>();
		foreach (var line in ReadLines(path)) {
			// RemoveEmptyEntries lets runs of spaces separate the fields.
			var p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (p.Length != 5) throw new FormatException($"Not a PracticalPaint reaction: {line}");
			imported[Key(ParseReagent(p[0], ReagentService.FindByPracticalPaintName),
				ParseReagent(p[1], ReagentService.FindByPracticalPaintName))] = ParseReaction(p[2], p[3], p[4]);
		}
		// Reached only once every line has parsed; unlike Load, this leaves the changes marked
		// unsaved.
		_reactions.Clear();
		foreach (var r in imported) _reactions[r.Key] = r.Value;
		HasUnsavedChanges = true;
	}

	public string WikiRecipes(bool ribbons) {
		// Builds a MediaWiki table: a header row, then one |- row per recipe with the colour name
		// and the recipe's "Name quantity" list, then the closing |}.
		var text = new StringBuilder("{| class=\"wikitable\"\n! Color !! Recipe\n");
		foreach (var r in ribbons ? RibbonRecipes : Recipes) text.Append($"|-\n| {r.Key} || {r.Value}\n");
		return text.Append("|}\n").ToString();
	}

	/// <summary>
	/// One "colour: reagent quantity, ..." line per paint recipe; ribbon recipes are not included.
	/// </summary>
	public string PaintMixRecipes() => string.Concat(Recipes.Select(r => $"{r.Key}: {r.Value}\n"));
}
