/*
 * A WPF dialog lets the user check serials of an article summary and assigns the checked ones to a
 * position. The constructor stores the data collection, position and summary, builds the grid from
 * a filtered candidate list wrapped in selection helpers, translates the texts and wires the
 * commands. Saving assigns each checked serial through SerialDeliveryController, sets Saved and
 * closes the window. Closing unsaved can ask the user, then perform the same assignment, close
 * without it, or stay open. The list _serials is shared by the grid, the save path and the closing
 * handler.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für SerialChooseHandler.xaml
    /// </summary>
    public partial class SerialChooseHandler : Window
    {
        #region Properties

        /// <summary>
        /// Set to true only after the checked serials have been assigned, either by Save or by
        /// answering Yes on closing; callers can read Saved after the dialog ends to learn whether
        /// the position changed.
        /// </summary>
        bool _saved = false;
        public bool Saved { get { return _saved; } }

        private DataCollection _dataCollection;

        private Position _position;

        private ArticleSummary _summary;

        /// <summary>
        /// The same list is bound to the grid, so ticking a checkbox changes the IsSelected value
        /// that the save and closing handlers read.
        /// </summary>
        private List<SelectionHelper<Serial>> _serials;

        #endregion Properties


        #region Konstruktor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public SerialChooseHandler(DataCollection dataCollection, Position position, ArticleSummary summary)
        {
            // InitializeComponent must run first so the grid and buttons exist, and the fields
            // must be set before InitializeDatagridSerials, which reads all three.
            InitializeComponent();
            _dataCollection = dataCollection;
            _position = position;
            _summary = summary;

            InitializeDatagridSerials();

            TranslateControls(dataCollection);
            HandleCommandBindings();
        }

        #endregion Konstruktor

        #region Commands

        /// <summary>
        /// Per-instance commands; they do nothing until HandleCommandBindings binds them to the
        /// click handlers.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        public void HandleCommandBindings()
        {
            CommandBinding saveButtonBinding = new CommandBinding(CommandSave, SaveButton_Click);
            CommandBindings.Add(saveButtonBinding);
            SaveButton.Command = CommandSave;

            CommandBinding cancelButtonBinding = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(cancelButtonBinding);
            CancelButton.Command = CommandCancel;

            // Ctrl+S and Ctrl+Enter both route to the save handler, and Escape routes to the
            // cancel handler.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        #endregion Commands

        #region Methods 

        private void InitializeDatagridSerials()
        {
            // Clearing first keeps a rebuild from adding the columns twice; the checkbox column
            // bound to IsSelected always comes first, followed by the configured
            // SerialChooseColumns.
            DataGridSerials.Columns.Clear();
            DataGridSerials.Columns.Add(DataGridFactory.CreateCheckBoxColumn(true, string.Empty, nameof(SelectionHelper<Serial>.IsSelected)));
            DataGridControls.RenderDataGridColumns(DataGridSerials, _dataCollection.Configuration.SerialChooseColumns);

            _serials = SelectionHelper<Serial>.CreateSelectableObjectList(GetPositionSerialsForArticle(_position, _summary), null);

            DataGridControls.AssignDataToDataGrid(DataGridSerials, _serials);
        }

        private List<Serial> GetPositionSerialsForArticle(Position position, ArticleSummary summary)
        {
            List<Serial> serials = new List<Serial>();

            if (!string.IsNullOrEmpty(position.Process.RootProcessHashcode))
            {
                int totalRowCount;
                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false,
                    null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                    0, null, null, null, null,
                    new List<string>() { position.Process.RootProcessHashcode },
                    null, null, null, out totalRowCount, null);
            }

            // A serial is offered only if the position does not already hold it and it is either
            // used by another process under the same root for this summary, or is free. Free means
            // not reserved, delivered, billed or archived, and, when
            // UniqueSellingSerialReservation is on, also zero reserved and offered quantity.
            // Example: a serial with OfferedQuantity 2 and no flags set is dropped with the
            // setting on and kept with it off.
            foreach (Serial serial in summary.Serials)
            {
                // The position's own process is excluded by hashcode, and an empty root hashcode
                // makes this sequence empty, leaving only free serials.
                IEnumerable<Serial> serialsInRootProcess = _dataCollection.Processes
                    .Where(p => !string.IsNullOrEmpty(position.Process.RootProcessHashcode) && p.RootProcessHashcode == position.Process.RootProcessHashcode && p.Hashcode != position.ProcessHashcode)
                    .SelectMany(p => p.Positions.Where(pos => pos.ArticleSummary == summary)).SelectMany(pos => pos.Serials);

                if (!position.Serials.Contains(serial) && (serialsInRootProcess.Contains(serial) || (!serial.IsReserved && !serial.IsDelivered && !serial.IsBilled && !serial.IsArchived &&
                    (!_dataCollection.IxriNoSettings.UniqueSellingSerialReservation || (serial.ReservedQuantity == 0 && serial.OfferedQuantity == 0)))))
                {
                    serials.Add(serial);
                }
            }

            return serials;
        }

        /// <summary>
        /// Das Fenster mit Daten und Texten aus der Datenbank erweitert
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);

            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateWindow(this, "SelectSerialsWindow");
            translator.TranslateButton(SaveButton, "ButtonSave");
            translator.TranslateButton(CancelButton, "ButtonCancel");
        }

        #endregion Methods

        #region EventHandler

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // If one assignment throws, the catch logs it and the window stays open with
                // _saved still false, while serials assigned before the failure keep their
                // assignment.
                foreach (SelectionHelper<Serial> serial in _serials)
                {
                    if (serial.IsSelected)
                    {
                        SerialDeliveryController.AssignSerialToPosition(_dataCollection, _position, serial.Content);
                    }
                }
                _saved = true;
                // Because _saved is already true, the closing handler asks no question.
                Close();

            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close still runs Window_Closing, so unsaved checked serials can trigger the save
                // question.
                Close();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void DataGridSerials_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Toggles the checked state of the selected row; with no row selected, the cast yields
            // null, and the resulting exception is caught and logged.
            try
            {
                ((SelectionHelper<Serial>)DataGridSerials.SelectedItem).IsSelected = !((SelectionHelper<Serial>)DataGridSerials.SelectedItem).IsSelected;
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
        #endregion EventHandler

        #region General WPF Forms Functionality

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Once the window has loaded, the splash screen is stopped and this window is
                // brought to the front.
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Hands focus back to the owning window, if one was set.
                if (Owner != null) Owner.Activate();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The question appears only while the save button is enabled, the current user has
                // ShowSaveQuestionOnClosing switched on, and nothing has been saved yet.
                if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);

                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;

                        if (_serials.Any(s => s.IsSelected))
                        {
                            // Cancel is held true during the assignments, so if one throws, the
                            // catch leaves the window open; it is cleared only after every checked
                            // serial has been assigned.
                            e.Cancel = true;
                            foreach (SelectionHelper<Serial> serial in _serials)
                            {
                                if (serial.IsSelected)
                                {
                                    SerialDeliveryController.AssignSerialToPosition(_dataCollection, _position, serial.Content);
                                }
                            }
                            _saved = true;
                            e.Cancel = false;
                        }
                        else
                        {
                            // Answering Yes with nothing checked shows a validation popup and
                            // keeps the window open instead of closing without assigning anything.
                            errorMessage = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageSelectedSerialEmpty");
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);

                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                        e.Cancel = true;
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        #endregion General WPF Forms Functionality
    }
}
