/*
 * A reusable control that shows a title and two message lines, held as Avalonia styled properties
 * so its markup and host views can bind or style them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace DesertPaintCodex.Views
{
    public class EmbeddedWarningBox : UserControl
    {
        /// <summary>
        /// Each property is registered without a default, so an unset text reads as null.
        /// </summary>
        public static readonly StyledProperty<string> TitleProperty =
            AvaloniaProperty.Register<EmbeddedWarningBox, string>(nameof(Title));
        public static readonly StyledProperty<string> MessageProperty =
            AvaloniaProperty.Register<EmbeddedWarningBox, string>(nameof(Message));
        public static readonly StyledProperty<string> Message2Property =
        AvaloniaProperty.Register<EmbeddedWarningBox, string>(nameof(Message2));

        /// <summary>
        /// These wrappers go through GetValue and SetValue, so bindings and styles see each change.
        /// </summary>
        public string Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public string Message
        {
            get { return GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
        public string Message2
        {
            get { return GetValue(Message2Property); }
            set { SetValue(Message2Property, value); }
        }

        public EmbeddedWarningBox()
        {
            // Loads the paired markup, which builds the visual tree.
            this.InitializeComponent();
        }
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
