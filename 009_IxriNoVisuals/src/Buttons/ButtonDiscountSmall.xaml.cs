/*
 * Wraps an inner button and text block, passing text, tooltip and command through. It exposes a
 * write-only Click for adding handlers to the inner button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons {
    
    
    /// <summary>
    /// ButtonDiscountSmall
    /// </summary>
    public partial class ButtonDiscountSmall : UserControl, IButton
    {
        public ButtonDiscountSmall()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }

        public string ToolTip
        {
            get { return (string)Button.ToolTip; }
            set { Button.ToolTip = value; }
        }

        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }

        /// <summary>
        /// There is no getter, so handlers can only be added here. Each assignment appends another
        /// subscription.
        /// </summary>
        public RoutedEventHandler Click
        {
            set { Button.Click += value; }
        }
    }
}
