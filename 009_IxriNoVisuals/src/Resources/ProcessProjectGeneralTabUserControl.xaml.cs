using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TextBlock = IxriNo.DataWarehouse.Models.Storable.TextBlock;

namespace IxriNo.Visuals.Resources
{

	/// <summary>
	/// Interaction logic for ProcessProjectGeneralTabUserControl.xaml
	/// </summary>
	public partial class ProcessProjectGeneralTabUserControl : UserControl
	{
		#region Members
		private Window _owner;
		private DataCollection _dataCollection;
        private bool _isReadOnly;
        private bool _numberAlreadySet;
        private TextBlock _preText;
        private TextBlock _postText;
        public ProcessProject CurrentStorable { get; set; }
        #endregion

        #region Commands
        public RoutedCommand CommandRefreshNumber = new RoutedCommand();
        public RoutedCommand CommandNewProcessProjectType = new RoutedCommand();
        public RoutedCommand CommandNewProjectManager = new RoutedCommand();
        public RoutedCommand CommandNewProjectManager2 = new RoutedCommand();
        public RoutedCommand CommandNewPriority = new RoutedCommand();

        public event EventHandler<List<WorkingDay>> OnWorkingDaysChanged;
        public event EventHandler<PositionDayFactorType> OnDayFactorTypeChanged;
        public event EventHandler<decimal> OnDayFactorChanged;

        public event EventHandler<string> OnNameChanged;
        public event EventHandler<Person> OnCustomerChanged;
        #endregion

        #region Constructor

        public ProcessProjectGeneralTabUserControl()
		{
			this.InitializeComponent();
		}
		#endregion

		#region Functions

		/// <summary>
		/// Must be called once before AugmentForm. It fills all lists, applies defaults,
		/// translations and restriction checks, and binds commands. AugmentForm relies on these
		/// lists when it looks up stored values.
		/// </summary>
		public void Initialize(Window owner, DataCollection dataCollection)
		{
			_owner = owner;
			_dataCollection = dataCollection;

			ComboBoxClient.ItemsSource = ClientController.GetClientsByPersonUser(dataCollection.CurrentUser).OrderBy(c => c.Company).ToList();
			SelectClient();
            
			ComboBoxProcessProjectStatus.SetItems(IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<ProcessProjectStatus>.GetObjects(), false);
            ComboBoxProcessProjectStatus.SelectedItem = ProcessProjectStatus.Undefined;

			ComboBoxProcessProjectTrafficLightStatus.SetItems(IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<ProcessProjectTrafficLightStatus>.GetObjects(), false);
            ComboBoxProcessProjectTrafficLightStatus.SelectedItem = ProcessProjectTrafficLightStatus.Undefined;

			SetProcessProjectTypeComboBox();
            SetProcessProjectManagerComboBox(ComboBoxProjectManager);
            SetProcessProjectManagerComboBox(ComboBoxProjectManager2);
            SetPriorityComboBox();

            ComboBoxSourceWarehouse.ItemsSource = null;
			ComboBoxSourceWarehouse.ItemsSource = _dataCollection.GetOrderedWarehouses();
			// Both warehouses default to the current user's storage place warehouse. Without a
			// storage place, both stay empty.
			if (_dataCollection.CurrentUser.WarehouseStoragePlace != null)
			{
				ComboBoxSourceWarehouse.SelectedItem = _dataCollection.CurrentUser.WarehouseStoragePlace.Warehouse;
			}

			ComboBoxTargetWarehouse.ItemsSource = null;
			ComboBoxTargetWarehouse.ItemsSource = _dataCollection.GetOrderedWarehouses();
			if (_dataCollection.CurrentUser.WarehouseStoragePlace != null)
			{
				ComboBoxTargetWarehouse.SelectedItem = _dataCollection.CurrentUser.WarehouseStoragePlace.Warehouse;
			}

			// The current user is preselected as project manager only when they appear in the
			// loaded person-user list.
			PersonUser currentUserAsProjectManager = _dataCollection.PersonUser[_dataCollection.CurrentUser.Hashcode];
			if (ComboBoxProjectManager.Items.Contains(currentUserAsProjectManager))
			{
				ComboBoxProjectManager.SelectedItem = currentUserAsProjectManager;
			}

            ProcessWorkingDaysUserControl.Initialize(_owner, _dataCollection, OwnerType.ProcessProject, true);

            // Customer
            CustomerChooseUserControl.Initialize(_owner, _dataCollection, PersonType.Customer);
            CustomerChooseUserControl.OnPersonChoosed += CustomerChooseUserControl_OnPersonChoosed;
            CustomerChooseUserControl.OnPersonCreated += CustomerChooseUserControl_OnPersonCreated;
            CustomerChooseUserControl.OnPersonEdited += CustomerChooseUserControl_OnPersonEdited;
            CustomerChooseUserControl.OnContactChoosed += CustomerChooseUserControl_OnContactChoosed;

            CustomerAddressUserControl.Initialize(_owner, _dataCollection, OwnerType.ProcessProject);
            CustomerPersonUserControl.Initialize(_owner, _dataCollection, OwnerType.ProcessProject, Di.Get<ICallingHandlerManager>());

            CustomerChooseUserControl.HideAlternativeAddress(true, true);

            // OfferValidity in weeks
            List<string> weeks = new List<string>();

            // The range is 1 to 52 weeks, formatted with two digits ("01" to "52"). Settings and
            // stored values are looked up with the same "00" format, so the strings must match
            // exactly. A value above 52 matches no item.
            for (int i = 1; i <= 52; ++i)
            {
                weeks.Add(i.ToString("00"));
            }

            ComboBoxOfferValidity.ItemsSource = weeks;

            // With a default of 3 weeks, "03" is selected and the date becomes now plus 21 days. A
            // setting of zero or less leaves both the week box and the date empty.
            if (_dataCollection.IxriNoSettings.OfferAvailabilityWeeks > 0)
            {
                ComboBoxOfferValidity.SelectedItem = _dataCollection.IxriNoSettings.OfferAvailabilityWeeks.ToString("00");
                DatePickerOfferValidity.SelectedDate = DateTime.Now.AddDays(_dataCollection.IxriNoSettings.OfferAvailabilityWeeks *  7);
            }

            // Customer controls start disabled. EnableReadOnlyForm(false) is what enables them.
            EnableFormCustomer(false);

            TranslateControls();
            EnableRestrictionChecks();
			HandleCommandBindings();

            SetRequiredFieldLabels();


            
            // This must come after TranslateControls, which fills TextBoxNumber with the "number
            // will be generated" placeholder. When numbers are editable, the placeholder is
            // cleared so the user starts with an empty field.
            if (_dataCollection.IxriNoSettings.ProcessProjectNumberEditable)
            {// only when user is allowed to enter the number should it be editable
                TextBoxNumber.Text = string.Empty;
                TextBoxNumber.IsReadOnly = false;
            }
            

        }

