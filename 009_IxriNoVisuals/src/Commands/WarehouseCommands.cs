/*
 * Defines routed commands that open a warehouse edit dialog, either alone or for a person, and
 * link a saved warehouse to that person. Both commands share one CanExecute check on the user's
 * CREATE right for warehouses. Each Executed handler uses CreateInner for the dialog, then
 * notifies the sender if it implements ICommandPostProcessor.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Commands
{
    public class WarehouseCommands : BaseCommands
    {
        #region Erstellungsvariablen und Bindings

        /// <summary>
        /// Declared before its binding because static initializers run in text order; swapped, the
        /// binding would be built with a null command.
        /// </summary>
        public static RoutedCommand Create = new RoutedCommand();
        public static CommandBinding CreateBinding = new CommandBinding(Create, Create_Executed, Create_CanExecute);

        public static RoutedCommand CreateForSupplier = new RoutedCommand();
        public static CommandBinding CreateForSupplierBinding = new CommandBinding(CreateForSupplier, CreateForSupplier_Executed, Create_CanExecute);

        private static void Create_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Assumes a current user is set; the check tests that user's combined rights bit mask
            // against the configuration.
            e.CanExecute = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, DataWarehouse.Models.UserRightContainer.Warehouse, "CREATE");
        }
        #endregion
        private static Warehouse CreateInner(object sender, ExecutedRoutedEventArgs e)
        {
            WarehouseHandler winEdit = new WarehouseHandler(DataCollection.CurrentInstance);
            winEdit.Owner = GetOwner(sender);
            winEdit.ShowDialog();
            // Only a saved dialog yields a warehouse; cancelling returns null, which
            // CreateForSupplier_Executed checks before linking.
            return winEdit.Saved ? winEdit.CurrentWarehouse : null;
        }

        private static void Create_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            CreateInner(sender, e);

            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(Create, (CommandPostProcessorArgs)e);
            }
        }

        private static void CreateForSupplier_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only the first person from the parameter is used; with none, no dialog opens, but
            // the post processor is still notified.
            Person person = GetData<Person>(e.Parameter).FirstOrDefault();

            if (person != null)
            {
                // The link is added to and stored with the instance GetPerson returns for that
                // hashcode.
                person = DataCollection.CurrentInstance.GetPerson(person.Hashcode, true);

                Warehouse warehouse = CreateInner(sender, e);
                if (warehouse != null)
                {
                    person.PersonWarehouses.Add(new PersonWarehouse()
                    {
                        PersonHashcode = person.Hashcode,
                        Warehouse = warehouse
                    });
                    StoringProcessor.HandleStorable(person);
                }
            }

            if (sender is ICommandPostProcessor)
            {
                (sender as ICommandPostProcessor).OnAfterCommandExecuted(Create, (CommandPostProcessorArgs)e);
            }
        }
    }
}
