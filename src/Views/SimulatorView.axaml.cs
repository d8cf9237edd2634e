using Avalonia.ReactiveUI;
using DesertPaintCodex.ViewModels;

namespace DesertPaintCodex.Views
{
    public class SimulatorView : ReactiveUserControl<SimulatorViewModel>
    {
        public SimulatorView()
        {
            // Loads the markup, which also creates the SimulatorViewModel data context.
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            global::Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
        }
    }
}
