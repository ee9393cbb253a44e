/*
 * Seven small icon buttons, each wrapping a XAML-defined inner Button behind the same IButton
 * surface. Command and ToolTip forward directly to that Button. Click is a write-only hook that
 * attaches handlers to it. Text is a plain auto-property that nothing here puts on screen. Each
 * constructor calls InitializeComponent first, because the named Button field stays null until
 * that call and every forwarding member depends on it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using IxriNo.Visuals.Buttons;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonViewMicro.xaml
    /// </summary>
    public partial class ButtonViewMicro : IButton
    {
        public ButtonViewMicro()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The value is only stored on this object and nothing here copies it into the XAML
        /// content, so setting it leaves the button's appearance unchanged.
        /// </summary>
        public string Text { get; set; }

        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        public string ToolTip
        {
            // A missing tooltip comes back as null, while a tooltip set in XAML to a non-string
            // object would make this cast throw InvalidCastException.
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }

        public RoutedEventHandler Click
        {
            // Each assignment adds one more handler with += instead of replacing the previous one,
            // so assigning twice runs both handlers on every click, and nothing here removes them.
            set => Button.Click += value;
        }
    }

    /// <summary>
    /// Interaction logic for ButtonDownloadMicro.xaml
    /// </summary>
    public partial class ButtonDownloadMicro : IButton
    {
        public ButtonDownloadMicro()
        {
            InitializeComponent();
        }

        public string Text { get; set; }

        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        public string ToolTip
        {
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }

        public RoutedEventHandler Click
        {
            // As in ButtonViewMicro, repeated assignments pile up handlers on the inner Button's
            // Click.
            set => Button.Click += value;
        }
    }

  /// <summary>
    /// Interaction logic for ButtonDeleteMicro.xaml
    /// </summary>
    public partial class ButtonDeleteMicro : IButton
    {
        public ButtonDeleteMicro()
        {
            InitializeComponent();
        }

        public string Text { get; set; }

        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        public string ToolTip
        {
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }

        public RoutedEventHandler Click
        {
            // Unlike its siblings, this Click has a getter, but it always returns null however
            // many handlers were attached, so it cannot be used to inspect or detach them.
            get => null;
            set => Button.Click += value;
        }
    }


    /// <summary>
    /// Interaction logic for ButtonRefreshMini.xaml
    /// </summary>
    public partial class ButtonRefreshMini : IButton
    {
        public ButtonRefreshMini()
        {
            InitializeComponent();
        } 

        /// <summary>
        /// As in the other micro buttons, Text has no link to what the inner Button displays.
        /// </summary>
        public string Text { get; set; }

        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        public string ToolTip
        {
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }

        public RoutedEventHandler Click
        {
            set => Button.Click += value;
        }
    }


    /// <summary>
    /// Interaction logic for ButtonPhoneMicro.xaml
    /// </summary>
    public partial class ButtonPhoneMicro : IButton
    {
        public ButtonPhoneMicro()
        {
            InitializeComponent();
        }

        public string Text { get; set; }

        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        public string ToolTip
        {
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }

        public RoutedEventHandler Click
        {
            set => Button.Click += value;
        }
    }

    /// <summary>
    /// Interaction logic for ButtonEmailMicro.xaml
    /// </summary>
    public partial class ButtonEmailMicro : IButton
    {
        public ButtonEmailMicro()
        {
            InitializeComponent();
        }

        public string Text { get; set; }

        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        public string ToolTip
        {
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }

        public RoutedEventHandler Click
        {
            // A handler attached here and a Command assigned above both run on a click, because
            // both are set on the same inner Button.
            set => Button.Click += value;
        }
    }

    /// <summary>
    /// Interaction logic for ButtonWebMicro.xaml
    /// </summary>
    public partial class ButtonWebMicro : IButton
    {
        public ButtonWebMicro()
        {
            InitializeComponent();
        }

        public string Text { get; set; }

        public ICommand Command
        {
            get => Button.Command;
            set => Button.Command = value;
        }

        public string ToolTip
        {
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }

        public RoutedEventHandler Click
        {
            set => Button.Click += value;
        }
    }
}
