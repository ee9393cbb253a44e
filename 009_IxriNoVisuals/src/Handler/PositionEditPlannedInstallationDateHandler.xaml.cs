/*
 * A dialog for choosing one planned installation date and applying it to a list of positions. The
 * constructor runs Initialize, which sets up the controls, culture, translations, today's default
 * date and the command bindings, and then stores the positions. Save copies the picked date into
 * ShippingDate and writes it to each position, and how it does so depends on the
 * acceptance-workflow setting. Afterwards every position is marked as changed and the window
 * closes. Callers can read Saved and ShippingDate once the dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using static IxriNo.Visuals.Controller.Auxiliaries;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for PositionEditPlannedInstallationDateHandler.xaml
    /// </summary>
    public partial class PositionEditPlannedInstallationDateHandler : Window
    {
        #region Properties and Declarations

        DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;

        public bool Saved
        {
            get
            {
                return _saved;
            }
        }
        /// <summary>
        /// Stays false unless the save handler runs, so closing by cancel, Escape or the window
        /// frame leaves Saved false.
        /// </summary>
        private bool _saved = false;

        public Warehouse SourceWarehouse { get; set; }
        public Warehouse TargetWarehouse { get; set; }
        /// <summary>
        /// The positions that Save updates. When null, Save only sets ShippingDate and closes.
        /// </summary>
        List<Position> _positions;
        #region Commands    
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandNewTransportType = new RoutedCommand();
        #endregion
        #endregion

        #region Construction and Loading
        public PositionEditPlannedInstallationDateHandler(DataCollection dataCollection, List<Position> positions)

        {

            // Initialize runs before _positions is assigned; nothing in Initialize reads it.
            Initialize(dataCollection);
            _positions = positions;
        }

        /// <summary>
        /// Each button gets a routed command whose window binding calls its click handler. Ctrl+S
        /// and Ctrl+Return route to save, and Escape routes to cancel.
        /// </summary>
        public void HandleCommandBindings()
        {
            #region Save, Update, New, Cancel

            CommandBinding cmdBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(cmdBindingSave);
            ButtonSave.Command = CommandSave;
            CommandBinding cmdBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cmdBindingCancel);
            ButtonCancel.Command = CommandCancel;
            AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
            #endregion

        }

        private void CommandNewTransportType_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void Initialize(DataCollection dataCollection)
        {

            // Must run first, because the later steps use named controls such as the date picker
            // and the buttons.
            InitializeComponent();
            this._dataCollection = dataCollection;

            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            // The default is DateTime.Now, which includes the current time of day, not just the
            // date.
            DatePickerPlannedInstallationDate.SelectedDate = DateTime.Now;
            TranslateControls();

            HandleCommandBindings();


        }

        /// <summary>
        /// Remains null unless save runs; it can also be null after save if the picker was cleared.
        /// </summary>
        public DateTime? ShippingDate { get; set; }

        #endregion

        #region Controlling

        private void TranslateControls()
        {
           
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateLabel(LabelSuggestedInstallationDate, "FormSuggestedPlannedInstallationDate");
        }


        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saved is set before any position is touched, so it reads true even if a later
                // step throws and is only logged.
                _saved = true;
                this.ShippingDate = DatePickerPlannedInstallationDate.SelectedDate;
                if (_positions != null)
                {
                    foreach (Position position in _positions)
                    {
                        // Check if InstallationdateAcceptionWorkflow is activated
                        if (_dataCollection.IxriNoSettings.InstallationdatesAcceptionWorkflow)
                        {                           
                            // if PlannedInstallationDate has a Value then set Suggestion and Flag
                            if (position.PlannedInstallationDate is not null)
                            {
                                position.SuggestedPlannedInstallationDate = this.ShippingDate;
                                position.PlannedInstallationDateSuggestedByHashcode = _dataCollection.CurrentUser.Hashcode;
                                position.SuggestedInstallationDateNew = true;
                            }
                            else
                            { position.PlannedInstallationDate = this.ShippingDate; }
                        }
                        else
                        {   // Default Case
                            position.PlannedInstallationDate = this.ShippingDate;
                        }
                        // Set for every position whatever branch ran, so each one is picked up for
                        // update.
                        position.HasChanged = true; //Changes to Update

                    }
                }

                // Reached only after all positions are updated; if an exception is thrown, Close
                // is skipped and the window stays open.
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
                // Stops any splash screen shown while the window loaded, then brings this window
                // to the front.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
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
                // On close, focus goes back to the owning window if there is one.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        
    }
}
