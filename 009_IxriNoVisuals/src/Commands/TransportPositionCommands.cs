/*
 * Provides two WPF routed commands for transport positions, Edit Content and Delete, each paired
 * with a CommandBinding that connects its Executed and CanExecute handlers. Editing opens an
 * article selection dialog for one position, filled from the warehouse position it came from. On
 * save, the chosen articles, serials and storage places are copied back, positions left empty are
 * dropped, and a packed package is moved back to unclear with a reminder. Deleting only flags the
 * selected positions. Both handlers let a sender that implements ICommandPostProcessor react after
 * a successful run, and they log any exception instead of rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using CyraRex.Controller;

namespace IxriNo.Visuals.Commands
{
    public class TransportPositionCommands: BaseCommands

    {
        public static RoutedCommand EditContent = new RoutedCommand();
        public static CommandBinding EditContentBinding = new CommandBinding(EditContent, EditContent_Executed, EditContent_CanExecute);

        private static void EditContent_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var transportpositions = GetData<TransportPosition>(e.Parameter);
            // The command is enabled only when exactly one position is selected, so an empty
            // selection or a multi-selection disables editing. It also needs the current user's
            // combined rights bitmask to grant EDIT on the transport process.
            e.CanExecute = transportpositions.Count() == 1 && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration,
                DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportProcess, "EDIT");

        }

        private static void EditContent_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var dc = DataCollection.CurrentInstance;
                var transportPosition = GetData<TransportPosition>(e.Parameter).FirstOrDefault();
                var transportPackage = transportPosition.TransportPackage;
                // The dialog is filled from the source warehouse position, found by the stored
                // hashcode, so that position's articles, charged amount and serials decide what
                // can be chosen. Only position articles with a non-null Article are offered.
                var currentPosition = dc.Positions[transportPosition.SourcePositionHashcode];
                TransportShipmentArticleSelectHandler tsph = new TransportShipmentArticleSelectHandler(dc);
                tsph.Owner = GetOwner(sender);
                tsph.AugmentForm(currentPosition, currentPosition.ArticleSummary, currentPosition.ChargedAmount,
                   currentPosition.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article).ToList(), currentPosition.Serials,
                   transportPosition);
                tsph.ShowDialog();
                if (tsph.Saved)
                {
                    // Changing the contents of an already packed package makes the packing
                    // outdated. The package falls back to Unclear, and a notification reminder
                    // with a translated headline and content is created. Packages in any other
                    // status are left unchanged.
                    if (transportPackage.Status == TransportPackageStatus.Packed)
                    {
                        transportPackage.Status = TransportPackageStatus.Unclear;

                        var entryType = SettingsReminderSettingName.TransportPackageStatusChanged;
                        var headline = dc.Configuration.TranslationCollection.GetTranslation("ReminderTransportPackageStatusChangedHeadline");
                        var content = dc.Configuration.TranslationCollection.GetTranslation("ReminderTransportPackageStatusChangedContent");
                        ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance, ReminderType.Notification, headline,
                                                                           null, content, entryType);
                    }

                    transportPosition.Articles = tsph.SelectedArticles;
                    transportPosition.Serials = tsph.SelectedSerials;
                    transportPosition.StoragePlaces = tsph.SelectedWarehouseStoragePlaces;

                    // Positionen löschen wenn diese leer sind - keine Position keine Artikel, Seriennummern ...
                    if (transportPosition.ChargedAmount == 0 && transportPosition.Articles.Count == 0 && transportPosition.Serials.Count == 0)
                    {
                        transportPosition.IsDeleted = true;
                        StoringProcessor.HandleStorable(transportPosition);
                        transportPackage.Positions.Remove(transportPosition);
                    }

                    transportPosition.HasChanged = true;
                    transportPackage.HasChanged = true;
                    StoringProcessor.HandleStorable(transportPosition);

                    // This is reached only after a save, so cancelling the dialog triggers no
                    // post-processing.
                    if (sender is ICommandPostProcessor)
                    {
                        (sender as ICommandPostProcessor).OnAfterCommandExecuted(EditContent, e);
                    }
                }
            }
            catch (Exception ex)
            {
                IxriNo.DataWarehouse.Controller.ExceptionLog.Log(ex);
            }
        }

        public static RoutedCommand Delete = new RoutedCommand();
        public static CommandBinding DeleteBinding = new CommandBinding(Delete, Delete_Executed, Delete_CanExecute);

        private static void Delete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var transportpositions = GetData<TransportPosition>(e.Parameter);
            e.CanExecute = transportpositions.Any();

        }

        private static void Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                foreach (var transportPosition in GetData<TransportPosition>(e.Parameter))
                {
                    // Only the IsDeleted flag is set here. This method neither stores the
                    // positions nor removes them from their package, so any further handling is
                    // left to a sender that implements ICommandPostProcessor.
                    transportPosition.IsDeleted = true;
                }
                if (sender is ICommandPostProcessor)
                {
                    (sender as ICommandPostProcessor).OnAfterCommandExecuted(Delete, e);
                }
            }
            catch (Exception ex)
            {
                IxriNo.DataWarehouse.Controller.ExceptionLog.Log(ex);
            }


        }
    }
}
