/*
 * Shows a small dialog that edits one string through caller-supplied getter and setter delegates.
 * The text can be checked by an optional validator. When a storable is given, a save also marks it
 * changed, adds it to the current collection if it is not yet stored, and passes it to
 * StoringProcessor. Saved records a successful save, and the closing handler uses it to decide
 * whether to ask about unsaved changes.
 */
using IxriNo.DataWarehouse;
using System;
using IxriNo.DataWarehouse.Models;
using System.Windows;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler;

/// <summary>
/// Interaction logic for SimpleTextHandler.xaml
/// </summary>
public partial class SimpleTextHandler : Window
{
    /// <summary>
    /// Null when the constructor without a storable is used; Save then only calls the setter, and
    /// the closing question is skipped.
    /// </summary>
    private IStorableBase _storable;
    private Action<string> _setter;
    /// <summary>
    /// When null, any text is accepted.
    /// </summary>
    private Func<string, bool> _validate;

    public bool Saved { get; private set; }

    public SimpleTextHandler(string handlerTitle, string labelText, Func<string> getter, Action<string> setter, Func<string, bool> validate = null)
    {
        InitializeComponent();

        Initialize(handlerTitle, labelText, null, getter, setter, validate);
    }

    public SimpleTextHandler(string handlerTitle, string labelText, IStorableBase storable, Func<string> getter, Action<string> setter, Func<string, bool> validate = null)
    {
        InitializeComponent();

        Initialize(handlerTitle, labelText, storable, getter, setter, validate);
    }

    private void Initialize(string handlerTitle, string labelText, IStorableBase storable, Func<string> getter, Action<string> setter, Func<string, bool> validate)
    {
        _storable = storable;
        _setter = setter;
        _validate = validate;
        
        TranslateControls(handlerTitle, labelText);

        // The getter is read only once; the text is selected so that typing replaces it.
        TextBoxName.Text = getter?.Invoke();
        TextBoxName.Select(0, TextBoxName.Text.Length);

        // Enter triggers Save and Escape triggers Cancel.
        ButtonSave.IsDefault = true;
        ButtonCancel.IsCancel = true;
    }
    
    /// <summary>
    ///     Translates all controls
    /// </summary>
    public void TranslateControls(string handlerTitle, string labelText)
    {
        // Title and label are used exactly as passed; only the two buttons are translated here.
        ControlTranslator translator = ControlTranslator.Instance(DataCollection.CurrentInstance);
        
        Title = handlerTitle;
        LabelName.Content = labelText;
        
        translator.TranslateButton(ButtonSave, "ButtonSave");
        translator.TranslateButton(ButtonCancel, "ButtonCancel");
    }

    /// <summary>
    /// Call after construction; by default the box shows exactly three lines.
    /// </summary>
    public void ActivateMultilineMode(int minLines = 3, int maxLines = 3, TextWrapping textWrapping = TextWrapping.WrapWithOverflow)
    {
        TextBoxName.TextWrapping = textWrapping;
        TextBoxName.MinLines = minLines;
        TextBoxName.MaxLines = maxLines;
    }

    public bool Save()
    {
        // The setter runs only after validation passes. With validate = s => s.Length > 0 and an
        // empty box, the text is selected, the box gets focus, false is returned and the setter is
        // never called.
        if (_validate == null || _validate(TextBoxName.Text))
        {
            _setter?.Invoke(TextBoxName.Text);

            if (_storable != null)
            {
                _storable.HasChanged = true;

                // Only storables not yet stored are added to the collection before being handed to
                // StoringProcessor.
                if (!_storable.IsStored)
                {
                    DataCollection.CurrentInstance.AddUnique(_storable);
                }

                StoringProcessor.HandleStorable(_storable);
            }

            return true;
        }
        else
        {
            TextBoxName.SelectAll();
            TextBoxName.Focus();

            return false;
        }
    }

    private void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // A failed validation leaves Saved false and keeps the window open.
            Saved = Save();
            if (Saved)
            {
                Close();
            }
        }
        catch (Exception exception)
        {
            exception.Log();

        }
    }

    private void ButtonCancel_Click(object sender, RoutedEventArgs e)
    {
        try
        {

            this.Close();
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            SplashScreenFactory.StopSplashScreen();
            this.Activate();
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    private void Window_Closed(object sender, EventArgs e)
    {
        try
        {
            if (Owner != null)
            {
                Owner.Activate();
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        try
        {
            // The question appears only when Save is enabled, a storable is present, the user has
            // the option turned on and nothing has been saved yet; closing through Cancel also
            // reaches this check.
            if (ButtonSave.IsEnabled && _storable != null && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
            {
                MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                if (result == MessageBoxResult.Yes)
                {
                    if (Save())
                    {
                        Saved = true;
                    }
                    else
                    {
                        // A failed validation after Yes keeps the window open so the text can be
                        // corrected.
                        e.Cancel = true;
                    }
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    // Cancel aborts the close; No lets the window close without saving.
                    e.Cancel = true;
                }
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }
}
