/*
 * Acts as a thin wrapper whose members read and write the TextBlock and Button elements that
 * InitializeComponent creates from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonSubtotalSmall.xaml
    /// </summary>
    public partial class ButtonSubtotalSmall : UserControl, IButton
    {
        public ButtonSubtotalSmall()
        {
            InitializeComponent();
        }

        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }

        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        /// <summary>
        /// There is only a setter; each assignment subscribes the handler once more to the inner
        /// Button's Click, with no way to detach it here.
        /// </summary>
        public new RoutedEventHandler Click { set => Button.Click += value; }
    }
}
