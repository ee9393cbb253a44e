/*
 * Wraps an inner TextBox in a user control and forwards its text, read-only, wrapping, return and
 * alignment settings as plain properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    public partial class InvisibleTextBox : UserControl
    {
        public InvisibleTextBox()
        {
            InitializeComponent();
        }


        //Properties
        public string Text { get => TextBox.Text; set => TextBox.Text = value; }
        public bool IsReadOnly { get => TextBox.IsReadOnly; set => TextBox.IsReadOnly = value; }

        public TextWrapping TextWrapping { get => TextBox.TextWrapping; set => SetTextWrapping(value); }
        /// <summary>
        /// Setting wrapping also turns on automatic vertical scrolling, so wrapped text that grows
        /// past the box stays reachable.
        /// </summary>
        private void SetTextWrapping(TextWrapping textWrapping)
        {
            TextBox.TextWrapping = textWrapping;
            TextBox.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
        }

        public bool AcceptsReturn { get => TextBox.AcceptsReturn; set => SetAcceptReturn(value); }
        /// <summary>
        /// Also stretches the inner box horizontally, overwriting any HorizontalAlignmentTextBox
        /// value set earlier; set alignment after AcceptsReturn to keep it.
        /// </summary>
        private void SetAcceptReturn(bool acceptsReturn)
        {
            TextBox.AcceptsReturn = acceptsReturn;
            TextBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
        }
        public System.Windows.HorizontalAlignment HorizontalAlignmentTextBox { get => TextBox.HorizontalAlignment; set => TextBox.HorizontalAlignment = value; }
        public System.Windows.VerticalAlignment VerticalAlignmentTextBox { get => TextBox.VerticalAlignment; set => TextBox.VerticalAlignment = value; }
        public System.Windows.TextAlignment TextAlignment { get => TextBox.TextAlignment; set => TextBox.TextAlignment = value; }
    }
}