        /// <summary>
        /// Bold labels mark the warehouses as required. This mirrors the matching check in
        /// FormIsValid, so both must change together.
        /// </summary>
        private void SetRequiredFieldLabels()
        {
            // warehouses are required if warehouse availability is calculated only
            if (DataCollection.CurrentInstance.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation)
            {
                LabelSourceWarehouse.FontWeight = FontWeights.Bold;
                LabelTargetWarehouse.FontWeight = FontWeights.Bold;
            }
        }

        private void SetProcessProjectTypeComboBox()
		{
			ComboBoxProcessProjectType.SetItems(_dataCollection.ProcessProjectTypes.OrderBy(pj => pj.ToString()).ToList(), false);
		}

        private void SetProcessProjectManagerComboBox(ComboBox comboBox)
        {
            comboBox.SetItems(_dataCollection.PersonUser.OrderBy(pj => pj.Name).ToList(), false);
        }

        private void SetPriorityComboBox()
        {
            ComboBoxPriority.SetItems(_dataCollection.Priorities.OrderBy(p => p.SortOrder).ThenBy(p => p.Name).ToList(), false);
        }

        public void TranslateControls()
		{
			var translationCollection = ControlTranslator.Instance(_dataCollection);

			translationCollection.TranslateLabel(LabelClient, "FormClient");
			translationCollection.TranslateLabel(LabelName, "FormProcessProjectName");
            translationCollection.TranslateLabel(LabelNumber, "FormProcessProjectNumber");

			translationCollection.TranslateLabel(LabelSourceWarehouse, "FormSourceWarehouse");
			translationCollection.TranslateLabel(LabelTargetWarehouse, "FormTargetWarehouse");

			translationCollection.TranslateLabel(LabelProcessProjectProjectManager, "FormProjectManager");
            translationCollection.TranslateLabel(LabelProcessProjectProjectManager2, "FormProjectManager2");
			translationCollection.TranslateToolTipOfButton(ButtonNewProjectManager, "ToolTipButtonNewProjectManager");

			translationCollection.TranslateLabel(LabelProcessProjectStatus, "FormProcessProjectStatus");
			translationCollection.TranslateLabel(LabelProcessProjectTrafficLightStatus, "FormProcessProjectTrafficLightStatus");
			translationCollection.TranslateLabel(LabelProcessProjectType, "FormProcessProjectType");
			translationCollection.TranslateLabel(LabelDetails, "FormDetails");
            translationCollection.TranslateLabel(LabelCostObjectNumber, "FormCostObjectNumber");

            translationCollection.TranslateLabel(LabelPriority, "FormPriority");

			// This placeholder is compared against in Save. If it is left unchanged, it is treated
			// as "no number entered" and a generated number is reserved instead.
			TextBoxNumber.Text = _dataCollection.GetTranslation("InfoMessageNumberWillBeGenerated");

            translationCollection.TranslateLabel(LabelPreText, "FormPreText");
            TextBoxPreText.Text = translationCollection.TranslateCode("PlaceholderChoosePreText");
            translationCollection.TranslateToolTipOfButton(ImageChoosePreText, "ToolTipChoosePreText");
            translationCollection.TranslateToolTipOfButton(ImageNewPreText, "ToolTipNewPreText");
            translationCollection.TranslateToolTipOfButton(ImageEditPreText, "ToolTipEditPreText");

            translationCollection.TranslateLabel(LabelPostText, "FormPostText");
            TextBoxPostText.Text = translationCollection.TranslateCode("PlaceholderChoosePostText");
            translationCollection.TranslateToolTipOfButton(ImageChoosePostText, "ToolTipChoosePostText");
            translationCollection.TranslateToolTipOfButton(ImageNewPostText, "ToolTipNewPostText");
            translationCollection.TranslateToolTipOfButton(ImageEditPostText, "ToolTipEditPostText");

            translationCollection.TranslateLabel(LabelOfferValidity, "FormLabelOfferValidity");
            translationCollection.TranslateLabel(LabelWeeks, "FormLabelWeeks");


        }

