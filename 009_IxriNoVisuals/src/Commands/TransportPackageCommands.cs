using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Commands
{
    /// <summary>
    /// Commands for a single transport package; currently only label printing.
    /// </summary>
    public class TransportPackageCommands : BaseCommands
    {
        #region Commands

        #region PrintLabel

        public static RoutedCommand PrintLabel = new RoutedCommand();

        public static CommandBinding PrintLabelBinding = new CommandBinding(PrintLabel, PrintLabel_Executed, PrintLabel_CanExecute);

        private static void PrintLabel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The button enables only when exactly one TransportPackage is in the parameter; a
            // WarehouseUserControlEntry selection is not counted here, though Executed accepts
            // one.
            var data = GetData<TransportPackage>(e.Parameter);
            e.CanExecute = data.Count() == 1;
        }

        public static void PrintLabel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The package may come either directly as a TransportPackage or wrapped in a
                // WarehouseUserControlEntry; both are read so that either caller works.
                var data = GetData<TransportPackage>(e.Parameter);
                var wucdata = GetData<WarehouseUserControlEntry>(e.Parameter);
                var owner = GetOwner(sender);
                TransportPackage package = null;
                // A direct TransportPackage wins over a wrapped one; if the entry's Content is not
                // a TransportPackage, package stays null.
                if (data.Any())
                {
                    package = data.First();
                }
                else if (wucdata.Any())
                {
                    package = wucdata.First().Content as TransportPackage;
                }

                // Packed packages print without a check; any other status needs the
                // PRINTUNPACKEDTRANSPORTPACKAGES right in the transport process container. A null
                // package skips this check entirely.
                if (package != null && package.Status != TransportPackageStatus.Packed && !UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportProcess, "PRINTUNPACKEDTRANSPORTPACKAGES"))
                {
                    PopupControls.ErrorDialogue(owner, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransportPackageStatusNotPacked"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Error"));
                    // Returning here also skips the post processor callback, so callers are only
                    // notified after a permitted print attempt.
                    return;
                }

                // The list always holds exactly one element, even if package is null.
                PdfHandler pdfhandler = new PdfHandler(DataCollection.CurrentInstance, owner, new System.Collections.Generic.List<IExportable> { package }, printView: true, openFile: true, textElementsFromLanguageSettings: true, exportType: ExportType.Pdf, isCustomizable: true, enableTestPrint: true);
                // The dialog is shown only when the handler finished its setup; otherwise nothing
                // is displayed and execution continues to the post processor.
                if (pdfhandler.FullyInitialized)
                {
                    pdfhandler.Owner = owner;
                    pdfhandler.ShowDialog();
                }

                if (sender is ICommandPostProcessor)
                {
                    (sender as ICommandPostProcessor).OnAfterCommandExecuted(PrintLabel, e);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so the command never propagates errors to
                // the calling view.
                IxriNo.DataWarehouse.Controller.ExceptionLog.Log(ex);
            }
        }

        #endregion PrintLabel

        #endregion Commands
    }
}
