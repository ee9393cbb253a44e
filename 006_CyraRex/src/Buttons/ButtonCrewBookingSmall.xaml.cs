using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Buttons;
using System.Windows;


namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonCrewBookingSmall.xaml
    /// </summary>
    public partial class ButtonCrewBookingSmall : UserControl, IButton
    {
        public ButtonCrewBookingSmall()
        {
            InitializeComponent();
        }
        #region Properties in IButton
        public string Text
        {
            get { return TextBlock.Text; }
            set
            {
                TextBlock.Text = value;
            }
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
        #endregion

        #region IButton Members


        /// <summary>
        /// Reads and sets the inherited UserControl property.
        /// </summary>
        bool IButton.IsEnabled
        {
            get => IsEnabled;
            set { IsEnabled = value; }
        }
        #endregion

        #region IButton Members

        double IButton.Opacity
        {
            get
            {
                return Opacity;
            }
            set
            {
                Opacity = value;
            }
        }

        #endregion

        #region Events
        #region Click
        /// <summary>
        /// Neccessary, because button user control has the property button, with which we can add events.
        /// Results in problem: When clicking, two events occur
        /// </summary>
        public RoutedEventHandler Click
        {
            set
            {
                Button.Click += value;
            }
        }
        #endregion
        #endregion
    }
}
