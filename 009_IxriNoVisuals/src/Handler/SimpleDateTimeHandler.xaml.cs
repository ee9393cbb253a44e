/*
 * Shows a small dialog for editing one DateTime, reached only through caller-supplied getter and
 * setter delegates. The constructor reads the current value into the picker. Save writes the
 * picked value back only when one is chosen. Saved tells the caller whether the dialog closed by
 * saving. The event handlers log exceptions instead of letting them escape.
 */
using System;
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.Visuals.Handler;

/// <summary>
/// Interaction logic for SimpleDateTimeHandler.xaml
/// </summary>
public partial class SimpleDateTimeHandler : Window
{
    Action<DateTime> _setter;
    public bool Saved { get; private set; }

    public SimpleDateTimeHandler(string handlerTitle, Func<DateTime> getter, Action<DateTime> setter)
    {
        InitializeComponent();
        // No storable is passed here, and Initialize does not use that parameter.
        Initialize( handlerTitle, null, getter, setter);
    }

    private void Initialize(string handlerTitle, IStorableBase storable, Func<DateTime> getter, Action<DateTime> setter)
    {
        _setter = setter;
        TranslateControls(handlerTitle);
        // With a null getter, null is passed to the picker, so the picker starts empty.
        DateTimePicker.SetDateTime(getter?.Invoke());
        // Enter triggers Save and Esc triggers Cancel.
        ButtonSave.IsDefault = true;
        ButtonCancel.IsCancel = true;
    }

    public void TranslateControls(string handlerTitle)
    {
        var control = ControlTranslator.Instance(DataCollection.CurrentInstance);
        Title = handlerTitle;
        control.TranslateButton(ButtonSave, nameof(ButtonSave));
        control.TranslateButton(ButtonCancel, nameof(ButtonCancel));
    }

    public bool Save()
    {
        // An empty picker returns false without calling the setter, so the window stays open.
        if (DateTimePicker.GetDateTime().HasValue)
        {
            _setter?.Invoke(DateTimePicker.GetDateTime().Value);
            return true;
        }
        else
        {
            return false;
        }
    }


    private void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Saved stays false after Cancel or any other close, so callers check it once the
            // dialog has closed.
            Saved = Save();
            if (Saved)
            {
                Close();
            }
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
            SplashScreenFactory.StopSplashScreen();
            Activate();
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
            // Hands focus back to the owning window; this does nothing when no owner is set.
            Owner?.Activate();
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }
}
