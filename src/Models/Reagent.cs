/*
 * A paint ingredient with a fixed name, PracticalPaint name and colour, plus Enabled, Cost and
 * RecipeMax settings that raise change notifications so views can edit them.
 */
using ReactiveUI;

namespace DesertPaintCodex.Models;

public class Reagent : ReactiveObject {
	public string Name { get; }
	public string PracticalPaintName { get; }
	/// <summary>
	/// Null for a catalyst, which adds no colour of its own.
	/// </summary>
	public PaintColor? Color { get; }
	public bool IsCatalyst => Color == null;

	private bool _enabled = true;
	public bool Enabled {
		get => _enabled;
		set => this.RaiseAndSetIfChanged(ref _enabled, value);
	}

	/// <summary>
	/// Cost is per unit; a recipe's cost multiplies it by each quantity.
	/// </summary>
	private int _cost = 1;
	public int Cost {
		get => _cost;
		set => this.RaiseAndSetIfChanged(ref _cost, value);
	}

	/// <summary>
	/// RecipeMax caps this reagent's quantity in the generator.
	/// </summary>
	private int _recipeMax = 10;
	public int RecipeMax {
		get => _recipeMax;
		set => this.RaiseAndSetIfChanged(ref _recipeMax, value);
	}

	public Reagent(string name, string practicalPaintName, PaintColor? color) {
		Name = name;
		PracticalPaintName = practicalPaintName;
		Color = color;
	}

	public override string ToString() => Name;
}
