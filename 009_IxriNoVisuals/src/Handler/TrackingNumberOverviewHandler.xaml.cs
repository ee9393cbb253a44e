/*
 * Lets the user edit a list of TrackingIdentifier entries in an embedded TrackingNumberUserControl
 * and hands the result back through TrackingIdentifiers and Saved. The constructor sets up
 * translations, routed save and cancel commands with keyboard shortcuts, and the embedded control,
 * then copies the caller's identifiers into a fresh list. Saving takes the control's
 * TrackingIdentifiers, sets Saved and closes, while cancelling only closes. Closing without saving
 * can prompt with yes/no/cancel, depending on the current user's setting. Each event handler
 * catches and logs exceptions instead of letting them propagate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für TrackingNumberOverviewHandler.xaml
    /// </summary>
    public partial class TrackingNumberOverviewHandler : Window
    {
        DataCollection _dataCollection;
        public bool Saved { get; private set; }
        /// <summary>
        /// Starts as the caller's identifiers added to a new list. On save it is replaced by
        /// whatever TrackingNumberUserControl.TrackingIdentifiers returns.
        /// </summary>
        public List<TrackingIdentifier> TrackingIdentifiers { get; private set; }

        /// <summary>
        /// Each routed command is bound to its click handler on the window and assigned to its
        /// button, so the button and the key gestures run the same handler. Ctrl+S and Ctrl+Return
        /// both save, and Escape cancels.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Save Dialog
            var command = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(command);
            ButtonSave.Command = CommandSave;

            // Cancel Dialog
            command = new CommandBinding(CommandCancel, ButtonCancel_Click);

            CommandBindings.Add(command);
            ButtonCancel.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// As field initializers, both commands exist before the constructor body runs, which
        /// HandleCommandBindings relies on.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();

        public TrackingNumberOverviewHandler(DataCollection dataCollection, List<TrackingIdentifier> trackingIdentifiers)
        {
            // Initialize must run first because it creates the empty TrackingIdentifiers list that
            // AddRange fills. AddRange copies the entries, so this window's list is separate from
            // the caller's list object.
            Initialize(dataCollection);
            this.TrackingIdentifiers.AddRange(trackingIdentifiers);
        }

        private void Initialize(DataCollection dataCollection)
        {
            // InitializeComponent creates the XAML controls that TranslateControls,
            // HandleCommandBindings and the user control setup use, so it has to come first.
            InitializeComponent();
            _dataCollection = dataCollection;

            TrackingIdentifiers = new List<TrackingIdentifier>();
            TranslateControls();
            HandleCommandBindings();

            // The embedded control gets the data collection and this window, before the caller's
            // identifiers have been added to TrackingIdentifiers.
            TrackingNumberUserControl.Initialize(dataCollection, this);
        }

        private void TranslateControls()
        {
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleTrackingNumberOverviewHandler");
            ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TrackingIdentifiers = TrackingNumberUserControl.TrackingIdentifiers;
                // Saved is set before Close so that Window_Closing sees it and skips the save
                // prompt.
                Saved = true;
                Close();
            }
            catch (Exception Ex)
            {
                Ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception Ex)
            {
                Ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops the splash screen and brings this window to the front once it has loaded.
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception Ex)
            {
                Ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Returns activation to the owner window, if there is one, after this window
                // closes.
                if (Owner != null) Owner.Activate();
            }
            catch (Exception Ex)
            {
                Ex.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The prompt appears only when the save button is enabled, the current user has
                // the prompt turned on and nothing has been saved yet.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult res = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                                                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                                                    _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes takes the control's identifiers and sets Saved, and also sets Cancel, so
                    // the window stays open. No falls through and lets it close without taking the
                    // control's list. Cancel keeps it open unchanged.
                    if (res == MessageBoxResult.Yes)
                    {
                        TrackingIdentifiers = TrackingNumberUserControl.TrackingIdentifiers;
                        Saved = true;
                        e.Cancel = true;
                    }
                    if (res == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception Ex)
            {
                Ex.Log();
            }
        }
    }
}
