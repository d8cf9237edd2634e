/*
 * Avalonia user control typed to SimulatorViewModel, whose constructor loads its XAML-defined
 * content.
 */
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using DesertPaintCodex.ViewModels;

namespace DesertPaintCodex.Views
{
    public class SimulatorView : ReactiveUserControl<SimulatorViewModel>
    {
        public SimulatorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds this control's children from its paired XAML markup.
        /// </summary>
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
