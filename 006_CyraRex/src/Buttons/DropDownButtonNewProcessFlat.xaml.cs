using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using CyraRex.Handler;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Buttons
{
    /// <summary>
    /// Flat drop-down that opens a new process editor of the chosen type for the person given by
    /// Augment. Once the new process is saved and its editor closed, OnProcessCreated is raised
    /// with the process as sender.
    /// </summary>
    public partial class DropDownButtonNewProcessFlat : UserControl, IButton
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private Person _person;

        public DropDownButtonNewProcessFlat()
        {
            InitializeComponent();
        }

        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        public RoutedEventHandler OnProcessCreated { get; set; }

        public void Initialize(Window owner, ThreadUtilities threadUtilities, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            var rights = dataCollection.CurrentUser.ProcessTypeRights;
            Bind(NewRentalProcessButton, ProcessType.RentalProcess, () => rights.Rental, "RibbonMediumRental");
            Bind(NewInstallationProcessButton, ProcessType.InstallationProcess, () => rights.Installation, "RibbonMediumInstallation");
            Bind(NewManufacturingProcessButton, ProcessType.ManufacturingProcess, () => rights.Manufacturing, "RibbonMediumManufacturing");
            Bind(NewSellingProcessButton, ProcessType.SellingProcess, () => rights.Selling, "RibbonMediumSelling");
            Bind(NewShortSellingProcessButton, null, () => rights.Selling, "RibbonMediumShortSelling");
            Bind(NewRentFromSupplierProcessButton, ProcessType.CharterProcess, () => rights.RentFromSupplier, "RibbonMediumRentFromSupplier");
            Bind(NewPurchaseFromSupplierProcessButton, ProcessType.PurchaseProcess, () => rights.PurchaseFromSupplier, "RibbonMediumPurchaseFromSupplier");
            Bind(NewServiceProcessButton, ProcessType.ServiceProcess, () => rights.Service, "RibbonMediumService");
            Bind(NewAbsenceProcessButton, ProcessType.AbsenceProcess, () => rights.Absence, "RibbonMediumAbsence");
            Bind(NewLetterProcessButton, ProcessType.LetterProcess, () => rights.Letter, "RibbonMediumLetter");

            CultureControls.InitializeCulture(dataCollection);
            Text = ControlTranslator.Instance(dataCollection).TranslateCode("RibbonLargeNew");
        }

        /// <summary>
        /// New processes are created for this person.
        /// </summary>
        public void Augment(Person person)
        {
            _person = person;
        }

        /// <summary>
        /// A null process type stands for the quick sale: a selling confirmation for the current
        /// client.
        /// </summary>
        private void Bind(ButtonNewSmall button, ProcessType processType, Func<bool> hasTypeRight, string translationCode)
        {
            var command = new RoutedCommand();
            CommandBindings.Add(new CommandBinding(command,
                (s, e) => NewProcess(processType),
                (s, e) => e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE") && hasTypeRight()));
            button.Command = command;
            button.Text = ControlTranslator.Instance(_dataCollection).TranslateCode(translationCode);
        }

        private void NewProcess(ProcessType processType)
        {
            try
            {
                if (!IsEnabled)
                    return;

                var handler = processType == null
                    ? ProcessHandlerManager.Instance.NewShortProcessHandler(_owner, _dataCollection, ProcessType.SellingProcess, ProcessVariation.Confirmation, _dataCollection.CurrentClient)
                    : ProcessHandlerManager.Instance.NewProcessHandler(_owner, _dataCollection, processType, _person);
                handler.Closed += (sender, e) =>
                {
                    if (handler.Saved)
                        OnProcessCreated?.Invoke(handler.CurrentStorable, new RoutedEventArgs());
                };
                handler.Owner = _owner;
                handler.Show();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
