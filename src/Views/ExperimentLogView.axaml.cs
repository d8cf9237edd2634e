using Avalonia.Markup.Xaml;
using DesertPaintCodex.ViewModels;

namespace DesertPaintCodex.Views;

public class ExperimentLogView : UserControlBase<ExperimentLogViewModel> {
	public ExperimentLogView() {
		// Loading the markup also sets a new ExperimentLogViewModel as DataContext.
		InitializeComponent();
	}

	private void InitializeComponent() {
		AvaloniaXamlLoader.Load(this);
	}
}
