/*
 * Shows a window that hosts ProcessStatusUserControl for one process, titled with the translated
 * window name and the process identifier. The constructor passes the owner and the data collection
 * to the control and then fills it with the target process. Escape and the cancel handler close
 * the window, and closing reactivates the owner.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Resources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ProcessStatusHandler.xaml
    /// </summary>
    public partial class ProcessStatusHandler : Window
    {
        #region Fields

        private DataCollection _dataCollection;
        private Process _targetProcess;

        private List<ArticleDeliveryStatusHelper> _articleStatusList;

        #endregion Fields

        #region Properties

        public List<Position> CountedPositions { get; private set; }
        public bool Saved { get; private set; }
        public bool EnforceFullDelivery { get; set; }
        public bool FullyDelivered { get; set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// _dataCollection and _targetProcess are assigned before TranslateControls because the
        /// title reads both.
        /// </summary>
        public ProcessStatusHandler(Window owner, DataCollection dataCollection, Process targetProcess)
        {
            InitializeComponent();

            this.Owner = owner;
            this.ProcessStatusUserControl.Initialize(owner, dataCollection);
            this.ProcessStatusUserControl.AugmentForm(targetProcess);
            _dataCollection = dataCollection;
            _targetProcess = targetProcess;

            TranslateControls();
            HandleCommandBindings();
        }
        #endregion Constructor

        #region Keyboard commands

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Binds Escape to CommandCancel, which runs CancelButton_Click and closes the window.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding buttonCancelCommand = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(buttonCancelCommand);

            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        #endregion Keyboard commands

        #region Translation

        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);

            // Produces a title such as the translated name, a colon and the process identifier.
            this.Title = string.Format("{0}: {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessStatusHandler"), _targetProcess.Identifier);
        }
        #endregion Translation

        #region Event Handler

        /// <summary>
        /// An exception thrown while closing is logged instead of propagated.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stops the splash screen and brings this window forward once it is loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Gives focus back to the owner window, if one was set.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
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
        #endregion Event Handler
    }
}
