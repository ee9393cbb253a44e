/*
 * Shows a popup with translated Yes, No and Cancel buttons and records the choice in three flags.
 * Each click handler sets exactly one flag true before closing. Initialize builds the controls,
 * translates the captions and binds the commands before any constructor fills in the message and
 * title. An optional confirmation text adds a checkbox that keeps Yes disabled until it is
 * checked, and ButtonYes_Click rechecks that state on every call. Closing the window without a
 * button leaves all three flags false. When the window loads, FocusedButton decides which button
 * gets focus.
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

public partial class PopupYesNoCancelHandler
{
    // Do NOT change the names of "Yes", "No" and "Cancel" of these properties !!!
    public bool Yes { get; private set; }
    public bool Cancel { get; private set; }
    public bool No { get; private set; }

    private Configuration _configuration;

    /// <summary>
    /// Gets or sets focused button.
    /// Default is Yes.
    /// </summary>
    public MessageBoxResult FocusedButton { get; set; }

    #region KeyGestures

    /// <summary>
    /// Escape is bound to CommandCancel, so it counts as Cancel rather than No. No has no key
    /// gesture, only its button.
    /// </summary>
    public void HandleCommandBindings()
    {
        // Save and Update = control + Enter
        CommandBinding saveDataBasicsControlEnter = new(CommandYes, ButtonYes_Click);
        CommandBindings.Add(saveDataBasicsControlEnter);
        ButtonYes.Command = CommandYes;

        // No
        CommandBinding saveDataBasicsEscape = new(CommandNo, ButtonNo_Click);
        CommandBindings.Add(saveDataBasicsEscape);
        ButtonNo.Command = CommandNo;

        // Close Cancel Button
        CommandBinding saveDataBasicsCancel = new(CommandCancel, ButtonCancel_Click);
        CommandBindings.Add(saveDataBasicsCancel);
        ButtonCancel.Command = CommandCancel;

        // Add Keyboard Shortcuts
        AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandYes);
        AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandYes);
        AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
    }

    public RoutedCommand CommandNo = new();
    public RoutedCommand CommandYes = new();
    public RoutedCommand CommandCancel = new();

    #endregion

    public PopupYesNoCancelHandler(Configuration configuration)
    {
        Initialize(configuration);
        // The texts are set after Initialize because the named controls exist only after
        // InitializeComponent.
        TextBlockErrorMessage.Text = string.Empty;
        Title = string.Empty;
    }

    public PopupYesNoCancelHandler(Configuration configuration, string message)
    {
        Initialize(configuration);
        TextBlockErrorMessage.Text = message;
        Title = string.Empty;
    }

    public PopupYesNoCancelHandler(Configuration configuration, string message, string title,
        MessageBoxResult focusedButton, int windowWidth = 0, string confirmationText = null)
    {
        Initialize(configuration);
        TextBlockErrorMessage.Text = message;
        Title = title;
        FocusedButton = focusedButton;
        // windowWidth only raises MinWidth, so the window can still grow wider. A value of 0 or
        // less keeps the XAML minimum.
        if (windowWidth > 0)
        {
            MinWidth = windowWidth;
        }

        // A non-empty confirmationText shows the checkbox with that text and starts with Yes
        // disabled. Null or empty leaves the checkbox as the XAML defines it and Yes enabled.
        if (!string.IsNullOrEmpty(confirmationText))
        {
            CheckBoxConfirm.Visibility = Visibility.Visible;
            CheckBoxConfirm.Content = confirmationText;
            ButtonYes.IsEnabled = false;
        }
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
        ButtonCancel.Text = _configuration.TranslationCollection.GetTranslation("ButtonCancel");
    }

    private void ButtonYes_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Ctrl+S and Ctrl+Return raise CommandYes, and its binding calls this handler without
            // going through the button. This check stops those gestures from confirming while the
            // checkbox keeps Yes disabled.
            if (!ButtonYes.IsEnabled)
            {
                return;
            }

            // Each handler writes all three flags, so exactly one is true, whichever handler ran
            // last.
            Yes = true;
            No = false;
            Cancel = false;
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
            Yes = false;
            No = true;
            Cancel = false;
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
            Yes = false;
            No = false;
            Cancel = true;
            Close();
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void CheckBoxConfirm_Changed(object sender, RoutedEventArgs e)
    {
        try
        {
            // Yes follows the checkbox. An unchecked or null IsChecked counts as false through
            // GetValueOrDefault and disables Yes.
            if (CheckBoxConfirm.IsChecked.GetValueOrDefault())
            {
                ButtonYes.IsEnabled = true;
            }
            else
            {
                ButtonYes.IsEnabled = false;
            }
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

            // FocusedButton defaults to MessageBoxResult.None, which falls to the default case and
            // focuses Yes. Cancel and any other value also focus Yes; only No moves focus to
            // ButtonNo.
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
