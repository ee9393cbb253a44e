/*
 * Shows a prompt with a message, a title and Yes, YesYes and No buttons, and reports the choice
 * through the Yes and YesYes flags. Every constructor first runs Initialize, which loads the XAML,
 * translates the button captions and wires the commands and key gestures. The constructor then
 * fills in the message, the title, an optional YesYes caption and the button to focus. The Yes and
 * YesYes commands set their flag and close the window, while No closes without setting one, so a
 * caller that finds both flags false takes it as No or as a close by other means. On load the
 * window activates itself and focuses a button; on close it reactivates its owner.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
  /// <summary>
  /// Interaktionslogik für PopupYesYesNoHandler.xaml
  /// </summary>
  public partial class PopupYesYesNoHandler : Window
  {
    /// <summary>
    /// Stored by Initialize for Translate, which reads TranslationCollection from it, so it must be
    /// set before Translate runs.
    /// </summary>
    Configuration _configuration;
    public bool Yes { get; private set; }
    public bool YesYes { get; private set; }
    /// <summary>
    /// Read in Window_Loaded: Yes focuses ButtonYes, No focuses ButtonNo, and any other value,
    /// including the default None, falls back to ButtonYes.
    /// </summary>
    public MessageBoxResult FocusedButton { get; set; }


    public RoutedCommand CommandNo = new RoutedCommand();
    public RoutedCommand CommandYes = new RoutedCommand();
    public RoutedCommand CommandYesYes = new RoutedCommand();
    /// <summary>
    /// Binds each command to its click handler on this window and assigns it to its button, so a
    /// button press and a key gesture run the same handler: Ctrl+S, Ctrl+Return and Ctrl+1 choose
    /// Yes, Ctrl+2 chooses YesYes, and Escape and Ctrl+3 choose No.
    /// </summary>
    public void HandleCommandBindings()
    {

      CommandBinding cb1 = new CommandBinding(CommandYes, ButtonYes_Click);
      this.CommandBindings.Add(cb1);
      this.ButtonYes.Command = CommandYes;


      CommandBinding cb2 = new CommandBinding(CommandYesYes, ButtonYesYes_Click);
      this.CommandBindings.Add(cb2);
      this.ButtonYesYes.Command = CommandYesYes;

      CommandBinding cb3 = new CommandBinding(CommandNo, ButtonNo_Click);
      this.CommandBindings.Add(cb3);
      this.ButtonNo.Command = CommandNo;


      Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandYes);
      Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandYes);
      Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandNo);
      Auxiliaries.AddKeyGesture(this, Key.D1, ModifierKeys.Control, CommandYes);
      Auxiliaries.AddKeyGesture(this, Key.D2, ModifierKeys.Control, CommandYesYes);
      Auxiliaries.AddKeyGesture(this, Key.D3, ModifierKeys.Control, CommandNo);
    }



    public PopupYesYesNoHandler(Configuration configuration)
    {
      Initialize(configuration);
      TextBlockErrorMessage.Text = string.Empty;
      this.Title = string.Empty;
    }

    public PopupYesYesNoHandler(Configuration configuration, string message)
    {
      Initialize(configuration);
      TextBlockErrorMessage.Text = message;
      this.Title = string.Empty;
    }
    public PopupYesYesNoHandler(Configuration configuration, string message, string title)
    {
      Initialize(configuration);
      TextBlockErrorMessage.Text = message;
      this.Title = title;
    }
    public PopupYesYesNoHandler(Configuration configuration, string message, string title, string yesYesButton)
    {
      Initialize(configuration);
      TextBlockErrorMessage.Text = message;
      this.Title = title;
      // Runs after Initialize, so this caption replaces the text Translate gave ButtonYesYes.
      ButtonYesYes.Text = yesYesButton;
    }

    public PopupYesYesNoHandler(Configuration configuration, string message, string title, string yesYesButton, MessageBoxResult focusedButton)
    {
      Initialize(configuration);
      TextBlockErrorMessage.Text = message;
      this.Title = title;
      ButtonYesYes.Text = yesYesButton;
      FocusedButton = focusedButton;
    }

    private void Initialize(Configuration configuration)
    {
      // Comes first because Translate and HandleCommandBindings use the buttons it creates.
      this.InitializeComponent();
      _configuration = configuration;
      Translate();

      HandleCommandBindings();
    }

    private void Translate()
    {
      ButtonYes.Text = _configuration.TranslationCollection.GetTranslation("ButtonYes");
      // ButtonYesYes gets the same ButtonYes translation as ButtonYes; only the constructor taking
      // yesYesButton gives it other text.
      ButtonYesYes.Text = _configuration.TranslationCollection.GetTranslation("ButtonYes");
      ButtonNo.Text = _configuration.TranslationCollection.GetTranslation("ButtonNo");
    }

    private void ButtonYes_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        this.Yes = true;
        this.Close();
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void ButtonYesYes_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        this.YesYes = true;
        this.Close();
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
        // Closes without setting a flag, so Yes and YesYes both stay false.
        this.Close();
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

        SplashScreenFactory.StopSplashScreen();
        this.Activate();

        // With FocusedButton left at None the default branch applies and ButtonYes gets focus; no
        // case focuses ButtonYesYes.
        switch (this.FocusedButton)
        {
          case MessageBoxResult.Yes:
            this.ButtonYes.SetFocus();
            break;

          case MessageBoxResult.No:
            this.ButtonNo.SetFocus();
            break;
          default:
            this.ButtonYes.SetFocus();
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
        // Owner is null when the window was shown without one; otherwise focus returns to the
        // owning window.
        if (this.Owner != null)
        {
          this.Owner.Activate();
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

  }
}
