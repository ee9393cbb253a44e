using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Toggle for a sidebar panel: a left click switches IsActive before the click handlers set in
    /// XAML run, unless the button is locked. Content holds the panel the button opens.
    /// </summary>
    public partial class ExpanderButton180 : UserControl
    {
        public ExpanderButton180()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => TextBlock.Text;
            set => TextBlock.Text = value;
        }

        /// <summary>
        /// The panel this button shows and hides, not the button's own visual content.
        /// </summary>
        public new Border Content { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// While locked, clicks leave IsActive unchanged.
        /// </summary>
        public bool IsLocked { get; set; }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (!IsLocked)
                IsActive = !IsActive;
            base.OnMouseLeftButtonUp(e);
        }
    }
}
