/*
 * One reagent and its quantity in a recipe; the quantity can change later and notifies bound
 * views.
 */
using ReactiveUI;

namespace DesertPaintCodex.Models;

public class RecipeComponent : ReactiveObject {
	public Reagent Reagent { get; }

	private int _quantity;
	public int Quantity {
		get => _quantity;
		set => this.RaiseAndSetIfChanged(ref _quantity, value);
	}

	public RecipeComponent(Reagent reagent, int quantity) {
		Reagent = reagent;
		_quantity = quantity;
	}
}