		/// <summary>
		/// Loads a project into the form. Values missing from the loaded lists are skipped, except
		/// type and project managers, which are added. CurrentStorable is set here so that text
		/// blocks can get project-bound hash codes.
		/// </summary>
		public void AugmentForm(ProcessProject processProject)
		{
            CurrentStorable = processProject;
			SelectClient(processProject.Client);
			
			TextBoxName.Text = processProject.Name;
			
            // Only stored projects have a final number. Once it is shown, refresh is blocked
            // through _numberAlreadySet and the client box is locked, so the number cannot be
            // regenerated or moved to another client.
            if (processProject.IsStored)
            {
                TextBoxNumber.Text = processProject.Number;
                _numberAlreadySet = true;
                ComboBoxClient.IsEnabled = false;
            }

			if (processProject.ProcessProjectStatus != null && ComboBoxProcessProjectStatus.Items.Contains(processProject.ProcessProjectStatus))
			{
				ComboBoxProcessProjectStatus.SelectedItem = processProject.ProcessProjectStatus;
			}

			if (processProject.ProcessProjectTrafficLightStatus != null && ComboBoxProcessProjectTrafficLightStatus.Items.Contains(processProject.ProcessProjectTrafficLightStatus))
			{
				ComboBoxProcessProjectTrafficLightStatus.SelectedItem = processProject.ProcessProjectTrafficLightStatus;
			}

			if (processProject.ProcessProjectType != null)
			{
				// The addition is only set when empty, so an existing addition on the shared
				// object is not prefixed a second time. It is the translated "FormTaken" text plus
				// a trailing space.
				if (string.IsNullOrEmpty(processProject.ProcessProjectType.CustomNameAddition))
				{
					processProject.ProcessProjectType.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
				}

				// The project's own type is added to the list with a "taken" name addition, and it
				// is selected even if the regular list already contains it. The same pattern
				// follows for both project managers.
				ComboBoxProcessProjectType.Items.Add(processProject.ProcessProjectType);
				ComboBoxProcessProjectType.SelectedItem = processProject.ProcessProjectType;
			}
			
			if (processProject.SourceWarehouse != null && ComboBoxSourceWarehouse.Items.Contains(processProject.SourceWarehouse))
			{
				ComboBoxSourceWarehouse.SelectedItem = processProject.SourceWarehouse;
			}

            if (processProject.TargetWarehouse != null && ComboBoxTargetWarehouse.Items.Contains(processProject.TargetWarehouse))
            {
                ComboBoxTargetWarehouse.SelectedItem = processProject.TargetWarehouse;
            }

            if (processProject.ProjectManager != null)
			{
                if (string.IsNullOrEmpty(processProject.ProjectManager.CustomNameAddition))
                {
                    processProject.ProjectManager.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
                }

                ComboBoxProjectManager.Items.Add(processProject.ProjectManager);
				ComboBoxProjectManager.SelectedItem = processProject.ProjectManager;
			}

            if (processProject.ProjectManager2 != null)
            {
                if (string.IsNullOrEmpty(processProject.ProjectManager2.CustomNameAddition))
                {
                    processProject.ProjectManager2.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
                }

                ComboBoxProjectManager2.Items.Add(processProject.ProjectManager2);
                ComboBoxProjectManager2.SelectedItem = processProject.ProjectManager2;
            }

            if (processProject.Customer != null)
			{
                AugmentCustomerForm(processProject.Customer);
            }

            if (processProject.Priority != null && ComboBoxPriority.Items.Contains(processProject.Priority))
            {
                ComboBoxPriority.SelectedItem = processProject.Priority;
            }

			TextBoxDetails.Text = processProject.Details;
			TextBoxCostObjectNumber.Text = processProject.CostObjectNumber;

            // A pre-text is shown only if both plain and formatted text exist. Otherwise the
            // placeholder stays and _preText remains null, so the Edit button does nothing.
            if (processProject.PreText != null
                && !string.IsNullOrEmpty(processProject.PreText.Text)
                && processProject.PreText.TextFormatted != null)
            {
                _preText = processProject.PreText;
                TextBoxPreText.IsEnabled = true;
                TextBoxPreText.Text = GetClearedTextBlock(_preText.Text);
            }

            if (processProject.PostText != null
                && !string.IsNullOrEmpty(processProject.PostText.Text)
                && processProject.PostText.TextFormatted != null)
            {
                _postText = processProject.PostText;
                TextBoxPostText.IsEnabled = true;
                TextBoxPostText.Text = GetClearedTextBlock(_postText.Text);
            }

            ProcessWorkingDaysUserControl.AugmentForm(processProject.WorkingDays, processProject.DayFactorType, processProject.OverwrittenDayFactor, processProject.Client, processProject.Customer, false);

            // Zero means no week count was stored, and the selection from Initialize is then kept.
            // Setting SelectedItem fires ComboBoxOfferValidity_SelectionChanged, which recomputes
            // the date from today.
            if (processProject.OfferAvailabilityWeeks != 0)
            {
                ComboBoxOfferValidity.SelectedItem = processProject.OfferAvailabilityWeeks.ToString("00");
            }

            // This runs after the week selection so that the stored date wins over the date
            // recomputed by the selection-changed handler.
            if (processProject.OfferAvailabilityDateTime != null)
            {
                DatePickerOfferValidity.SelectedDate = processProject.OfferAvailabilityDateTime;
            }
        }

