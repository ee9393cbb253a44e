/*
 * Builds a drop-down of new-process entries and opens the matching editor when one is chosen.
 * Whether an entry is enabled depends on the user's general create right and on that entry's own
 * type right. Initialize must run before any entry is used, because the CanExecute checks and
 * NewProcess read the owner and data collection it stores. AugmentForm or Augment can set the
 * target later. When both are set, the person wins over the project, and the quick sale ignores
 * both.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Small drop-down that opens a new process editor of the chosen type, tied to the process
    /// project given by AugmentForm or to the person given by Augment. Editors come from the
    /// registered IProcessHandlerManager. Once a new process is saved and its editor closed,
    /// OnProcessCreated is raised with the process as sender.
    /// </summary>
    public partial class DropDownButtonNewProcessSmall : UserControl, IButton
    {
        /// <summary>
        /// Set once by Initialize. The command handlers read these fields, so they depend on
        /// Initialize having run.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private ProcessProject _processProject;
        private Person _person;

        public DropDownButtonNewProcessSmall()
        {
            InitializeComponent();
        }

        public string Text { get => TextBlock.Text; set => TextBlock.Text = value; }
        public string ToolTip { get => (string)Button.ToolTip; set => Button.ToolTip = value; }
        public ICommand Command { get => Button.Command; set => Button.Command = value; }

        /// <summary>
        /// True opens the editor modally, false opens it beside its owner.
        /// </summary>
        public bool ShowDialog { get; set; } = true;

        public RoutedEventHandler OnProcessCreated { get; set; }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            // The lambdas capture this rights object and read its flags each time WPF re-queries
            // CanExecute, so the flags are not fixed at the moment Initialize runs.
            var rights = dataCollection.CurrentUser.ProcessTypeRights;
            Bind(NewRentalProcessButton, ProcessType.RentalProcess, () => rights.Rental, "RibbonMediumRental");
            Bind(NewInstallationProcessButton, ProcessType.InstallationProcess, () => rights.Installation, "RibbonMediumInstallation");
            Bind(NewManufacturingProcessButton, ProcessType.ManufacturingProcess, () => rights.Manufacturing, "RibbonMediumManufacturing");
            Bind(NewSellingProcessButton, ProcessType.SellingProcess, () => rights.Selling, "RibbonMediumSelling");
            // The quick-sale entry passes a null type, which NewProcess treats as a quick sale,
            // and it shares the Selling right.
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
        /// New processes are created inside this project.
        /// </summary>
        public void AugmentForm(ProcessProject processProject)
        {
            _processProject = processProject;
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
            // Each entry gets its own RoutedCommand bound on this control, so each button reaches
            // its own pair of handlers.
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
                // A disabled drop-down creates nothing, even if a command reaches this point.
                if (!IsEnabled)
                    return;

                var manager = Di.Get<IProcessHandlerManager>();
                // A null type gives a selling confirmation for the current client. Otherwise the
                // person is used if set, else the project, which may itself be null.
                var handler = processType == null
                    ? manager.NewShortProcessHandler(_owner, _dataCollection, ProcessType.SellingProcess, ProcessVariation.Confirmation, _dataCollection.CurrentClient)
                    : _person != null
                        ? manager.NewProcessHandler(_owner, _dataCollection, processType, _person)
                        : manager.NewProcessHandler(_owner, _dataCollection, processType, processProject: _processProject);
                // Subscribed before the editor is shown, so the close of a modal editor is caught
                // too. Only a saved editor raises OnProcessCreated, with its stored process as
                // sender.
                handler.Closed += (sender, e) =>
                {
                    if (handler.Saved)
                        OnProcessCreated?.Invoke(handler.CurrentStorable, new RoutedEventArgs());
                };
                handler.Owner = _owner;
                // With ShowDialog true, this call blocks until the editor closes.
                if (ShowDialog)
                    handler.ShowDialog();
                else
                    handler.Show();
            }
            catch (Exception ex)
            {
                // Any failure while creating or showing the editor is logged and not rethrown, so
                // the ribbon stays usable.
                ex.Log();
            }
        }
    }
}
