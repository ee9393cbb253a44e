/*
 * Shows a popup with translated OK and Cancel buttons and records in OK whether the user
 * confirmed. Each constructor first runs Initialize, which builds the XAML controls, reads the
 * button captions from the configuration's translation collection and wires the commands and key
 * gestures. Only after that does the constructor fill in the message and title. OK starts false
 * and becomes true only in ButtonOk_Click, which the OK button, Ctrl+S, Ctrl+Return or the SetTime
 * timer can reach. Cancel, Escape or closing the window leave OK false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using static IxriNo.Visuals.Controller.Auxiliaries;

namespace IxriNo.Visuals.Handler;

public partial class PopupOkCancelHandler
{
    // Do NOT change the name of "OK" of this property !!!
    public bool OK { get; private set; }

    private Configuration _configuration;

    public bool UseTextBox
    {
        get => _useTextBox;
        // The setter switches which scroll viewer is visible. Both controls get the same message
        // text, so switching changes only which one displays it.
        set
        {
            _useTextBox = value;
            if (_useTextBox)
            {
                ScrollViewerTextBox.Visibility = Visibility.Visible;
                ScrollViewerTextBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                ScrollViewerTextBox.Visibility = Visibility.Collapsed;
                ScrollViewerTextBlock.Visibility = Visibility.Visible;
            }
        }
    }

    private bool _useTextBox;

    #region KeyGestures

    /// <summary>
    /// Each command is bound on the window to its click handler. The handler therefore runs whether
    /// the button or a key gesture raises the command.
    /// </summary>
    public void HandleCommandBindings()
    {
        // Save and Update = control + Enter
        var saveDataBasicsControlEnter = new CommandBinding(CommandOk, ButtonOk_Click);
        CommandBindings.Add(saveDataBasicsControlEnter);
        ButtonOk.Command = CommandOk;

        //Save and Update Escape
        var saveDataBasicsEscape = new CommandBinding(CommandCancel, ButtonCancel_Click);
        CommandBindings.Add(saveDataBasicsEscape);
        ButtonCancel.Command = CommandCancel;

        // Add Keyboard Shortcuts

        AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandOk);
        AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandOk);
        AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
    }

    public RoutedCommand CommandCancel = new();
    public RoutedCommand CommandOk = new();

    #endregion

    public PopupOkCancelHandler(Configuration configuration)
    {
        Initialize(configuration);
        // The texts are set after Initialize because the named controls exist only after
        // InitializeComponent.
        TextBlockErrorMessage.Text = string.Empty;
        TextBoxErrorMessage.Text = string.Empty;
        Title = string.Empty;
    }

    public PopupOkCancelHandler(Configuration configuration, string message)
    {
        Initialize(configuration);
        TextBlockErrorMessage.Text = message;
        TextBoxErrorMessage.Text = message;
        Title = string.Empty;
    }

    public PopupOkCancelHandler(Configuration configuration, string message, string title, bool useTextBox = false,
        int width = 0, int height = 0)
    {
        Initialize(configuration);
        // A positive size sets the minimum, current and maximum to the same value, so width 400
        // locks the window at 400 wide. Zero or a negative value keeps the XAML size. Height works
        // the same way.
        if (width > 0)
        {
            MinWidth = width;
            Width = width;
            MaxWidth = width;
        }

        if (height > 0)
        {
            MinHeight = height;
            Height = height;
            MaxHeight = height;
        }

        // This constructor assigns UseTextBox, which runs its setter and picks the visible viewer.
        // The shorter constructors leave visibility as the XAML defines it.
        UseTextBox = useTextBox;
        TextBlockErrorMessage.Text = message;
        TextBoxErrorMessage.Text = message;
        Title = title;
    }

    private void Initialize(Configuration configuration)
    {
        // InitializeComponent must run first because Translate and HandleCommandBindings use the
        // named controls. _configuration must be set before Translate reads it.
        InitializeComponent();
        _configuration = configuration;
        Translate();
        HandleCommandBindings();
    }

    /// <summary>
    /// Confirms automatically after time milliseconds. The timer stops itself on its first tick and
    /// calls ButtonOk_Click, so SetTime(3000) closes the popup with OK true after three seconds.
    /// Zero or a negative value starts no timer.
    /// </summary>
    public void SetTime(int time)
    {
        if (time > 0)
        {
            DispatcherTimer timer = new();
            timer.Interval = TimeSpan.FromMilliseconds(time);
            timer.Tick += delegate(object a, EventArgs b)
            {
                timer.Stop();
                ButtonOk_Click(null, null);
            };
            timer.Start();
        }
    }

    private void Translate()
    {
        ButtonOk.Text = _configuration.TranslationCollection.GetTranslation("ButtonOK");
        ButtonCancel.Text = _configuration.TranslationCollection.GetTranslation("ButtonCancel");
    }

    private void ButtonOk_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            OK = true;
            Close();
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void ButtonCancel_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            Close();
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }


    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // The splash screen is stopped and this window activated before focus is set, so
            // keyboard input reaches the popup with OK focused.
            SplashScreenFactory.StopSplashScreen(true);
            Activate();
            ButtonOk.SetFocus();
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void Window_Closed(object sender, EventArgs e)
    {
        try
        {
            // Activation goes back to the owner when one is set. Without an owner, nothing is
            // activated.
            Owner?.Activate();
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }
}
