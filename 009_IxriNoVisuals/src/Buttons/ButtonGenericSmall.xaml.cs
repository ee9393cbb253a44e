/*
 * Code-behind for a small button whose icon follows the ButtonType dependency property and whose
 * other properties pass through to the inner Button and TextBlock. Changing ButtonType runs
 * OnButtonTypeChanged, and inner clicks are re-raised through Click; both handlers log exceptions
 * instead of rethrowing.
 */
namespace IxriNo.Visuals.Buttons {
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.Visuals.Models.Enums;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    
    
    /// <summary>
    /// ButtonGenericSmall
    /// </summary>
    public partial class ButtonGenericSmall : UserControl, IButton
    {
        /// <summary>
        /// The default is Undefined, and WPF calls the callback only on a change, so an unset
        /// button keeps the Image state that the XAML gives it.
        /// </summary>
        public static readonly DependencyProperty ButtonTypeProperty = DependencyProperty.Register(
            "ButtonType",
            typeof(ButtonType),
            typeof(ButtonGenericSmall),
            new PropertyMetadata(ButtonType.Undefined, new PropertyChangedCallback(OnButtonTypeChanged)));

        public ButtonType ButtonType
        {
            get { return (ButtonType)GetValue(ButtonTypeProperty); }
            set { SetValue(ButtonTypeProperty, value); }
        }

        public static void OnButtonTypeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var button = (ButtonGenericSmall)sender;
                var buttonType = (ButtonType)e.NewValue;
                // Undefined collapses the image so that it takes no space; any other value loads
                // its icon from GetButtonIconPath.
                if (buttonType != ButtonType.Undefined)
                {
                    // If the path is not an absolute URI, this throws before Source or Visibility
                    // change, so the previous image stays and the catch logs the error.
                    var iconUri = new Uri(buttonType.GetButtonIconPath());
                    button.Image.Source = new BitmapImage(iconUri);
                    button.Image.Visibility = Visibility.Visible;
                }
                else
                {
                    button.Image.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        public string Text
        {
            get { return TextBlock.Text; }
            set { TextBlock.Text = value; }
        }

        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }

        public bool IsDefault
        {
            get { return Button.IsDefault; }
            set { Button.IsDefault = value; }
        }

        public bool IsCancel
        {
            get { return Button.IsCancel; }
            set { Button.IsCancel = value; }
        }

        public string ToolTip
        {
            get { return (string)Button.ToolTip; }
            set { Button.ToolTip = value; }
        }

        /// <summary>
        /// Raised by Button_Click with the inner button as sender, not this control.
        /// </summary>
        public event RoutedEventHandler Click;

        public string Uid
        {
            get { return Button.Uid; }
            set { Button.Uid = value; }
        }

        public ButtonGenericSmall()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Click is null when nobody has subscribed; a subscriber's exception is caught and
                // logged here rather than propagating.
                Click?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
            }
        }
    }
}
