/*
 * WPF user control that shows the project chosen for a process and copies that choice into a
 * Process. Initialize must run first because it stores the DataCollection that the rights, reset
 * and translation code reads, and it then translates the labels and tooltips and applies the
 * user's rights. The host form sets SelectedProject, checks it with IsValid and writes it with
 * Save.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace CyraRex.Resources {
    /// <summary>
    /// Interaction logic for ProcessHandlerProjectChooseUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerProjectChooseUserControl : UserControl {

        private Window _owner;
        private DataCollection _dataCollection;
        private ProcessType _processType;
        private Project _selectedProject;

        public Project SelectedProject {
            get {
                return _selectedProject;
            }
            set {
                _selectedProject = value;

                // Assigning null keeps whatever text the box already shows.
                if (_selectedProject != null) {
                    this.TextBoxProject.Text = _selectedProject.Name;
                }
            }
        }

        public ProcessHandlerProjectChooseUserControl() {
            InitializeComponent();
        }

        #region methods 

        /// <summary>
        /// Translate runs before CheckUserRights; both depend on dataCollection being set here.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ProcessType processType) {
            _owner = owner;
            _dataCollection = dataCollection;
            _processType = processType;

            Translate(dataCollection, processType);
            CheckUserRights();
        }

        private void Translate(DataCollection dataCollection, ProcessType processType) {
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateLabel(this.LabelProject, "FormProject", null);
            // The text box holds a translated notice until a project is assigned.
            this.TextBoxProject.Text = controlTranslator.TranslateCode("InfoNoticeChooseProject");
            controlTranslator.TranslateToolTipOfButton(this.ImageNewProject, "ToolTipButtonNewProject");
            controlTranslator.TranslateToolTipOfButton(this.ImageEditProject, "ToolTipButtonEditProject");
            controlTranslator.TranslateToolTipOfButton(this.ImageChooseProject, "ToolTipButtonChooseProject");
        }

        public void SetRequiredFieldsLabels(OwnerType ownerType) {
            RequiredFieldValidationController.SetLabelRequiredField(this.LabelProject, ownerType, "Project");
        }

        public void CheckUserRights() {
            // Each button is enabled only when the current user's combined rights bitmask grants
            // CREATE or EDIT on the Project container.
            this.ImageNewProject.IsEnabled = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Project, "CREATE");
            this.ImageEditProject.IsEnabled = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Project, "EDIT");
        }

        /// <summary>
        /// Passing false enables the new and edit buttons whatever the user's rights are; calling
        /// CheckUserRights afterwards applies the rights again.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly) {
            this.TextBoxProject.IsEnabled = !isReadOnly;
            this.ImageChooseProject.IsEnabled = !isReadOnly;
            this.ImageEditProject.IsEnabled = !isReadOnly;
            this.ImageNewProject.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Shows the person's ToString text and enables the label and text box; SelectedProject is
        /// left unchanged.
        /// </summary>
        public void RenderFormProject(Person person) {
            ResetFormProject();

            this.TextBoxProject.Text = person.ToString();
            EnableFormProject(true);
        }

        private void ResetFormProject() {
            EnableFormProject(false);
            this.TextBoxProject.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");
        }

        public void EnableFormProject(bool isEnabled) {
            this.LabelProject.IsEnabled = isEnabled;
            this.TextBoxProject.IsEnabled = isEnabled;
        }
        #endregion

        /// <summary>
        /// isValid starts true; the validation controller can set it to false and add a message to
        /// the builder when the project is required for this owner type and none is selected.
        /// </summary>
        public bool IsValid(OwnerType ownerType, ref StringBuilder errorMessageBuilder) {
            bool isValid = true;
            RequiredFieldValidationController.ValidateRequiredField(this.SelectedProject, ownerType, "Project", ref errorMessageBuilder, ref isValid);
            return isValid;
        }

        /// <summary>
        /// Call only after IsValid succeeds; with SelectedProject null, reading Hashcode throws a
        /// NullReferenceException.
        /// </summary>
        public void Save(ref Process process) {
            process.ProjectHashcode = this.SelectedProject.Hashcode;
            process.Project = this.SelectedProject;
        }
    }
}