		private void EnableRestrictionChecks()
		{
			RestrictionController.EnableRestrictionChecks(LabelClient, OwnerType.ProcessProject, "Client");
			RestrictionController.EnableRestrictionChecks(ComboBoxClient, OwnerType.ProcessProject, "Client");
			RestrictionController.EnableRestrictionChecks(LabelName, OwnerType.ProcessProject, "Name");
			RestrictionController.EnableRestrictionChecks(TextBoxName, OwnerType.ProcessProject, "Name");
            RestrictionController.EnableRestrictionChecks(LabelNumber, OwnerType.ProcessProject, "Number");
            RestrictionController.EnableRestrictionChecks(TextBoxNumber, OwnerType.ProcessProject, "Number");
            RestrictionController.EnableRestrictionChecks(ButtonRefreshNumber, OwnerType.ProcessProject, "Number");
            RestrictionController.EnableRestrictionChecks(TextBoxCostObjectNumber, OwnerType.ProcessProject, "CostObjectNumber");
            RestrictionController.EnableRestrictionChecks(LabelCostObjectNumber, OwnerType.ProcessProject, "CostObjectNumber");
            RestrictionController.EnableRestrictionChecks(LabelPriority, OwnerType.ProcessProject, "Priority");
            RestrictionController.EnableRestrictionChecks(ComboBoxPriority, OwnerType.ProcessProject, "Priority");
            RestrictionController.EnableRestrictionChecks(ButtonNewPriority, OwnerType.ProcessProject, "Priority");
            RestrictionController.EnableRestrictionChecks(CustomerChooseUserControl, OwnerType.ProcessProject, "Customer");
            RestrictionController.EnableRestrictionChecks(CustomerAddressUserControl, OwnerType.ProcessProject, "Customer");
            RestrictionController.EnableRestrictionChecks(CustomerPersonUserControl, OwnerType.ProcessProject, "Customer");
            RestrictionController.EnableRestrictionChecks(LabelProcessProjectStatus, OwnerType.ProcessProject, "ProcessProjectStatus");
			RestrictionController.EnableRestrictionChecks(ComboBoxProcessProjectStatus, OwnerType.ProcessProject, "ProcessProjectStatus");
			RestrictionController.EnableRestrictionChecks(LabelProcessProjectTrafficLightStatus, OwnerType.ProcessProject, "ProcessProjectTrafficLightStatus");
			RestrictionController.EnableRestrictionChecks(ComboBoxProcessProjectTrafficLightStatus, OwnerType.ProcessProject, "ProcessProjectTrafficLightStatus");
			RestrictionController.EnableRestrictionChecks(LabelSourceWarehouse, OwnerType.ProcessProject, "SourceWarehouse");
			RestrictionController.EnableRestrictionChecks(ComboBoxSourceWarehouse, OwnerType.ProcessProject, "SourceWarehouse");
			RestrictionController.EnableRestrictionChecks(LabelTargetWarehouse, OwnerType.ProcessProject, "TargetWarehouse");
			RestrictionController.EnableRestrictionChecks(ComboBoxTargetWarehouse, OwnerType.ProcessProject, "TargetWarehouse");
			RestrictionController.EnableRestrictionChecks(LabelProcessProjectProjectManager, OwnerType.ProcessProject, "ProcessProjectProjectManager");
			RestrictionController.EnableRestrictionChecks(ComboBoxProjectManager, OwnerType.ProcessProject, "ProcessProjectProjectManager");
			RestrictionController.EnableRestrictionChecks(ButtonNewProjectManager, OwnerType.ProcessProject, "ProcessProjectProjectManager");
            RestrictionController.EnableRestrictionChecks(LabelProcessProjectProjectManager2, OwnerType.ProcessProject, "ProcessProjectProjectManager2");
            RestrictionController.EnableRestrictionChecks(ComboBoxProjectManager2, OwnerType.ProcessProject, "ProcessProjectProjectManager2");
            RestrictionController.EnableRestrictionChecks(ButtonNewProjectManager2, OwnerType.ProcessProject, "ProcessProjectProjectManager2");
            RestrictionController.EnableRestrictionChecks(LabelProcessProjectType, OwnerType.ProcessProject, "ProcessProjectType");
			RestrictionController.EnableRestrictionChecks(ComboBoxProcessProjectType, OwnerType.ProcessProject, "ProcessProjectType");
			RestrictionController.EnableRestrictionChecks(ButtonNewProcessProjectType, OwnerType.ProcessProject, "ProcessProjectType");
			RestrictionController.EnableRestrictionChecks(LabelDetails, OwnerType.ProcessProject, "Details");
			RestrictionController.EnableRestrictionChecks(TextBoxDetails, OwnerType.ProcessProject, "Details");

            RestrictionController.EnableRestrictionChecks(LabelPreText, OwnerType.ProcessProject, "PreText");
            RestrictionController.EnableRestrictionChecks(TextBoxPreText, OwnerType.ProcessProject, "PreText");
            RestrictionController.EnableRestrictionChecks(ImageChoosePreText, OwnerType.ProcessProject, "PreText");
            RestrictionController.EnableRestrictionChecks(ImageEditPreText, OwnerType.ProcessProject, "PreText");
            RestrictionController.EnableRestrictionChecks(ImageNewPreText, OwnerType.ProcessProject, "PreText");
            RestrictionController.EnableRestrictionChecks(LabelPostText, OwnerType.ProcessProject, "PostText");
            RestrictionController.EnableRestrictionChecks(TextBoxPostText, OwnerType.ProcessProject, "PostText");
            RestrictionController.EnableRestrictionChecks(ImageChoosePostText, OwnerType.ProcessProject, "PostText");
            RestrictionController.EnableRestrictionChecks(ImageEditPostText, OwnerType.ProcessProject, "PostText");
            RestrictionController.EnableRestrictionChecks(ImageNewPostText, OwnerType.ProcessProject, "PostText");
            // Must run after the restriction checks above, since these set label visibility. The
            // separator border is only hidden when both pre-text and post-text are restricted
            // away.
            if (LabelPreText.Visibility == Visibility.Collapsed
                && LabelPostText.Visibility == Visibility.Collapsed)
            {
                BorderPrePostText.Visibility = Visibility.Collapsed;
            }

            RestrictionController.EnableRestrictionChecks(ProcessWorkingDaysUserControl, OwnerType.ProcessProject, "ProcessProjectWorkingDays");

            RestrictionController.EnableRestrictionChecks(LabelOfferValidity, OwnerType.ProcessProject, "OfferValidity");
            RestrictionController.EnableRestrictionChecks(ComboBoxOfferValidity, OwnerType.ProcessProject, "OfferValidity");
            RestrictionController.EnableRestrictionChecks(LabelWeeks, OwnerType.ProcessProject, "OfferValidity");
            RestrictionController.EnableRestrictionChecks(DatePickerOfferValidity, OwnerType.ProcessProject, "OfferValidity");
        }

