/*
 * Shows one contract of a crew in a text box with buttons to create, edit and delete it.
 * AugmentForm supplies the crew and takes its first contract, and Initialize supplies the dialog
 * owner and wires the three routed commands to the buttons. Create, edit and double-click all open
 * the contract handler dialog. A saved result updates the text box and, for a new contract, the
 * crew's list. Delete, after confirmation, removes the linked working time model when the own
 * database is configured, marks and stores the contract as deleted, records history and drops it
 * from the crew. Each successful change raises ContractChanged.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Handler;
using Microsoft.Extensions.DependencyInjection;

using static IxriNo.DataWarehouse.Models.UserRightContainer;
using IxriNo.DataWarehouse;

namespace IxriNo.Visuals.Resources
{
    public partial class PersonCrewContractsUserControl : UserControl
    {
        public Crew Crew { get; private set; }
        /// <summary>
        /// Null puts the control in create mode, and non-null enables edit and delete.
        /// </summary>
        public Contract Contract { get; set; } = null;

        public bool IsReadOnly { get; private set; } = false;

        public event Action<Contract> ContractChanged;

        /// <summary>
        /// The commands are per instance, so each control's bindings serve only its own buttons.
        /// </summary>
        RoutedCommand CommandNew = new RoutedCommand();
        RoutedCommand CommandEdit = new RoutedCommand();
        RoutedCommand CommandDelete = new RoutedCommand();

        public PersonCrewContractsUserControl()
        {
            InitializeComponent();
        }

        private Window _owner;
        /// <summary>
        /// The owner parents the handler and confirmation dialogs, and until this runs the buttons
        /// carry no commands.
        /// </summary>
        public void Initialize(Window owner)
        {
            InitializeComponent();
            _owner = owner;
            HandleCommandBindings();
        }

        /// <summary>
        /// Each command is both bound on this control and assigned to its button, so the button's
        /// enabled state follows the matching CanExecute handler.
        /// </summary>
        public void HandleCommandBindings()
        {
            var bindingNew = new CommandBinding(CommandNew, ButtonNew_Click, CanCreateContract);
            CommandBindings.Add(bindingNew);
            ButtonContractNew.Command = CommandNew;

            var bindingEdit = new CommandBinding(CommandEdit, ButtonEdit_Click, CanEditContract);
            CommandBindings.Add(bindingEdit);
            ButtonContractEdit.Command = CommandEdit;

            var bindingDelete = new CommandBinding(CommandDelete, ButtonDelete_Click, CanDeleteContract);
            CommandBindings.Add(bindingDelete);
            ButtonContractDelete.Command = CommandDelete;
        }

        public void EnableRestrictionChecks(OwnerType ownerType, string property)
        {
            RestrictionController.EnableRestrictionChecks(TextBoxContract, ownerType, property);
            RestrictionController.EnableRestrictionChecks(ButtonContractNew, ownerType, property);
            RestrictionController.EnableRestrictionChecks(ButtonContractEdit, ownerType, property);
            RestrictionController.EnableRestrictionChecks(ButtonContractDelete, ownerType, property);
        }
          
        /// <summary>
        /// Creating needs an empty slot plus the CREATE right on crew contracts from the current
        /// user's combined rights mask.
        /// </summary>
        private void CanCreateContract(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && Contract is null      
                 && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, CrewContract, "CREATE");
        }

        /// <summary>
        /// Editing and deleting need an existing contract plus the matching right.
        /// </summary>
        private void CanEditContract(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && Contract is not null   
                && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, CrewContract, "EDIT");
        }

        private void CanDeleteContract(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && Contract is not null    
                && UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, CrewContract, "DELETE");
        }

        /// <summary>
        /// New, Edit and double-click share UpdateOrCreateContract, which chooses its mode from
        /// whether Contract is null, not from which control fired.
        /// </summary>
        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateOrCreateContract();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateOrCreateContract();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        /// <summary>
        /// This calls UpdateOrCreateContract directly, so it is not gated by the CanExecute
        /// handlers.
        /// </summary>
        private void TextBoxContract_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                UpdateOrCreateContract();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var result = PopupControls.DialogueDeleteObject(_owner, DataCollection.CurrentInstance.Configuration, OwnerType.Contract.DisplayName);

                // Any answer other than OK leaves the contract untouched and raises no event.
                if (result == MessageBoxResult.OK)
                {
                    var dia = DataCollection.CurrentInstance;
                    //Remove RelationTable.WorkingTimeModel entity
                    if (dia.BelvidorOwnConfigured)
                    {
                        //Get the Client
                        var client = dia.ServiceProviderOwnDatabase.GetRequiredService<RenreTra.LocalData.Clients.WorkingTimeModelClient>();

                        //Try to delete the entity
                        if (Contract.WorkingTimeModelHashcode != null)
                        {
                            // The model is removed through the client and from the local
                            // dictionary under the same hashcode.
                            client.DeleteAsync(Contract.WorkingTimeModelHashcode);

                            //Remove the WorkingTimeModel from the WorkingTimeModels dictionary
                            dia.WorkingTimeModels.Remove(Contract.WorkingTimeModelHashcode);
                        }
                    }
                    

                    // Both flags are set before HandleStorable so that the storing step receives a
                    // changed, deleted entity. History is then written while the reference is
                    // still set.
                    Contract.IsDeleted = Contract.HasChanged = true;
                    StoringProcessor.HandleStorable(Contract);
                    HistoryHandlerController.CreateHistoryDeleted(dia, HistoryParticipatorType.Contract, Contract);
                    Crew.Contracts.Remove(Contract);

                    TextBoxContract.Text = null;

                    // Clearing the contract re-enables New and disables Edit and Delete, and
                    // listeners then receive null.
                    Contract = null;

                    ContractChanged?.Invoke(Contract);
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex, null);
            }
        }

        public void TranslateControls()
        {
            var controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);

            controlTranslator.TranslateButton(ButtonContractNew, "ButtonNew");
            controlTranslator.TranslateButton(ButtonContractEdit, "ButtonEdit");
            controlTranslator.TranslateButton(ButtonContractDelete, "ButtonDelete");
        }


        /// <summary>
        /// The flag is also read by the three CanExecute handlers, so the read-only state holds
        /// when commands are re-queried.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;

            ButtonContractNew.IsEnabled = !isReadOnly;           
            ButtonContractEdit.IsEnabled = !isReadOnly;
            ButtonContractDelete.IsEnabled = !isReadOnly; 
        }


        /// <summary>
        /// Only the crew's first contract is shown. An empty list gives a null Contract and an
        /// empty text box, and the crew must not be null.
        /// </summary>
        public void AugmentForm(Crew crew)
        {
            Crew = crew;
            Contract = crew.Contracts.FirstOrDefault();
            TextBoxContract.Text = Contract?.Name;
        }

        /// <summary>
        /// When the user cancels the dialog, Saved stays false, so nothing changes and no event is
        /// raised. On the edit path the dialog edits the existing contract and the text is
        /// refreshed from its result. On the create path the saved contract is appended to the crew
        /// and becomes the current contract.
        /// </summary>
        private void UpdateOrCreateContract()
        {
            bool changed = false;
            if (Contract is not null)
            {
                var win = new PersonCrewContractHandler(Contract);
                win.Owner = _owner;
                win.ShowDialog();

                if (win.Saved)
                {
                    TextBoxContract.Text = win.Contract.Name;
                    changed = true;
                }
            }
            else
            {
                var win = new PersonCrewContractHandler(Crew);                
                win.Owner = _owner;
                win.ShowDialog();

                if (win.Saved)
                {
                    Crew.Contracts.Add(win.Contract);
                    TextBoxContract.Text = win.Contract.Name;
                    Contract = win.Contract;
                    changed = true;
                }
            }

            if(changed)
                ContractChanged?.Invoke(Contract);
        }
    }
}
