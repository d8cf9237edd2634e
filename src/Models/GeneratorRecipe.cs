namespace DesertPaintCodex.Models;

/// <summary>
/// One line of the recipe generator's results: the cheapest recipe found for a colour.
/// </summary>
public record GeneratorRecipe(string ColorName, PaintColor Color, PaintRecipe Recipe, int Cost);