        /// <summary>
        /// Stores the read-only state that the command CanExecute handlers read. The customer
        /// sub-controls follow it through EnableFormCustomer.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
		{
            _isReadOnly = isReadOnly;

            ComboBoxClient.IsEnabled = !isReadOnly;
			TextBoxName.IsReadOnly = isReadOnly;
			// The number box stays read-only unless the settings allow manual numbers, even when
			// the form is editable.
			TextBoxNumber.IsReadOnly = isReadOnly || !_dataCollection.IxriNoSettings.ProcessProjectNumberEditable;
			TextBoxCostObjectNumber.IsEnabled = !isReadOnly;
			ComboBoxPriority.IsEnabled = !isReadOnly;
            ButtonNewPriority.IsEnabled = !isReadOnly;
            ComboBoxSourceWarehouse.IsEnabled = !isReadOnly;
			ComboBoxTargetWarehouse.IsEnabled = !isReadOnly;
            ComboBoxProjectManager.IsEnabled = !isReadOnly;
			ButtonNewProjectManager.IsEnabled = !isReadOnly;
            ComboBoxProjectManager2.IsEnabled = !isReadOnly;
            ButtonNewProjectManager2.IsEnabled = !isReadOnly;
			ComboBoxProcessProjectStatus.IsEnabled = !isReadOnly;
			ComboBoxProcessProjectTrafficLightStatus.IsEnabled = !isReadOnly;
			ComboBoxProcessProjectType.IsEnabled = !isReadOnly;
			ButtonNewProcessProjectType.IsEnabled = !isReadOnly;
			TextBoxDetails.IsEnabled = !isReadOnly;
            ProcessWorkingDaysUserControl.EnableReadOnlyForm(isReadOnly);

            ImageChoosePreText.IsEnabled = !isReadOnly;
            ImageNewPreText.IsEnabled = !isReadOnly;
            ImageEditPreText.IsEnabled = !isReadOnly;
            ImageChoosePostText.IsEnabled = !isReadOnly;
            ImageNewPostText.IsEnabled = !isReadOnly;
            ImageEditPostText.IsEnabled = !isReadOnly;

            EnableFormCustomer(!isReadOnly);

            ComboBoxOfferValidity.IsEnabled = !isReadOnly;
            DatePickerOfferValidity.IsEnabled = !isReadOnly;
        }
        private void EnableFormCustomer(bool isEnabled)
        {
            CustomerChooseUserControl.EnableFormCustomer(isEnabled);
            CustomerAddressUserControl.EnableFormCustomer(isEnabled);
            CustomerPersonUserControl.EnableFormCustomer(isEnabled);
        }

		private void HandleCommandBindings()
		{
            #region Command Refresh Project Number

            var commandBindingRefreshNumber = new CommandBinding(
				 CommandRefreshNumber,
				 new ExecutedRoutedEventHandler(
					 CommandRefreshNumber_Executed),
				 new CanExecuteRoutedEventHandler(
					 CommandRefreshNumber_CanExecute));

			this.CommandBindings.Add(commandBindingRefreshNumber);
			ButtonRefreshNumber.Command = CommandRefreshNumber;
            #endregion

            #region Command New Process Project Type

            var commandBindingNewProcessProjectType = new CommandBinding(
				 CommandNewProcessProjectType,
				 new ExecutedRoutedEventHandler(
					 CommandNewProcessProjectType_Executed),
				 new CanExecuteRoutedEventHandler(
					 CommandNewProcessProjectType_CanExecute));

			this.CommandBindings.Add(commandBindingNewProcessProjectType);
			ButtonNewProcessProjectType.Command = CommandNewProcessProjectType;
            #endregion

            #region Command New Project Manager

            var commandBindingNewProjectManager = new CommandBinding(
				 CommandNewProjectManager,
				 new ExecutedRoutedEventHandler(
					 CommandNewProjectManager_Executed),
				 new CanExecuteRoutedEventHandler(
					 CommandNewProjectManager_CanExecute));

			this.CommandBindings.Add(commandBindingNewProjectManager);
			ButtonNewProjectManager.Command = CommandNewProjectManager;
            #endregion

            #region Command New Project Manager 2

            var commandBindingNewProjectManager2 = new CommandBinding(
                 CommandNewProjectManager2,
                 new ExecutedRoutedEventHandler(
                     CommandNewProjectManager2_Executed),
                 new CanExecuteRoutedEventHandler(
                     CommandNewProjectManager2_CanExecute));

            this.CommandBindings.Add(commandBindingNewProjectManager2);
            ButtonNewProjectManager2.Command = CommandNewProjectManager2;
            #endregion

            #region Command New Priority

            var commandBindingNewPriority = new CommandBinding(
                 CommandNewPriority,
                 new ExecutedRoutedEventHandler(
                     CommandNewPriority_Executed),
                 new CanExecuteRoutedEventHandler(
                     CommandNewPriority_CanExecute));

            this.CommandBindings.Add(commandBindingNewPriority);
            ButtonNewPriority.Command = CommandNewPriority;
            #endregion

        }

        #region Command Refresh Project Number
        /// <summary>
        /// Refreshing is disabled in read-only mode and once a number is set, so at most one number
        /// is reserved per form.
        /// </summary>
        private void CommandRefreshNumber_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			try
			{
                e.CanExecute = !_isReadOnly && !_numberAlreadySet;
			}
			catch (Exception ex)
			{
				ex.Log();
			}
        }

