/*
 * Shows a popup with translated Yes and No buttons and records in Yes whether the user agreed.
 * Initialize builds the controls, translates the captions and binds the commands before any
 * constructor sets the message and title. Yes becomes true only in ButtonYes_Click, which the Yes
 * button, Ctrl+S or Ctrl+Return can reach. No, Escape or closing the window leave it false. When
 * the window loads, FocusedButton picks which button gets focus.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using static IxriNo.Visuals.Controller.Auxiliaries;

namespace IxriNo.Visuals.Handler;

public partial class PopupYesNoHandler
{
    // Do NOT change the name of "Yes" of this property !!!
    public bool Yes { get; private set; }

    private Configuration _configuration;

    /// <summary>
    /// Gets or sets focused button.
    /// Default is Yes.
    /// </summary>
    public MessageBoxResult FocusedButton { get; set; }

    #region KeyGestures

    /// <summary>
    /// Escape is bound to CommandNo here, so pressing it answers No.
    /// </summary>
    public void HandleCommandBindings()
    {
        // Save and Update = control + Enter
        CommandBinding saveDataBasicsControlEnter = new(CommandYes, ButtonYes_Click);
        CommandBindings.Add(saveDataBasicsControlEnter);
        ButtonYes.Command = CommandYes;

        //Save and Update Escape
        CommandBinding saveDataBasicsEscape = new(CommandNo, ButtonNo_Click);
        CommandBindings.Add(saveDataBasicsEscape);
        ButtonNo.Command = CommandNo;

        // Add Keyboard Shortcuts
        AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandYes);
        AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandYes);
        AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandNo);
    }

    public RoutedCommand CommandNo = new();
    public RoutedCommand CommandYes = new();

    #endregion

    /// <summary>
    /// The constructors without a focusedButton leave FocusedButton at MessageBoxResult.None, which
    /// Window_Loaded treats like Yes.
    /// </summary>
    public PopupYesNoHandler(Configuration configuration)
    {
        Initialize(configuration);
        TextBlockErrorMessage.Text = string.Empty;
        Title = string.Empty;
    }

    public PopupYesNoHandler(Configuration configuration, string message)
    {
        Initialize(configuration);
        TextBlockErrorMessage.Text = message;
        Title = string.Empty;
    }

    public PopupYesNoHandler(Configuration configuration, string message, string title)
    {
        Initialize(configuration);
        TextBlockErrorMessage.Text = message;
        Title = title;
    }

    public PopupYesNoHandler(Configuration configuration, string message, string title,
        MessageBoxResult focusedButton)
    {
        Initialize(configuration);
        TextBlockErrorMessage.Text = message;
        Title = title;
        FocusedButton = focusedButton;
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

    private void Translate()
    {
        ButtonYes.Text = _configuration.TranslationCollection.GetTranslation("ButtonYes");
        ButtonNo.Text = _configuration.TranslationCollection.GetTranslation("ButtonNo");
    }

    private void ButtonYes_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            Yes = true;
            Close();
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void ButtonNo_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // No sets no flag; Yes just stays false. To the caller, a No click therefore looks the
            // same as closing the window.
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
            SplashScreenFactory.StopSplashScreen(true);
            Activate();
            // Only MessageBoxResult.No focuses ButtonNo. None, the default, and every other value
            // focus Yes.
            switch (FocusedButton)
            {
                case MessageBoxResult.Yes:
                    ButtonYes.SetFocus();
                    break;
                case MessageBoxResult.No:
                    ButtonNo.SetFocus();
                    break;
                default:
                    ButtonYes.SetFocus();
                    break;
            }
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
