/*
 * Clears the second kickback partner from the person shown in this payment control once the user
 * confirms, and can also pass that removal on to the person's existing processes. Two dialogs run
 * in order: an OK/Cancel confirmation, then a Yes/No question about transferring. A loading splash
 * screen is shown while the processes are updated.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für PersonHandlerPaymentUserControl.xaml
    /// </summary>
    public partial class PersonHandlerPaymentUserControl : System.Windows.Controls.UserControl
    {
        private void CommandRemoveKickback2Partner_Executed(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // With no partner selected, the command does nothing and shows no dialog.
                if (_selectedKickback2Partner != null)
                {
                    MessageBoxResult result = Controller.PopupControls.OkCancelDialogue(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("DialogMessageRemoveKickbackPartner"), _dataCollection.Configuration.TranslationCollection.GetTranslation("DialogHeadlineRemoveKickbackPartner"));
                    if (result == MessageBoxResult.OK)
                    {
                        // The partner is cleared before the second question, so answering No still
                        // keeps the removal and only skips the process transfer.
                        SetKickback2Partner(null);
                        string resultMessageBox = _dataCollection.GetTranslation("ButtonApply");
                        string message = _dataCollection.GetTranslation("TransferExistingProcesses");
                        MessageBoxResult resultConfirmation = Controller.PopupControls.YesNoDialogue(_owner, _dataCollection.Configuration, message, resultMessageBox);
                        if (resultConfirmation == MessageBoxResult.Yes)
                        {
                            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                            // Passes null as the partner, so the processes receive the same
                            // cleared value as the person.
                            ProcessKickbackController.TransferKickbackPartnerToProcesses(_dataCollection, _person, null, false);
                            SplashScreenFactory.StopSplashScreen(true, _owner);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, from a dialog, the removal or the transfer, is logged here and not
                // rethrown.
                ex.Log();
            }
        }
    }
}
