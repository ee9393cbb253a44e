/*
 * Mini button whose icon is chosen by the ButtonType dependency property: a change loads the image
 * from the path that type maps to, and clicks on the inner Button are re-raised as this control's
 * Click event. Failures in either step are logged and swallowed, so a bad icon path or a throwing
 * handler does not propagate to the caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Models.Enums;

namespace IxriNo.Visuals.Buttons
{
    public partial class ButtonGenericMini : UserControl, IButton
    {
        /// <summary>
        /// The change callback runs only when the new value differs from the current one, so
        /// setting the default value on a new control never reaches OnButtonTypeChanged and loads
        /// no icon.
        /// </summary>
        public static readonly DependencyProperty ButtonTypeProperty = DependencyProperty.Register(
            "ButtonType", typeof(ButtonType), typeof(ButtonGenericMini), new PropertyMetadata(default(ButtonType), OnButtonTypeChanged));

        public ButtonType ButtonType
        {
            get => (ButtonType)GetValue(ButtonTypeProperty);
            set => SetValue(ButtonTypeProperty, value);
        }
        public string Text { get; set; }

        public static void OnButtonTypeChanged(DependencyObject sender,
                                                 DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var button = (ButtonGenericMini)sender;
                var iconType = (ButtonType)e.NewValue;

                // Undefined leaves the current image unchanged; new Uri throws for a relative
                // path, which ends in the catch below.
                if (iconType != ButtonType.Undefined)
                {
                    var uri = new Uri(iconType.GetButtonIconPath());
                    button.Image.Source = new BitmapImage(uri);
                }
            }
            catch (Exception exception)
            {
                ExceptionLog.Log(exception);

            }
        }

        public ButtonGenericMini()
        {
            InitializeComponent();
        }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }

        public event RoutedEventHandler Click;

        public string Uid { get => Button.Uid; set => Button.Uid = value; }

        bool IButton.IsEnabled
        {
            get => IsEnabled;
            set => IsEnabled = value;
        }

        double IButton.Opacity { get => Opacity; set => Opacity = value; }

        #region Click

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passes the original sender and arguments on unchanged.
                Click?.Invoke(sender, e);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion
    }
}
