/*
 * Runs a modal WPF dialog that creates or edits a crew person's contract. The two constructors
 * choose CREATE or EDIT mode and both call Initialize. Initialize resolves a
 * WorkingTimeModelTemplate for the contract and fills the controls through AugmentForm. When the
 * own database is configured (BelvidorOwnConfigured), weekly hours come from per-weekday values on
 * that template, which are written back through WorkingTimeModelClient and AutoMapper. Otherwise
 * the contract's weekly hours and weekday check boxes are edited directly. Save, Apply, Ctrl+S,
 * Ctrl+Enter and the closing prompt all go through Save, which validates the form, copies it into
 * Contract, stores the contract and writes a history entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AutoMapper;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using RenreTra.LocalData.Clients;
using RenreTra.TransferModels.DTOs;
using Microsoft.Extensions.DependencyInjection;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for PersonCrewContractHandler.xaml
    /// </summary>
    public partial class PersonCrewContractHandler : Window
    {
        /// <summary>
        /// Resolved from the own database's service provider only when BelvidorOwnConfigured is
        /// true; it stays null otherwise. Save uses it only inside a branch that checks the same
        /// flag.
        /// </summary>
        private WorkingTimeModelClient _modelClient;
        /// <summary>
        /// Resolved under the same condition as _modelClient; Save uses it to map the template to
        /// WorkingTimeModelDto and the created DTO back to a template.
        /// </summary>
        private IMapper _mapper;
        /// <summary>
        /// CREATE comes from the Person constructor and EDIT from the Contract constructor. After
        /// the first successful save in CREATE mode, Save switches this to EDIT, so a later Apply
        /// or Save records an edit instead of a second creation.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// Holds the translated placeholder that TranslateControl puts into
        /// TextBoxWorkingTimeModel; Initialize then replaces that text when it assigns
        /// CurrentWorkingTimeModel.
        /// </summary>
        private string _textBoxWorkingTimeModelPlaceholder;
        /// <summary>
        /// Backing field of CurrentWorkingTimeModel. Save compares its Hashcode with
        /// Contract.WorkingTimeModelHashcode to decide between creating a new stored model and
        /// updating the existing one.
        /// </summary>
        private WorkingTimeModelTemplate _currentWorkingTimeModel;
        /// <summary>
        /// Remembers the model that was linked to the contract before another template was chosen.
        /// Save deletes its stored record only after the replacement has been created and linked,
        /// then clears this field.
        /// </summary>
        private WorkingTimeModelTemplate _replacedWorkingTimeModel;
        /// <summary>
        /// Read by the select-template CanExecute handler and by Window_Closing, which skips the
        /// save question when it is true.
        /// </summary>
        private bool _isReadOnly;
        /// <summary>
        /// Captured from DataCollection.CurrentInstance in Initialize. Supplies settings, user
        /// rights, the crew lookup, the working time model store and the history context.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Raised by the CurrentWorkingTimeModel setter on every assignment, including null and
        /// re-assignment of the same instance.
        /// </summary>
        public event EventHandler<WorkingTimeModelTemplate> SelectedWorkingTimeModelTemplateChanged;

        /// <summary>
        /// The contract edited by this window. Initialize sets it, AugmentForm(contract, template)
        /// and Save write values into it, and callers can read it after the dialog closes.
        /// </summary>
        public Contract Contract { get; private set; }
        /// <summary>
        /// Set only after Save returns true, whether from Save, Apply or the closing prompt.
        /// Window_Closing uses it to avoid asking again, and callers can read it after ShowDialog
        /// returns.
        /// </summary>
        public bool Saved { get; private set; }

        public bool IsReadOnly
        {
            get
            {
                return this._isReadOnly;
            }
            private set
            {
                this._isReadOnly = value;
            }
        }

        /// <summary>
        /// The setter mirrors the model's Name into TextBoxWorkingTimeModel and raises
        /// SelectedWorkingTimeModelTemplateChanged. TextBoxWorkingTimeModel_TextChanged copies the
        /// box text back into Name, so any text written into the box while a model is current also
        /// renames that model.
        /// </summary>
        public WorkingTimeModelTemplate CurrentWorkingTimeModel
        {
            get { return this._currentWorkingTimeModel; }
            set
            {
                this._currentWorkingTimeModel = value;
                if (this._currentWorkingTimeModel != null)
                {
                    this.TextBoxWorkingTimeModel.Text = _currentWorkingTimeModel?.Name;
                }
                else
                {
                    // Every branch of Initialize assigns this property, so the placeholder shown
                    // by TranslateControl is always replaced, either by the model name or by this
                    // clearing.
                    this.TextBoxWorkingTimeModel.Text = null;
                }

                SelectedWorkingTimeModelTemplateChanged?.Invoke(this, this._currentWorkingTimeModel);
            }
        }

        /// <summary>
        /// These are instance fields, so each window owns its own command objects.
        /// HandleCommandBindings binds Save, Cancel, Apply and SelectWorkingTimeModelTemplate to
        /// handlers and buttons.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandSelectWorkingTimeModelTemplate = new RoutedCommand();
        public RoutedCommand CommandNewWorkingTimeModelTemplate = new RoutedCommand();
        public RoutedCommand CommandRemoveWorkingTimeModelTemplate = new RoutedCommand();
        public RoutedCommand CommandEditWorkingTimeModelTemplate = new RoutedCommand();

        /// <summary>
        /// Create mode: builds a new Contract for the given person. InitializeComponent must run
        /// first because Initialize reads and writes the named controls.
        /// </summary>
        public PersonCrewContractHandler(Person person)
        {
            InitializeComponent();

            var contract = new Contract();
            contract.Person = person;
            this._editMode = EditMode.CREATE;
            this.Initialize(contract);
        }

        /// <summary>
        /// Edit mode for an existing contract; Initialize replaces its Person with the matching
        /// crew record from DataCollection.
        /// </summary>
        public PersonCrewContractHandler(Contract contract)
        {
            InitializeComponent();
            this._editMode = EditMode.EDIT;
            this.Initialize(contract);
        }

        /// <summary>
        /// Steps run in a fixed order: look up the person, set up the numeric and day boxes,
        /// resolve services, bind commands, translate, resolve the working time model, then fill
        /// the form. TranslateControl must run before the model is assigned because the model
        /// setter overwrites the placeholder text it writes.
        /// </summary>
        public async void Initialize(Contract contract) 
        {
            this._dataCollection = IxriNo.DataWarehouse.DataCollection.CurrentInstance;

            if (this._editMode == EditMode.EDIT)
            {
                // Replaces the contract's Person with the instance DataCollection holds under the
                // same Hashcode. ChangeWorkingTimeModelName later reads FirstnameLastname from
                // this instance.
                contract.Person = this._dataCollection.GetPersonCrew(contract.Person.Hashcode);
            }

            this.Contract = contract;
            this.Saved = false;
            // All three numeric boxes use the application-wide DefaultDecimals setting from
            // IxriNoSettings.
            this.NumericUpDownWagePerHour.Decimals = IxriNo.DataWarehouse.DataCollection.CurrentInstance.IxriNoSettings.DefaultDecimals;
            this.NumericUpDownVacationDays.Decimals = IxriNo.DataWarehouse.DataCollection.CurrentInstance.IxriNoSettings.DefaultDecimals;
            this.NumericUpDownTargetRatePaidTime.Decimals = IxriNo.DataWarehouse.DataCollection.CurrentInstance.IxriNoSettings.DefaultDecimals;

            // Each day box gets decimal validation with bounds from decimal.MinValue to
            // decimal.MaxValue, so no narrower range than the decimal type itself is applied.
            IxriNo.DataWarehouse.Controller.ValidationController.EnableTextBoxValidationDecimal(this.TextboxMonday, decimal.MinValue, decimal.MaxValue);
            IxriNo.DataWarehouse.Controller.ValidationController.EnableTextBoxValidationDecimal(this.TextboxTuesday, decimal.MinValue, decimal.MaxValue);
            IxriNo.DataWarehouse.Controller.ValidationController.EnableTextBoxValidationDecimal(this.TextboxWednesday, decimal.MinValue, decimal.MaxValue);
            IxriNo.DataWarehouse.Controller.ValidationController.EnableTextBoxValidationDecimal(this.TextboxThursday, decimal.MinValue, decimal.MaxValue);
            IxriNo.DataWarehouse.Controller.ValidationController.EnableTextBoxValidationDecimal(this.TextboxFriday, decimal.MinValue, decimal.MaxValue);
            IxriNo.DataWarehouse.Controller.ValidationController.EnableTextBoxValidationDecimal(this.TextboxSaturday, decimal.MinValue, decimal.MaxValue);
            IxriNo.DataWarehouse.Controller.ValidationController.EnableTextBoxValidationDecimal(this.TextboxSunday, decimal.MinValue, decimal.MaxValue);

            // Without the own database, the client and mapper stay null and the form uses only the
            // contract's own fields.
            if (this._dataCollection.BelvidorOwnConfigured)
            {
                this._modelClient = this._dataCollection.ServiceProviderOwnDatabase.GetRequiredService<WorkingTimeModelClient>();
                this._mapper = this._dataCollection.ServiceProviderOwnDatabase.GetRequiredService<IMapper>();
            }

            this.HandleCommandBindings();

            // 1. Translate the WPF control
            this.TranslateControl();

            // 2. Evaluate and set working time modle
            if (contract.WorkingTimeModelHashcode != null && this._dataCollection.BelvidorOwnConfigured)
            {
                // A load failure is logged and not rethrown; the finally block still builds a
                // fallback model, so the form always opens with a model in this branch.
                try
                {
                    // If the linked hashcode is not in the store, nothing is loaded here,
                    // CurrentWorkingTimeModel stays null, and the finally block builds a fallback
                    // from the contract.
                    if (this._dataCollection.WorkingTimeModels.Keys.Contains(contract.WorkingTimeModelHashcode))
                    {
                        // EnsureLoaded returns the template stored under the contract's hashcode;
                        // because hashcodes then match, Save updates this record instead of
                        // creating one.
                        CurrentWorkingTimeModel = this._dataCollection.WorkingTimeModels.EnsureLoaded(contract.WorkingTimeModelHashcode);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionLog.Log(ex.ToString());
                }
                finally
                {
                    // Fallback model seeded from the contract: wage, vacation days and target rate
                    // are copied, and every weekday the contract works gets HoursPerDay. For
                    // example, HoursPerDay 8 with Monday to Friday flagged gives 8 on those five
                    // days, while Saturday and Sunday keep the template's defaults.
                    if (this.CurrentWorkingTimeModel == null)
                    {
                        this.CurrentWorkingTimeModel = new WorkingTimeModelTemplate();
                        this.CurrentWorkingTimeModel.WagePerHour = contract.WagePerHour;
                        this.CurrentWorkingTimeModel.VacationDays = contract.VacationDays;
                        this.CurrentWorkingTimeModel.TargetRatePaidTime = contract.TargetRatePaidTime;
                        decimal fallbackHours = contract.HoursPerDay;
                        if (contract.WorkOnMonday)
                            this.CurrentWorkingTimeModel.WorkHoursMonday = fallbackHours;
                        if (contract.WorkOnTuesday)
                            this.CurrentWorkingTimeModel.WorkHoursTuesday = fallbackHours;
                        if (contract.WorkOnWednesday)
                            this.CurrentWorkingTimeModel.WorkHoursWednesday = fallbackHours;
                        if (contract.WorkOnThursday)
                            this.CurrentWorkingTimeModel.WorkHoursThursday = fallbackHours;
                        if (contract.WorkOnFriday)
                            this.CurrentWorkingTimeModel.WorkHoursFriday = fallbackHours;
                        if (contract.WorkOnSaturday)
                            this.CurrentWorkingTimeModel.WorkHoursSaturday = fallbackHours;
                        if (contract.WorkOnSunday)
                            this.CurrentWorkingTimeModel.WorkHoursSunday = fallbackHours;
                    }
                }
            }
            else
            {
                // The contract has no linked model, or the own database is missing. With the own
                // database a blank template is created, seeded from the contract only in EDIT
                // mode, so a new contract starts with an empty template.
                if (this._dataCollection.BelvidorOwnConfigured)
                {
                    this.CurrentWorkingTimeModel = new WorkingTimeModelTemplate();
                    if (this._editMode == EditMode.EDIT)
                    {
                        this.CurrentWorkingTimeModel.WagePerHour = contract.WagePerHour;
                        this.CurrentWorkingTimeModel.VacationDays = contract.VacationDays;
                        this.CurrentWorkingTimeModel.TargetRatePaidTime = contract.TargetRatePaidTime;
                        decimal num = contract.HoursPerDay;
                        if (contract.WorkOnMonday)
                            this.CurrentWorkingTimeModel.WorkHoursMonday = num;
                        if (contract.WorkOnTuesday)
                            this.CurrentWorkingTimeModel.WorkHoursTuesday = num;
                        if (contract.WorkOnWednesday)
                            this.CurrentWorkingTimeModel.WorkHoursWednesday = num;
                        if (contract.WorkOnThursday)
                            this.CurrentWorkingTimeModel.WorkHoursThursday = num;
                        if (contract.WorkOnFriday)
                            this.CurrentWorkingTimeModel.WorkHoursFriday = num;
                        if (contract.WorkOnSaturday)
                            this.CurrentWorkingTimeModel.WorkHoursSaturday = num;
                        if (contract.WorkOnSunday)
                            this.CurrentWorkingTimeModel.WorkHoursSunday = num;
                    }
                }
                else
                {
                    // Without the own database there is no model, and AugmentForm switches the
                    // form to the weekday check box layout.
                    this.CurrentWorkingTimeModel = null;
                }
            }

            // 3. Set content information of other controls.
            this.AugmentForm(contract);
        }

        #region Command Logic

        /// <summary>
        /// Connects each routed command to its handler and to the button that triggers it. Only the
        /// select-template binding has a CanExecute handler.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cbSave = new CommandBinding(this.CommandSave, new ExecutedRoutedEventHandler(this.ButtonSave_Click));
            this.CommandBindings.Add(cbSave);
            this.ButtonSave.Command = this.CommandSave;

            CommandBinding cbCancel = new CommandBinding(this.CommandCancel, new ExecutedRoutedEventHandler(this.ButtonCancel_Click));
            this.CommandBindings.Add(cbCancel);
            this.ButtonCancel.Command = this.CommandCancel;

            CommandBinding cbApply = new CommandBinding(this.CommandApply, new ExecutedRoutedEventHandler(this.ButtonApply_Click));
            this.CommandBindings.Add(cbApply);
            this.ButtonApply.Command = this.CommandApply;

            CommandBinding cbSelectWorkingTimeModelTemplate = new CommandBinding(this.CommandSelectWorkingTimeModelTemplate,
                                                                 new ExecutedRoutedEventHandler(CommandSelectWorkingTimeModelTemplate_Executed),
                                                                 new CanExecuteRoutedEventHandler(CommandSelectWorkingTimeModelTemplate_CanExecute));
            this.CommandBindings.Add(cbSelectWorkingTimeModelTemplate);
            this.ImageNewWorkingTimeModel.Command = this.CommandSelectWorkingTimeModelTemplate;

            // Ctrl+S applies and keeps the window open, Ctrl+Enter saves and closes, and Escape
            // cancels through Close, which still runs the closing prompt.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, this.CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
        }

        /// <summary>
        /// The template chooser is enabled only when the window is not read-only and the current
        /// user holds the EDIT right on the CrewContract container.
        /// </summary>
        private void CommandSelectWorkingTimeModelTemplate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this._isReadOnly == false && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, DataWarehouse.Models.UserRightContainer.CrewContract, "EDIT");
        }

        /// <summary>
        /// Opens the chooser modally. On confirmation, the form works on a new template filled by
        /// SelectedObject.Clone rather than on the chosen object. Any exception is logged and the
        /// dialog stays open.
        /// </summary>
        private void CommandSelectWorkingTimeModelTemplate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var handler = new WorkingTimeModelTemplateChooseHandler(this._dataCollection);
                handler.Owner = this;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    // The current model is remembered when it is the one linked to the contract.
                    // Save removes its stored record once the chosen copy has been created.
                    if (_currentWorkingTimeModel.Hashcode == this.Contract.WorkingTimeModelHashcode)
                        this._replacedWorkingTimeModel = _currentWorkingTimeModel;
                    // Assigning a blank template before the clone raises
                    // SelectedWorkingTimeModelTemplateChanged once for that blank instance and
                    // once more for the clone.
                    CurrentWorkingTimeModel = new WorkingTimeModelTemplate();
                    // The contract keeps its link until Save. A chosen copy of another template has a
                    // different hashcode, so the next Save creates a fresh model.

                    WorkingTimeModelTemplate model = new WorkingTimeModelTemplate();
                    // Clone fills the new instance passed by ref; the chosen template is not
                    // assigned to the form directly.
                    handler.SelectedObject.Clone(ref model);

                    CurrentWorkingTimeModel = model;
                }

                // Also runs when the chooser was cancelled. It pushes the current model's week
                // total, vacation days, wage and target rate into Contract right away, before any
                // Save.
                this.AugmentForm(this.Contract, this.CurrentWorkingTimeModel);
            }
            catch (Exception ex)
            {
                DataWarehouse.Controller.ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Keeps the model's Name in step with the box, whether the user typed the text or code set
        /// it. Nothing is stored while there is no model.
        /// </summary>
        private void TextBoxWorkingTimeModel_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.CurrentWorkingTimeModel != null)
            {
                this.CurrentWorkingTimeModel.Name = ((TextBox)sender).Text;
            }
        }

        #endregion

        #region Control Logic

        /// <summary>
        /// Initializes the culture, then sets the window title, labels and buttons from translation
        /// keys through the shared ControlTranslator instance.
        /// </summary>
        private void TranslateControl()
        {
            CultureControls.InitializeCulture(DataCollection.CurrentInstance);
            var translator = IxriNo.Visuals.Controller.ControlTranslator.Instance(DataCollection.CurrentInstance);

            // 1. Translate Window Title
            translator.TranslateWindow(this, "PersonCrewContractHandlerTitle");

            // 3. Translate Labels
            translator.TranslateLabel(this.LabelName, "FormName");
            translator.TranslateLabel(this.LabelCommentary, "FormPersonComment");
            translator.TranslateLabel(this.LabelStart, "FormStart");
            translator.TranslateLabel(this.LabelEnd, "FormEnd");
            translator.TranslateLabel(this.LabelHoursPerWeek, "FormHoursPerWeek");
            translator.TranslateLabel(this.LabelVacationDays, "FormVacationDays");
            translator.TranslateLabel(this.LabelWagePerHour, "FormWagePerHour");
            translator.TranslateLabel(this.LabelTargetRatePaidTime, "FormTargetRatePaidTime");
            // The third argument is a second translation key, used as the tooltip for the template
            // label.
            translator.TranslateLabel(this.LabelWorkingTimeModelTemplate, "FormWorkingTimeModel", "ToolTipWorkingTimeModelTextBox");

            // Cached in a field and shown in the template box until Initialize assigns the model.
            this._textBoxWorkingTimeModelPlaceholder = translator.TranslateCode("PlaceholderChooseWorkingTimeModel");
            this.TextBoxWorkingTimeModel.Text = this._textBoxWorkingTimeModelPlaceholder;

            translator.TranslateLabel(this.LabelWorkingHours, "FormWorkingDays");
            translator.TranslateLabel(this.LabelMonday, "Monday");
            translator.TranslateLabel(this.LabelTuesday, "Tuesday");
            translator.TranslateLabel(this.LabelWednesday, "Wednesday");
            translator.TranslateLabel(this.LabelThursday, "Thursday");
            translator.TranslateLabel(this.LabelFriday, "Friday");
            translator.TranslateLabel(this.LabelSaturday, "Saturday");
            translator.TranslateLabel(this.LabelSunday, "Sunday");

            translator.TranslateLabel(this.LabelWorkingDays, "FormWorkingDays");
            translator.TranslateLabel(this.LabelWorkingDaysMonday, "Monday");
            translator.TranslateLabel(this.LabelWorkingDaysTuesday, "Tuesday");
            translator.TranslateLabel(this.LabelWorkingDaysWednesday, "Wednesday");
            translator.TranslateLabel(this.LabelWorkingDaysThursday, "Thursday");
            translator.TranslateLabel(this.LabelWorkingDaysFriday, "Friday");
            translator.TranslateLabel(this.LabelWorkingDaysSaturday, "Saturday");
            translator.TranslateLabel(this.LabelWorkingDaysSunday, "Sunday");

            // 4. Translate Buttons
            translator.TranslateButton(this.ButtonSave, "ButtonSave");
            translator.TranslateButton(this.ButtonApply, "ButtonApply");
            translator.TranslateButton(this.ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Fills the controls from a contract. With a model and the own database, the day boxes and
        /// week total come from the model. Otherwise the per-day hours grid is collapsed, the
        /// weekday check boxes are shown, week hours become editable, the template box becomes
        /// read-only and the chooser image is disabled.
        /// </summary>
        private void AugmentForm(Contract contract)
        {
            // Title
            this.TextBoxName.Text = contract.Name;
            
            // Commentary
            this.TextBoxCommentary.Text = contract.Commentary;
            
            // Dates
            this.DatePickerStart.SelectedDate = contract.Start;
            this.DatePickerEnd.SelectedDate = contract.End;

            // VacationDays
            this.NumericUpDownVacationDays.Value = contract.VacationDays;
            
            // WagePerHour
            this.NumericUpDownWagePerHour.Value = contract.WagePerHour;
            
            // TargetRatePaidTime
            this.NumericUpDownTargetRatePaidTime.Value = contract.TargetRatePaidTime;

            if (this.CurrentWorkingTimeModel != null && this._dataCollection.BelvidorOwnConfigured)
            {
                // N2 formats with two decimals and the culture's separators, so a total of 37.5 is
                // shown as 37.50.
                this.TextBoxHoursPerWeek.Text = this.CurrentWorkingTimeModel.GetTotalWorkingHours().ToString("N2");
                this.TextboxMonday.Text = this.CurrentWorkingTimeModel.WorkHoursMonday.ToString("N2");
                this.TextboxTuesday.Text = this.CurrentWorkingTimeModel.WorkHoursTuesday.ToString("N2");
                this.TextboxWednesday.Text = this.CurrentWorkingTimeModel.WorkHoursWednesday.ToString("N2");
                this.TextboxThursday.Text = this.CurrentWorkingTimeModel.WorkHoursThursday.ToString("N2");
                this.TextboxFriday.Text = this.CurrentWorkingTimeModel.WorkHoursFriday.ToString("N2");
                this.TextboxSaturday.Text = this.CurrentWorkingTimeModel.WorkHoursSaturday.ToString("N2");
                this.TextboxSunday.Text = this.CurrentWorkingTimeModel.WorkHoursSunday.ToString("N2");
            }
            else
            {
                this.TextBoxHoursPerWeek.IsReadOnly = false;
                this.TextBoxWorkingTimeModel.IsReadOnly = true;
                this.ImageNewWorkingTimeModel.IsEnabled = false;
                this.GridWorkHours.Visibility = Visibility.Collapsed;
                this.GridWorkDays.Visibility = Visibility.Visible;

                this.TextBoxHoursPerWeek.Text = contract.HoursPerWeek.ToString("N2");
                // Reads from this.Contract rather than the parameter. In Initialize, Contract has
                // already been set to the same object, so both refer to one contract.
                this.CheckBoxMonday.IsChecked = this.Contract.WorkOnMonday;
                this.CheckBoxTuesday.IsChecked = this.Contract.WorkOnTuesday;
                this.CheckBoxWednesday.IsChecked = this.Contract.WorkOnWednesday;
                this.CheckBoxThursday.IsChecked = this.Contract.WorkOnThursday;
                this.CheckBoxFriday.IsChecked = this.Contract.WorkOnFriday;
                this.CheckBoxSaturday.IsChecked = this.Contract.WorkOnSaturday;
                this.CheckBoxSunday.IsChecked = this.Contract.WorkOnSunday;
            }
        }

        /// <summary>
        /// Called after a template is chosen; a null template changes nothing. It writes the
        /// template's week total, vacation days, wage and target rate into the contract and the
        /// controls. The day boxes are read from CurrentWorkingTimeModel, which is the template
        /// passed by the only caller.
        /// </summary>
        private void AugmentForm(Contract contract, WorkingTimeModelTemplate workingTimeModelTemplate)
        {
            if (workingTimeModelTemplate != null)
            {
                contract.HoursPerWeek = workingTimeModelTemplate.GetTotalWorkingHours();
                this.TextBoxHoursPerWeek.Text = contract.HoursPerWeek.ToString("N2");

                // VacationDays
                this.NumericUpDownVacationDays.Value = contract.VacationDays = workingTimeModelTemplate.VacationDays;

                // WagePerHour
                this.NumericUpDownWagePerHour.Value = contract.WagePerHour = workingTimeModelTemplate.WagePerHour;

                // TargetRatePaidTime
                this.NumericUpDownTargetRatePaidTime.Value = contract.TargetRatePaidTime = workingTimeModelTemplate.TargetRatePaidTime;

                this.TextboxMonday.Text = this.CurrentWorkingTimeModel.WorkHoursMonday.ToString("N2");
                this.TextboxTuesday.Text = this.CurrentWorkingTimeModel.WorkHoursTuesday.ToString("N2");
                this.TextboxWednesday.Text = this.CurrentWorkingTimeModel.WorkHoursWednesday.ToString("N2");
                this.TextboxThursday.Text = this.CurrentWorkingTimeModel.WorkHoursThursday.ToString("N2");
                this.TextboxFriday.Text = this.CurrentWorkingTimeModel.WorkHoursFriday.ToString("N2");
                this.TextboxSaturday.Text = this.CurrentWorkingTimeModel.WorkHoursSaturday.ToString("N2");
                this.TextboxSunday.Text = this.CurrentWorkingTimeModel.WorkHoursSunday.ToString("N2");
            }
        }

        /// <summary>
        /// Closes only when Save returns true. After failed validation Save has already shown its
        /// popup, and an exception is logged; in both cases the window stays open.
        /// </summary>
        private async void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (await this.Save())
                {
                    this.Saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex.ToString());
            }

        }

        /// <summary>
        /// Like Save but keeps the window open. Setting Saved stops the closing prompt from asking
        /// again, and because Save has switched to EDIT mode, a repeated Apply records an edit.
        /// </summary>
        private async void ButtonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (await this.Save())
                {
                    this.Saved = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Close raises Window_Closing, which may still ask whether to save.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex.ToString());
            }

        }

        /// <summary>
        /// Validates the form, copies name, commentary and dates, then fills the rest either from
        /// the working time model or from the plain controls, and finally stores the contract and
        /// writes history. It returns false on invalid input or when the created model maps to
        /// null. Exceptions from the client calls propagate to the caller.
        /// </summary>
        public async Task<bool> Save()
        {
            bool savedSuccessfully = false;

            string errorMessage = string.Empty;
            if (this.FormIsValid(ref errorMessage))
            {
                this.Contract.Name = TextBoxName.Text;
                this.Contract.Commentary = TextBoxCommentary.Text;
                this.Contract.Start = this.DatePickerStart.SelectedDate;
                this.Contract.End = this.DatePickerEnd.SelectedDate;

                // Model branch: each numeric box value is written to both the model and the
                // contract, and each day box is parsed with ToDecimal into the model.
                if (this.CurrentWorkingTimeModel != null && this._dataCollection.BelvidorOwnConfigured)
                {
                    this.CurrentWorkingTimeModel.VacationDays = this.Contract.VacationDays = this.NumericUpDownVacationDays.Value;
                    this.CurrentWorkingTimeModel.WagePerHour = this.Contract.WagePerHour = this.NumericUpDownWagePerHour.Value;
                    this.CurrentWorkingTimeModel.TargetRatePaidTime = this.Contract.TargetRatePaidTime = this.NumericUpDownTargetRatePaidTime.Value;

                    this.CurrentWorkingTimeModel.WorkHoursMonday = this.TextboxMonday.Text.ToDecimal();
                    this.CurrentWorkingTimeModel.WorkHoursTuesday = this.TextboxTuesday.Text.ToDecimal();
                    this.CurrentWorkingTimeModel.WorkHoursWednesday = this.TextboxWednesday.Text.ToDecimal();
                    this.CurrentWorkingTimeModel.WorkHoursThursday = this.TextboxThursday.Text.ToDecimal();
                    this.CurrentWorkingTimeModel.WorkHoursFriday = this.TextboxFriday.Text.ToDecimal();
                    this.CurrentWorkingTimeModel.WorkHoursSaturday = this.TextboxSaturday.Text.ToDecimal();
                    this.CurrentWorkingTimeModel.WorkHoursSunday = this.TextboxSunday.Text.ToDecimal();
                    this.Contract.HoursPerWeek = this.CurrentWorkingTimeModel.GetTotalWorkingHours();

                    // An unnamed model gets a generated name. For the contract name Season and a
                    // person whose FirstnameLastname is X, the name becomes X - Season.
                    if (string.IsNullOrEmpty(this.CurrentWorkingTimeModel.Name))
                    {
                        this.ChangeWorkingTimeModelName();
                    }

                    // The DTO is mapped before the hashcode check and sent to either CreateAsync
                    // or UpdateAsync.
                    var model = _mapper.Map<WorkingTimeModelDto>(this.CurrentWorkingTimeModel);
                    // A differing hashcode means a new or cloned template, or a contract without a
                    // link, so a new record is created. A matching hashcode means the linked model
                    // is updated in place.
                    if(this._currentWorkingTimeModel.Hashcode != this.Contract.WorkingTimeModelHashcode)
                    {
                        
                        WorkingTimeModelDto createResult = await _modelClient.CreateAsync(model);
                        WorkingTimeModelTemplate result = _mapper.Map<WorkingTimeModelTemplate>(createResult);
                        // A null mapping result ends Save with false before the contract is
                        // stored. Name, dates and amounts have already been copied into Contract
                        // in memory at that point.
                        if (result != null)
                        {
                            // The new model is added locally and linked before the replaced one is
                            // deleted, so the contract never points at a removed record.
                            this._dataCollection.WorkingTimeModels.Add(result);
                            this.Contract.WorkingTimeModelHashcode = result.Hashcode;
                            if (this._replacedWorkingTimeModel != null)
                            {
                                await _modelClient.DeleteAsync(this._replacedWorkingTimeModel.Hashcode);
                                this._replacedWorkingTimeModel = null;
                            }
                        }
                        else
                        {
                            // Storing and history are skipped, and the callers leave Saved
                            // unchanged.
                            return false;
                        }
                    }
                    else
                    {
                        await _modelClient.UpdateAsync(model);
                    }

                    // Recomputed after the remote call, and every weekday with hours above zero is
                    // flagged as worked. For example, Monday to Friday at 8 and Saturday at 0
                    // gives WorkOnSaturday false and HoursPerWeek from GetTotalWorkingHours.
                    this.Contract.HoursPerWeek = this.CurrentWorkingTimeModel.GetTotalWorkingHours();
                    this.Contract.WorkOnMonday = this.CurrentWorkingTimeModel.WorkHoursMonday > 0.0M;
                    this.Contract.WorkOnTuesday = this.CurrentWorkingTimeModel.WorkHoursTuesday > 0.0M;
                    this.Contract.WorkOnWednesday = this.CurrentWorkingTimeModel.WorkHoursWednesday > 0.0M;
                    this.Contract.WorkOnThursday = this.CurrentWorkingTimeModel.WorkHoursThursday > 0.0M;
                    this.Contract.WorkOnFriday = this.CurrentWorkingTimeModel.WorkHoursFriday > 0.0M;
                    this.Contract.WorkOnSaturday = this.CurrentWorkingTimeModel.WorkHoursSaturday > 0.0M;
                    this.Contract.WorkOnSunday = this.CurrentWorkingTimeModel.WorkHoursSunday > 0.0M;
                }
                else
                {
                    // Without a model, every value comes straight from the controls, and weekly
                    // hours are parsed from the free-text total box.
                    this.Contract.VacationDays = this.NumericUpDownVacationDays.Value;
                    this.Contract.WagePerHour = this.NumericUpDownWagePerHour.Value;
                    this.Contract.TargetRatePaidTime = this.NumericUpDownTargetRatePaidTime.Value;
                    this.Contract.HoursPerWeek = this.TextBoxHoursPerWeek.Text.ToDecimal();
                    this.Contract.WorkOnMonday = this.CheckBoxMonday.IsChecked.Value;
                    this.Contract.WorkOnTuesday = this.CheckBoxTuesday.IsChecked.Value;
                    this.Contract.WorkOnWednesday = this.CheckBoxWednesday.IsChecked.Value;
                    this.Contract.WorkOnThursday = this.CheckBoxThursday.IsChecked.Value;
                    this.Contract.WorkOnFriday = this.CheckBoxFriday.IsChecked.Value;
                    this.Contract.WorkOnSaturday = this.CheckBoxSaturday.IsChecked.Value;
                    this.Contract.WorkOnSunday = this.CheckBoxSunday.IsChecked.Value;
                }

                // A new contract is marked not stored before HandleStorable, and a created entry
                // is written to history. The switch to EDIT routes the next Apply through the
                // edited path.
                if (this._editMode == EditMode.CREATE)
                {
                    this.Contract.IsStored = false;

                    DataWarehouse.Controller.StoringProcessor.HandleStorable(this.Contract);

                    DataWarehouse.Controller.HistoryHandlerController.CreateHistoryCreated(this._dataCollection, HistoryParticipatorType.Contract, this.Contract);
                    this._editMode = EditMode.EDIT;
                }
                else
                {
                    // An existing contract is flagged as changed before HandleStorable, followed
                    // by an edited entry in history.
                    this.Contract.HasChanged = true;

                    DataWarehouse.Controller.StoringProcessor.HandleStorable(this.Contract);
                    DataWarehouse.Controller.HistoryHandlerController.CreateHistoryEdited(this._dataCollection, HistoryParticipatorType.Contract, this.Contract);
                }

                savedSuccessfully = true;
            }
            else
            {
                // Shows every collected validation message in one popup, and Save returns false.
                PopupControls.ShowValidationErrorPopup(this, DataCollection.CurrentInstance, errorMessage, false);
            }

            return savedSuccessfully;
        }

        /// <summary>
        /// Builds the name from the person's FirstnameLastname, a dash and the contract name from
        /// the text box, then shows it. The TextChanged handler writes the same value back into the
        /// model.
        /// </summary>
        private void ChangeWorkingTimeModelName()
        {
            this.CurrentWorkingTimeModel.Name = this.Contract.Person.FirstnameLastname + " - " + this.TextBoxName.Text;
            this.TextBoxWorkingTimeModel.Text = this.CurrentWorkingTimeModel.Name;
        }

        /// <summary>
        /// Runs every check and collects one translated line per failure in errorMessage; it
        /// returns false if any check fails. The name must be non-empty and a start date must be
        /// set. An end date is optional, but if present it must fall strictly after the start, so
        /// equal dates fail.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;
            var result = new System.Text.StringBuilder();

            if (string.IsNullOrEmpty(this.TextBoxName.Text))
            {
                isValid = false;
                result.AppendLine(IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            if (!this.DatePickerStart.SelectedDate.HasValue)
            {
                isValid = false;
                result.AppendLine(IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidStartDate"));
            }

            // The end date is compared only when both dates are set; a missing end date passes.
            if (this.DatePickerEnd.SelectedDate.HasValue && this.DatePickerStart.SelectedDate.HasValue && this.DatePickerEnd.SelectedDate.Value <= this.DatePickerStart.SelectedDate.Value)
            {
                isValid = false;
                result.AppendLine(IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageDateEndBeforeStart"));
            }

            errorMessage = result.ToString();
            return isValid;
        }

        #endregion

        #region Event

        /// <summary>
        /// On leaving a day box, the week total display is recomputed as a float sum of the seven
        /// boxes. For example, 8, 8, 8, 8, 6, 0 and 0 give 38.00. This changes only the display;
        /// Save recomputes the total from the model.
        /// </summary>
        private void TextboxLostFocus(object sender, RoutedEventArgs e)
        {
            List<float> source2 = new List<float>()
            {
                this.TextboxMonday.Text.ToFloat(),
                this.TextboxTuesday.Text.ToFloat(),
                this.TextboxWednesday.Text.ToFloat(),
                this.TextboxThursday.Text.ToFloat(),
                this.TextboxFriday.Text.ToFloat(),
                this.TextboxSaturday.Text.ToFloat(),
                this.TextboxSunday.Text.ToFloat()
            };
            this.TextBoxHoursPerWeek.Text = source2.Sum().ToString("N2");
        }

        /// <summary>
        /// Recomputes the same float total on focus, then selects the box text so typing replaces
        /// the old value.
        /// </summary>
        private void Textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            List<float> source2 = new List<float>()
            {
                this.TextboxMonday.Text.ToFloat(),
                this.TextboxTuesday.Text.ToFloat(),
                this.TextboxWednesday.Text.ToFloat(),
                this.TextboxThursday.Text.ToFloat(),
                this.TextboxFriday.Text.ToFloat(),
                this.TextboxSaturday.Text.ToFloat(),
                this.TextboxSunday.Text.ToFloat()
            };
            this.TextBoxHoursPerWeek.Text = source2.Sum().ToString("N2");
            textBox?.SelectAll();
        }

        /// <summary>
        /// Stops the splash screen and brings this window to the front once it has loaded; errors
        /// are only logged.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception ex)
            {
                DataWarehouse.Controller.ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Returns activation to the owner window, if one is set, after this window closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // 4. Focus the parent window
                if (this.Owner != null)
                    this.Owner.Activate();
            }
            catch (Exception ex)
            {
                DataWarehouse.Controller.ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Asks only when both Save and Apply can execute, the user wants the question, nothing has
        /// been saved yet and the window is not read-only. Yes saves and closes again, and because
        /// Saved is then true the second close asks nothing. No closes without saving, and Cancel
        /// keeps the window open.
        /// </summary>
        private async void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Check whether document has to be saved.
                if (CommandSave.CanExecute(null, null) == true
                    && CommandApply.CanExecute(null, null) == true
                    && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing 
                    && this.Saved == false
                    && this.IsReadOnly == false)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this,
                                                              DataCollection.CurrentInstance.Configuration,
                                                              DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                                              DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
                    {
                        // The close is cancelled before the await and done again once the save
                        // succeeded; it is queued, since Save may finish while this handler runs.
                        e.Cancel = true;
                        // If Save returns false, the cancelled close stands and the window stays
                        // open with the validation popup.
                        if (await this.Save())
                        {
                            Saved = true;
                            this.Dispatcher.BeginInvoke(new Action(this.Close));
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open without saving.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DataWarehouse.Controller.ExceptionLog.Log(ex);
            }
        }

        #endregion
    }
}
