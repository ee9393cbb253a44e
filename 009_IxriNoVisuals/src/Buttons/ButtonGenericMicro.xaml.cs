/*
 * Micro button whose icon is chosen by the ButtonType dependency property: a change runs
 * OnButtonTypeChanged, which loads the icon at that type's path into Image. Clicks on the inner
 * Button come back out as this control's Click event through Button_Click, and Command, ToolTip
 * and Uid read and write the inner Button directly.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Models.Enums;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonGenericMicro.xaml
    /// </summary>
    public partial class ButtonGenericMicro : UserControl, IButton
    {
        public static readonly DependencyProperty ButtonTypeProperty =
            DependencyProperty.Register(
                nameof(ButtonType),
                typeof(ButtonType),
                typeof(ButtonGenericMicro),
                new PropertyMetadata(ButtonType.Undefined, OnButtonTypeChanged));

        public ButtonType ButtonType { 
            get => (ButtonType)GetValue(ButtonTypeProperty);
            set => SetValue(ButtonTypeProperty, value);
        }
        /// <summary>
        /// Runs only when the value changes, so a control left at the Undefined default loads no
        /// icon here, and a change back to Undefined returns early and keeps the previous image.
        /// Uri or bitmap failures are logged, not thrown.
        /// </summary>
        public static void OnButtonTypeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if ((ButtonType)e.NewValue == ButtonType.Undefined)
                    return;

                Uri path = new Uri(((ButtonType)e.NewValue).GetButtonIconPath());
                ((ButtonGenericMicro)sender).Image.Source = new System.Windows.Media.Imaging.BitmapImage(path);
            }
            catch (Exception e2)
            {
                ExceptionLog.Log(e2, null);
            }
        }

        /// <summary>
        /// Stored only; nothing in this class puts it on screen.
        /// </summary>
        public string Text { get; set; }

        public System.Windows.Input.ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        public string ToolTip
        {
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }

        public event RoutedEventHandler Click;

        /// <summary>
        /// Reads and writes the inner Button's Uid rather than this control's own.
        /// </summary>
        public string Uid
        {
            get => Button.Uid;
            set => Button.Uid = value;
        }

        public ButtonGenericMicro()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exceptions from handlers are caught and logged, so a failing subscriber does not escape
        /// the inner Button's click.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Click?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
