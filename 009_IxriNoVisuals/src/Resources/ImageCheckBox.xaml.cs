/*
 * A clickable image toggle that holds checked and unchecked images and tooltips for its XAML
 * content to bind to. That content binds to this control itself, so the image and tooltip setters
 * raise PropertyChanged to refresh it. IsChecked is a dependency property whose change callback
 * raises OnCheckedChanged. Command and Uid pass through to the inner button.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.Visuals.Buttons;
using IxriNo.DataWarehouse.Controller;
using System.Windows.Input;
using System.Windows.Media;
using System;
using System.ComponentModel;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ImageCheckBox.xaml
    /// </summary>
    public partial class ImageCheckBox : UserControl, IButton, INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged so the XAML binding refreshes. The name string must match the
        /// property exactly.
        /// </summary>
        public ImageSource CheckedImageSource
        {
            get => _checkedImageSource;
            set 
            {
                _checkedImageSource = value;
                OnPropertyChanged("CheckedImageSource");
            }
        }
        public ImageSource UncheckedImageSource
        {
            get => _uncheckedImageSource;
            set
            {
                _uncheckedImageSource = value;
                OnPropertyChanged("UncheckedImageSource");
            }
        }
        public string CheckedToolTip
        {
            get
            {
                // A null or empty checked tooltip falls back to this class's string ToolTip, which
                // hides the inherited ToolTip. For example, with ToolTip "Filter" and no checked
                // text, this returns "Filter".
                if (string.IsNullOrEmpty(_checkedToolTip)) return ToolTip;
                return _checkedToolTip;
            }
            set
            {
                _checkedToolTip = value;
                OnPropertyChanged("CheckedToolTip");
            }
        }
        public string UncheckedToolTip
        {
            get
            {
                // Setting ToolTip raises no PropertyChanged, so bindings to this fallback refresh
                // only when UncheckedToolTip itself is set.
                if (string.IsNullOrEmpty(_uncheckedToolTip)) return ToolTip;
                return _uncheckedToolTip;
            }
            set
            {
                _uncheckedToolTip = value;
                OnPropertyChanged("UncheckedToolTip");
            }
        }
         

        private ImageSource _checkedImageSource;
        private ImageSource _uncheckedImageSource;
        private string _checkedToolTip;
        private string _uncheckedToolTip;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Defaults to false. The callback runs on every value change, whether it comes from the
        /// setter, a binding or a style.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(ImageCheckBox), new FrameworkPropertyMetadata(false, IsCheckedChanged));

        public bool IsChecked
        {
            get
            {
                return (bool)GetValue(IsCheckedProperty);
            }
            set
            {
                SetValue(IsCheckedProperty, value);
            }
        }

        private static void IsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var obj = (ImageCheckBox) d;
                // Handlers receive the control as sender and null arguments. Any exception they
                // throw is logged instead of reaching the property system.
                obj.OnCheckedChanged?.Invoke(obj, null);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        public event RoutedEventHandler OnCheckedChanged;

        public ImageCheckBox()
        {
            InitializeComponent();
            Cursor = Cursors.Hand;
            // Bindings in the XAML resolve against this control. Bindings a parent sets on this
            // control resolve against the inherited DataContext.
            ((FrameworkElement)Content).DataContext = this;
        }
        
        public string Text { get; set; }

        public ICommand Command
        {
            // Forwards to the inner Button, so the command runs when that button is clicked.
            get { return Button.Command; }
            set { Button.Command = value; }
        }

        /// <summary>
        /// These explicit IButton members map onto the inherited IsEnabled and Opacity, so
        /// interface callers affect the whole control.
        /// </summary>
        bool IButton.IsEnabled
        {
            get { return IsEnabled; }
            set { IsEnabled = value; }
        }

        /// <summary>
        /// Normalen Tooltipeintrag auf Schaltfläche schreiben
        /// </summary>
        public string ToolTip { get; set; }
        /// <summary>
        /// Uid-Attribut des Buttons
        /// </summary>
        public string Uid
        {
            get { return Button.Uid; }
            set { Button.Uid = value; }
        }

        double IButton.Opacity
        {
            get => Opacity;
            set => Opacity = value;
        }
    }
}