		private void CommandRefreshNumber_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
                var client = ComboBoxClient.SelectedItem as Client;
                SetNumber(client);
            }
            catch (Exception ex)
			{
				ex.Log();
			}
		}
        #endregion

        #region Command New Process Project Type
        private void CommandNewProcessProjectType_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
            e.CanExecute = !_isReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ProcessProjectType, "CREATE");
        }

		private void CommandNewProcessProjectType_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var processProjectTypeHandler = new ProcessProjectTypeHandler(_dataCollection);
				processProjectTypeHandler.Owner = _owner;
				processProjectTypeHandler.ShowDialog();

				// The type list is reloaded so the new type appears, then it is selected.
				if (processProjectTypeHandler.Saved)
				{
					SetProcessProjectTypeComboBox();
					ComboBoxProcessProjectType.SelectedItem = processProjectTypeHandler.CurrentStorable;
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}
        #endregion

        #region Command New Project Manager
        private void CommandNewProjectManager_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
            e.CanExecute = !_isReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "CREATE");
        }

        private void CommandNewProjectManager2_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !_isReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "AGENT", "CREATE");
        }

        private void CommandNewProjectManager_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
                CreateNewProjectManager(ComboBoxProjectManager);
            }
            catch (Exception ex)
			{
				ex.Log();
			}
		}

        private void CommandNewProjectManager2_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CreateNewProjectManager(ComboBoxProjectManager2);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens a dialog for a new user person. On save, a history entry is written when history
        /// is enabled. The list is then reloaded and the new person is selected in the given combo
        /// box only.
        /// </summary>
        private void CreateNewProjectManager(ComboBox comboBox)
        {
            var projectManagerHandler = Di.Get<IPersonHandlerManager>().CreateNewPersonHandler(_dataCollection, PersonType.User, null);
            projectManagerHandler.Owner = _owner;
            projectManagerHandler.ShowDialog();

            if (projectManagerHandler.Saved)
            {
                if (projectManagerHandler.CurrentStorable.HistoryEnabled)
                {
                    HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Agent, projectManagerHandler.CurrentStorable);
                }

                SetProcessProjectManagerComboBox(comboBox);
                comboBox.SelectedItem = projectManagerHandler.CurrentStorable;
            }

        }
        #endregion

        #region Command New Priority
        private void CommandNewPriority_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !_isReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Priority, "CREATE");
        }

        private void CommandNewPriority_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var priorityHandler = new PriorityHandler(_dataCollection);
                priorityHandler.Owner = _owner;
                priorityHandler.ShowDialog();

                // The priority list is reloaded, sorted by SortOrder and then Name, and the new
                // priority is selected.
                if (priorityHandler.Saved)
                {
                    SetPriorityComboBox();
                    ComboBoxPriority.SelectedItem = priorityHandler.CurrentStorable;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        /// <summary>
        /// With no client given, the configured default client is used. If that is not in the
        /// user's list, the first entry is selected. An empty list leaves nothing selected, and
        /// validation then reports an invalid client.
        /// </summary>
        private void SelectClient(Client client = null)
		{
			if (client == null)
			{
				client = _dataCollection.Clients[_dataCollection.Configuration.DefaultClientHashcode];
			}

			if (client != null
				&& ComboBoxClient.Items.Contains(client))
			{
				ComboBoxClient.SelectedItem = client;
			}
			else
			{
				if (ComboBoxClient.Items.Count > 0)
				{
					ComboBoxClient.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// Reserves at most one number per form. It does nothing once _numberAlreadySet is true or
		/// when no client is chosen. Afterwards the client box is locked, because the number
		/// belongs to that client's sequence.
		/// </summary>
		private void SetNumber(Client client)
		{
			if (!_numberAlreadySet
				&& client != null)
			{
				var genericNumber = _dataCollection.GenericNumberAssignments.GetGenericNumber(GenericNumberTargetType.ProcessProject, client);
				TextBoxNumber.Text = genericNumber.ReserveNumber();
				_numberAlreadySet = true;
                ComboBoxClient.IsEnabled = false;
			}
		}


		/// <summary>
		/// Collects every failing check rather than stopping at the first one. Messages are
		/// appended to the incoming errorMessage and written back through the ref parameter.
		/// Client, name, customer and first project manager are always required.
		/// </summary>
		private bool FormIsValid(ProcessProject processProject, ref string errorMessage)
		{
			bool formIsValid = true;
			var errorMessageValue = new StringBuilder(errorMessage);

			if (!(ComboBoxClient.SelectedItem is Client))
			{
				formIsValid = false;
				errorMessageValue.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidClient"));
			}

			if (string.IsNullOrEmpty(TextBoxName.Text))
			{
				formIsValid = false;
				errorMessageValue.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidName"));
			}

			// The duplicate check applies only when numbers are user-editable, because generated
			// numbers come from ReserveNumber. Two projects clash only if they have the same
			// number text and their clients resolve to the same generic number assignment, meaning
			// a shared number sequence. The project itself is excluded by its hash code.
			if (_dataCollection.IxriNoSettings.ProcessProjectNumberEditable
                && (processProject != null)
                && _dataCollection.ProcessProjects.Any(p => p.Hashcode != processProject.Hashcode && p.Number == TextBoxNumber.Text
                    && _dataCollection.GenericNumberAssignments.GetGenericNumber(GenericNumberTargetType.ProcessProject, p.Client) == _dataCollection.GenericNumberAssignments.GetGenericNumber(GenericNumberTargetType.ProcessProject, ComboBoxClient.SelectedItem as Client)))
			{
				formIsValid = false;
				errorMessageValue.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidIdentifier"));
			}

			if (CustomerChooseUserControl.SelectedCustomer == null)
			{
				formIsValid = false;
				errorMessageValue.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidCustomer"));
			}

			if (ComboBoxProjectManager.SelectedItem == null)
			{
				formIsValid = false;
				errorMessageValue.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidProjectManager"));
			}

			// Warehouses are required only when temporary warehouse availability calculation is
			// enabled, matching SetRequiredFieldLabels.
			if (_dataCollection.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation)
			{
				if (ComboBoxSourceWarehouse.SelectedItem == null)
				{
					formIsValid = false;
                    errorMessageValue.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidSourceWarehouse"));
				}

				if (ComboBoxTargetWarehouse.SelectedItem == null)
				{
					formIsValid = false;
					errorMessageValue.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTargetWarehouse"));
				}
			}

			errorMessage = errorMessageValue.ToString();

			return formIsValid;
		}

		/// <summary>
		/// Validates the form, then writes every field into the given project. Returns false and
		/// shows the collected error messages in a popup if validation fails, in which case the
		/// project is left unchanged. On success the type and manager combo boxes are re-synced so
		/// the display matches the saved state.
		/// </summary>
		public bool Save(ProcessProject processProject)
		{
			bool saved = false;
			string errorMessage = string.Empty;

			if (FormIsValid(processProject, ref errorMessage))
			{
				processProject.Client = ComboBoxClient.SelectedItem as Client;
				processProject.Name = TextBoxName.Text;

                // A number the user typed counts as already set, so SetNumber below will not
                // reserve a generated one. The placeholder text and empty text do not count.
                // Without this check an editable number would be overwritten by a reserved one.
                if ((_dataCollection.IxriNoSettings.ProcessProjectNumberEditable)
                    && (!string.IsNullOrEmpty(TextBoxNumber.Text))
                    && (TextBoxNumber.Text != _dataCollection.GetTranslation("InfoMessageNumberWillBeGenerated")))
                {
                    _numberAlreadySet = true;
                }

                // This must run before Number is copied from the text box. When no number is set
                // yet, it reserves one from the client's sequence and writes it into
                // TextBoxNumber, so the next line picks it up.
                SetNumber(processProject.Client);

                processProject.Number = TextBoxNumber.Text;

				processProject.Priority = ComboBoxPriority.SelectedItem as Priority;

				// The customer is set first, because the three sub-controls save into
				// processProject.Customer. They are only called when a customer exists.
				processProject.SetCustomer(CustomerChooseUserControl.SelectedCustomer);

                if (processProject.Customer != null)
                {
                    CustomerChooseUserControl.Save(ref processProject);
                    CustomerAddressUserControl.Save(processProject.Customer);
                    CustomerPersonUserControl.Save(processProject.Customer);

                    // The customer is marked dirty explicitly and added once (AddUnique) to the
                    // process person copy table, so repeated saves do not duplicate it.
                    processProject.SetDirty("Customer", true);
                    // add customer to the copy table
                    DataCollection.CurrentInstance.ProcessPersonCopies.AddUnique(processProject.Customer);
                }

                // When nothing is selected, the project's previous offer date and week values are
                // kept rather than cleared.
                if (DatePickerOfferValidity.SelectedDate != null)
                {
                    processProject.OfferAvailabilityDateTime = DatePickerOfferValidity.SelectedDate.Value;
                }

                if (ComboBoxOfferValidity.SelectedItem != null)
                {
                    // Items are the "00" strings built in Initialize, so int.Parse gets, for
                    // example, "06" and yields 6.
                    processProject.OfferAvailabilityWeeks = int.Parse(ComboBoxOfferValidity.SelectedItem as string);
                }

                processProject.SourceWarehouse = ComboBoxSourceWarehouse.SelectedItem as Warehouse;
				processProject.TargetWarehouse = ComboBoxTargetWarehouse.SelectedItem as Warehouse;
				processProject.SetProjectManager(ComboBoxProjectManager.SelectedItem as PersonUser);
                processProject.SetProjectManager2(ComboBoxProjectManager2.SelectedItem as PersonUser);
                processProject.ProcessProjectStatus = ComboBoxProcessProjectStatus.SelectedItem as ProcessProjectStatus;
				processProject.SetProcessProjectType(ComboBoxProcessProjectType.SelectedItem as ProcessProjectType);
				processProject.ProcessProjectTrafficLightStatus = ComboBoxProcessProjectTrafficLightStatus.SelectedItem as ProcessProjectTrafficLightStatus;
				processProject.Details = TextBoxDetails.Text;
				processProject.CostObjectNumber = TextBoxCostObjectNumber.Text;
                processProject.PreText = _preText;
                processProject.PostText = _postText;
                ProcessWorkingDaysUserControl.Save(processProject);

				if (processProject.ProcessProjectType != null)
				{
					if (string.IsNullOrEmpty(processProject.ProcessProjectType.CustomNameAddition))
					{
						processProject.ProcessProjectType.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
					}

					if (!ComboBoxProcessProjectType.Items.Contains(processProject.ProcessProjectType))
					{
						ComboBoxProcessProjectType.Items.Add(processProject.ProcessProjectType);
					}

					ComboBoxProcessProjectType.SelectedItem = processProject.ProcessProjectType;
				}

				if (processProject.ProjectManager != null)
				{
					if (string.IsNullOrEmpty(processProject.ProjectManager.CustomNameAddition))
					{
						processProject.ProjectManager.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
					}

					if (!ComboBoxProjectManager.Items.Contains(processProject.ProjectManager))
					{
						ComboBoxProjectManager.Items.Add(processProject.ProjectManager);
					}

					ComboBoxProjectManager.SelectedItem = processProject.ProjectManager;
				}

                if (processProject.ProjectManager2 != null)
                {
                    if (string.IsNullOrEmpty(processProject.ProjectManager2.CustomNameAddition))
                    {
                        processProject.ProjectManager2.CustomNameAddition = string.Format("{0} ", _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaken"));
                    }

                    if (!ComboBoxProjectManager2.Items.Contains(processProject.ProjectManager2))
                    {
                        ComboBoxProjectManager2.Items.Add(processProject.ProjectManager2);
                    }

                    ComboBoxProjectManager2.SelectedItem = processProject.ProjectManager2;
                }

                saved = true;
			}
			else
			{
				PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, errorMessage, false);
			}

			return saved;
		}

        #region ProcessWorkingDaysUserControl
        /// <summary>
        /// These handlers pass working-day changes from the inner control on to the owner through
        /// this control's events. Exceptions are logged rather than raised.
        /// </summary>
        private void ProcessWorkingDaysUserControl_OnWorkingDaysChanged(object sender, List<WorkingDay> e)
        {
            try
            {
                this.OnWorkingDaysChanged?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ProcessWorkingDaysUserControl_OnDayFactorTypeChanged(object sender, PositionDayFactorType e)
        {
            try
            {
                this.OnDayFactorTypeChanged?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ProcessWorkingDaysUserControl_OnDayFactorChanged(object sender, decimal e)
        {
            try
            {
                this.OnDayFactorChanged?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region PreText
        private void ImageChoosePreText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var handler = new TextBlockChooseHandler(_dataCollection);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    SetPretext(handler.Current);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageNewPreText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var salutationName = CustomerPersonUserControl.GetSalutationNameString();

                // The salutation from the contact person control is passed to the editor.
                // saveInstantly is false, so the block is only stored through this tab's Save.
                TextBlockHandler handler = new TextBlockHandler(_dataCollection, salutationName, saveInstantly: false, saveReferencedStorables: true);
                handler.Exportable = CurrentStorable;
                if (CurrentStorable != null)
                {
                    // The hash code is set before the dialog opens, so a new pre-text is created
                    // under the project-bound key that SetPretext also uses.
                    handler.TextBlock.Hashcode = $"{CurrentStorable.Hashcode}PreText";
                }

                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    SetPretext(handler.TextBlock);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageEditPreText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_preText != null)
                {
                    TextBlockHandler handler = new TextBlockHandler(_dataCollection, _preText, false, saveReferencedStorables: true);
                    handler.Exportable = CurrentStorable;
                    handler.Owner = _owner;
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        SetPretext(handler.TextBlock);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The chosen or edited block is cloned into a new TextBlock, so later changes on this tab
        /// do not touch the source block. When a project is present, the clone gets the hash code
        /// "&lt;project hash&gt;PreText"; for example, "A1" gives "A1PreText". That ties one
        /// pre-text to each project.
        /// </summary>
        private void SetPretext(TextBlock textBlock)
        {
            if (textBlock != null)
            {
                var preText = new TextBlock();
                textBlock.Clone(ref preText);
                _preText = preText;
                if (CurrentStorable != null)
                {
                    _preText.Hashcode = $"{CurrentStorable.Hashcode}PreText";
                }
                TextBoxPreText.IsEnabled = true;
                TextBoxPreText.Text = GetClearedTextBlock(preText.Text);

                // Translations are copied after the clone and after the hash code change, so they
                // attach to the project's own copy.
                TranslationController.CopyTranslations(textBlock, _preText);
            }
        }
        #endregion

        #region PostText
        private void ImageChoosePostText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var handler = new TextBlockChooseHandler(_dataCollection);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    SetPosttext(handler.Current);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageNewPostText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBlockHandler handler = new TextBlockHandler(_dataCollection, saveInstantly: false, saveReferencedStorables: true);
                handler.Exportable = CurrentStorable;
                if (CurrentStorable != null)
                {
                    // The new post-text gets the same project-bound key as in SetPosttext.
                    handler.TextBlock.Hashcode = $"{CurrentStorable.Hashcode}PostText";
                }
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    SetPosttext(handler.TextBlock);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ImageEditPostText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_postText != null)
                {
                    TextBlockHandler handler = new TextBlockHandler(_dataCollection, _postText, false, saveReferencedStorables: true);
                    handler.Exportable = CurrentStorable;
                    handler.Owner = _owner;
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        SetPosttext(handler.TextBlock);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Mirrors SetPretext. The clone gets the hash code "&lt;project hash&gt;PostText", and
        /// translations are copied onto that clone.
        /// </summary>
        private void SetPosttext(TextBlock textBlock)
        {
            if (textBlock != null)
            {
                var postText = new TextBlock();
                textBlock.Clone(ref postText);
                _postText = postText;
                if (CurrentStorable != null)
                {
                    _postText.Hashcode = $"{CurrentStorable.Hashcode}PostText";
                }
                TextBoxPostText.IsEnabled = true;
                TextBoxPostText.Text = GetClearedTextBlock(postText.Text);
                TranslationController.CopyTranslations(textBlock, _postText);
            }
        }

        /// <summary>
        /// Replaces CRLF line breaks with spaces for the single-line preview, for example "A\r\nB"
        /// becomes "A B". Callers make sure the text is not null before calling.
        /// </summary>
        private string GetClearedTextBlock(string input)
        {
            return input.Replace("\r\n", " ");
        }
        #endregion

        #region CustomerForm
        private void CustomerChooseUserControl_OnPersonEdited(object sender, Person person)
        {
            try
            {
                AugmentCustomerForm(person);
                this.OnCustomerChanged?.Invoke(this, person);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CustomerChooseUserControl_OnPersonCreated(object sender, Person person)
        {
            try
            {
                AugmentCustomerForm(person);
                this.OnCustomerChanged?.Invoke(this, person);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CustomerChooseUserControl_OnPersonChoosed(object sender, Person person)
        {
            try
            {
                AugmentCustomerForm(person);
                this.OnCustomerChanged?.Invoke(this, person);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Choosing a contact re-renders the customer controls without resetting the flags, unlike
        /// AugmentCustomerForm. Listeners still receive the change.
        /// </summary>
        private void CustomerChooseUserControl_OnContactChoosed(object sender, Person person)
        {
            try
            {
                CustomerChooseUserControl.RenderFormCustomer(person);
                CustomerAddressUserControl.RenderFormCustomer(person);
                CustomerPersonUserControl.RenderFormCustomer(person);
                this.OnCustomerChanged?.Invoke(this, person);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Hides the flag and return flag before rendering the person into all three customer
        /// controls.
        /// </summary>
        private void AugmentCustomerForm(Person person)
        {
            CustomerChooseUserControl.ShowFlag(false, false);
            CustomerChooseUserControl.ShowReturnFlag(false, false);
            CustomerChooseUserControl.RenderFormCustomer(person);
            CustomerAddressUserControl.RenderFormCustomer(person);
            CustomerPersonUserControl.RenderFormCustomer(person);
        }
        #endregion

        /// <summary>
        /// Raises OnNameChanged on every keystroke so the owner can follow the name.
        /// </summary>
        private void TextBoxName_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.OnNameChanged?.Invoke(this, TextBoxName.Text);
            }
            catch(Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Keeps the date in step with the chosen number of weeks, counted from now. For example,
        /// "04" gives now plus 28 days. Items are the two-digit strings built in Initialize, so
        /// parsing succeeds for them.
        /// </summary>
        private void ComboBoxOfferValidity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                if (ComboBoxOfferValidity.SelectedItem != null)
                {
                    DatePickerOfferValidity.SelectedDate = DateTime.Now.AddDays(double.Parse(ComboBoxOfferValidity.SelectedItem.ToString()) * 7);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
    #endregion
}
