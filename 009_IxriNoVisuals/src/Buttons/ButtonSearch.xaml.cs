/*
 * Routes text into the XAML TextBlock, and tooltip, command, command target and click handlers
 * into the inner Button, which InitializeComponent must create before any of these members are
 * used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaktionslogik für ButtonSearch.xaml
    /// </summary>
    public partial class ButtonSearch : UserControl, IButton
    {
        public ButtonSearch()
        {
            InitializeComponent();
        }

        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }

        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        /// <summary>
        /// When set, the inner Button raises its routed command on this element; when left null,
        /// WPF uses the element that has keyboard focus.
        /// </summary>
        public IInputElement CommandTarget { get => Button.CommandTarget; set => Button.CommandTarget = value; }

        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        public new RoutedEventHandler Click { set => Button.Click += value; }
    }


}
