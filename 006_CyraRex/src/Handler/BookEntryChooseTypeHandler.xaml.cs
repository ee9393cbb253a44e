/*
 * Presents a small dialog where the user picks an incoming or outgoing book entry, then opens the
 * book entry editor for that kind. The editor is shown modally with this window's own owner as its
 * parent, and the editor's Saved result is copied into this window's Saved property. When a save
 * produced an entry linked to processes, those processes get their paid status updated through
 * ProcessController. The chooser closes itself as soon as the editor returns. Escape closes the
 * window only after HandleCommandBindings has been called.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for BookEntryChooseTypeHandler.xaml
    /// </summary>
    public partial class BookEntryChooseTypeHandler : Window
    {
        private DataCollection _dataCollection;

        /// <summary>
        /// The caller's window is kept so the editor can be parented to it, since this chooser
        /// closes as soon as the editor returns.
        /// </summary>
        private Window _owner;

        /// <summary>
        /// Reflects the Saved flag of the last editor opened, and stays false when the window is
        /// cancelled without choosing.
        /// </summary>
        public bool Saved { get; private set; }

        public RoutedCommand CommandCancel = new RoutedCommand();


        public BookEntryChooseTypeHandler(Window owner, DataCollection dataCollection)
        {
            InitializeComponent();
            Initialize(owner, dataCollection);
        }

        private void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            this.Owner = owner;
            _dataCollection = dataCollection;

            Translate();
        }

        private void Translate()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateWindow(this, "TitleChooseBookEntryType");

            TextBlockInfo.Text = translator.TranslateCode("InfoTextChooseBookEntryType");
            translator.TranslateButton(ButtonIncoming, "ButtonIncomingBookEntry");
            translator.TranslateButton(ButtonOutgoing, "ButtonOutgoingBookEntry");
           
            ButtonIncoming.ToolTip = translator.TranslateCode("ButtonIncomingBookEntryToolTip");
            ButtonOutgoing.ToolTip = translator.TranslateCode("ButtonOutgoingBookEntryToolTip");
        }

        public void HandleCommandBindings()
        {
            // CommandCancel is routed to CancelButton_Click, so the Escape gesture below behaves
            // like a cancel.
            CommandBinding cbCancel = new CommandBinding(CommandCancel, CancelButton_Click);

            this.CommandBindings.Add(cbCancel);

            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void ButtonIncoming_Click(object sender, RoutedEventArgs e)
        {
            // Incoming entries are opened as BookEntryType.Debtor.
            BookEntryHandler handler = new BookEntryHandler(_dataCollection, ProcessHandlerManager.Instance, BookEntryType.Debtor);
            handler.Owner = this._owner;
            handler.ShowDialog();

            Saved = handler.Saved;

            // Paid status is updated only for a saved entry with at least one process, so a null
            // entry, a null list or an empty list is skipped.
            if (handler.Saved && handler.CurrentStorable != null && handler.CurrentStorable.Processes != null && handler.CurrentStorable.Processes.Count > 0)
            {
                ProcessController.UpdateProcessPaidStatus(_dataCollection, handler.CurrentStorable.Processes);
            }

            Close();
        }

        private void ButtonOutgoing_Click(object sender, RoutedEventArgs e)
        {
            // Outgoing entries are opened as BookEntryType.Creditor.
            BookEntryHandler handler = new BookEntryHandler(_dataCollection, ProcessHandlerManager.Instance, BookEntryType.Creditor);
            handler.Owner = this._owner;
            handler.ShowDialog();

            Saved = handler.Saved;

            if (handler.Saved && handler.CurrentStorable != null && handler.CurrentStorable.Processes != null && handler.CurrentStorable.Processes.Count > 0)
            {
                ProcessController.UpdateProcessPaidStatus(_dataCollection, handler.CurrentStorable.Processes);
            }

            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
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
                // Stops any running splash screen, then activates this window so it comes to the
                // front.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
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
                // Hands focus back to the owner when this window closes, if an owner was set.
                if (Owner != null)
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
