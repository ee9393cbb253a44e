/*
 * Hosts PdfPrintUserControl in a window for exporting or printing a list of exportable items, and
 * passes the window's properties and DoExport straight through to that control. The constructor
 * builds the XAML, translates the title and close button, binds the close button and Escape to one
 * command, then initializes the control and starts its rendering. Because the control is told to
 * close its handler after export and CloseHandler is subscribed to its event, a finished export
 * closes this window. When the window closes, the control is disposed and the owner window is
 * activated again.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class PdfHandler : Window
    {
        private DataCollection _dataCollection;

        public RoutedCommand CommandClose = new RoutedCommand();
        /// <summary>
        /// These pass-through members read the control created by InitializeComponent, so using
        /// them before the constructor has run that call would fail.
        /// </summary>
        public bool FullyInitialized => PdfPrintUserControl.FullyInitialized;
        public System.Windows.Controls.ComboBox PdfPrintSelector => PdfPrintUserControl.PdfPrintSelector;

        public string PrinterName
        {
            get { return PdfPrintUserControl.PrinterName; }
            set { PdfPrintUserControl.PrinterName = value; }
        }

        public string FilePath
        {
            get { return PdfPrintUserControl.FilePath; }
            set { PdfPrintUserControl.FilePath = value; }
        }
        
        public bool ShowOptions
        {
            get { return PdfPrintUserControl.ShowOptions; }
            set { PdfPrintUserControl.ShowOptions = value; }
        }

        public void DoExport()
        {
            PdfPrintUserControl.DoExport();
        }

        public System.Windows.Controls.CheckBox CheckboxPrintBackground => PdfPrintUserControl.CheckboxPrintBackground;

        public bool Saved => PdfPrintUserControl.Saved;

        public void HandleCommandBindings()
        {
            // The close button and Escape share one command, so both reach ButtonClose_Click.
            var binding = new CommandBinding(CommandClose, ButtonClose_Click);
            CommandBindings.Add(binding);
            ButtonClose.Command = CommandClose;
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandClose);
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        public PdfHandler(
            DataCollection dataCollection,
            Window owner,
            List<IExportable> exportables,
            bool print = false,
            bool enablePrintOverride = true,
            bool showBackground = true,
            IxriNo.DataWarehouse.Models.Enum.ExportType exportType = DataWarehouse.Models.Enum.ExportType.Pdf,
            bool includingAttachments = true,
            bool showOptions = true
            )
        {
            // Runs first because ShowOptions and every later step use PdfPrintUserControl.
            InitializeComponent();
            _dataCollection = dataCollection;
            // Stored on the control, and the branch below reads it back through the same property.
            ShowOptions = showOptions;
            TranslateControls();
            HandleCommandBindings();
            // The control gets the data collection and owner before any rendering call.
            PdfPrintUserControl.Initialize(dataCollection, owner);
            PdfPrintUserControl.CloseHandlerAfterExport = true;
            // Together with CloseHandlerAfterExport, this lets the control close this window when
            // its export ends.
            PdfPrintUserControl.CloseHandler += CloseHandler;
            PdfPrintUserControl.IncludingAttachments = includingAttachments;
            // With options shown, rendering starts here through Render; otherwise it goes through
            // RenderDispatched with the same arguments.
            if (ShowOptions)
            {
                PdfPrintUserControl.Render(exportables, print, enablePrintOverride, showBackground, false);
            }
            else
            {
                PdfPrintUserControl.RenderDispatched(exportables, print, enablePrintOverride, showBackground, false);
            }
        }

        private void TranslateControls()
        {
            ControlTranslator ct = ControlTranslator.Instance(_dataCollection.Configuration);
            Title = ct.TranslateCode("TitlePdfExport");
            ct.TranslateButton(ButtonClose, "ButtonClose");
        }

        /// <summary>
        /// Subscribed to the control's CloseHandler event; any close error is logged instead of
        /// thrown.
        /// </summary>
        public void CloseHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (System.Exception ex)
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
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            try
            {
                // The control is disposed when its window closes, before focus returns to the
                // owner window.
                PdfPrintUserControl.Dispose();
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }
    }
}
