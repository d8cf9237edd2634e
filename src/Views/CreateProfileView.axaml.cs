/*
 * Loads the profile-creation view's XAML and moves keyboard focus to the NameInput text box once
 * it is shown.
 */
using Avalonia.Controls;
using Avalonia.ReactiveUI;
using Avalonia.Markup.Xaml;
using DesertPaintCodex.ViewModels;

namespace DesertPaintCodex.Views
{
    public class CreateProfileView : ReactiveUserControl<CreateProfileViewModel>
    {
        public CreateProfileView()
        {
            this.InitializeComponent();
            var nameInput = this.FindControl<TextBox>("NameInput");
            if (nameInput != null)
            {
                // Focusing waits until the box joins the visual tree, so it happens when the view
                // appears rather than during construction.
                nameInput.AttachedToVisualTree += (s, e) => nameInput.Focus();
            }
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
