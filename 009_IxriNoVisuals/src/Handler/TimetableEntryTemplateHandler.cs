/*
 * Shows a dialog form for one timetable entry template. The constructor assembles field elements
 * into a generic user control, builds the window from it, and loads an empty template. The fields
 * are a sorting number limited to 0–999, a required name, a category combo box with a New button,
 * a not-needed flag and details. Save validates the form and writes the values back. It then flags
 * the entity as changed, passes it to the storing processor and adds it to the collection's entry
 * templates. The combo box's New command opens a category dialog and refreshes the combo box
 * afterwards.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public class TimetableEntryTemplateHandler : GenericHandler<TimetableEntryTemplate>
    {
        #region Properties and Members

        /// <summary>
        /// Kept as a field so the new-category handler can reload its items after a category is
        /// created.
        /// </summary>
        private ComboBoxGenericUserControlElement _comboboxTimetableCategory;

        #endregion Properties and Members

        /// <summary>
        /// Routed command behind the category combo box's New button. It can only run through the
        /// binding added in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandNewTimeTableCategory = new RoutedCommand();
        public void HandleCommandBindings()
        {
            CommandBinding cb1 = new CommandBinding(CommandNewTimeTableCategory, ButtonNewTimeTableCategory_Executed);
            this.CommandBindings.Add(cb1);
        }

        #region Constructors

        public TimetableEntryTemplateHandler(DataCollection dataCollection)
            : base(dataCollection)
        {
            // The binding is registered before the combo box is wired to the command, so the New
            // button has a handler on this window from the start.
            this.HandleCommandBindings();
            List<IStorableHandlerUserControl<TimetableEntryTemplate>> userControls = new List<IStorableHandlerUserControl<TimetableEntryTemplate>>();
            GenericUserControl<TimetableEntryTemplate> userControl = new GenericUserControl<TimetableEntryTemplate>();
            List<IGenericUserControlElement> userControlElements = new List<IGenericUserControlElement>();
            // The lower and upper bounds limit the sorting number, for example to 0 through 999.
            // The parent timetable template window orders its grid by this value.
            userControlElements.Add(new IntGenericUserControlElement() { BindingPath = "SortingNumber", LabelText = "FormSortingNumber", MaxValue = 999, MinValue = 0 });
            userControlElements.Add(new StringGenericUserControlElement() { BindingPath = "Name", LabelText = "FormName", IsRequired = true });

            this._comboboxTimetableCategory = new ComboBoxGenericUserControlElement() { BindingPath = "TimeTableCategory", LabelText = "FormTimeTableCategory", ItemsSource = Controller.ComboBoxController.CreateNullableSource(this._dataCollection.TimeTableCategories) };
            _comboboxTimetableCategory.SetButtonNew(CommandNewTimeTableCategory);
            userControlElements.Add(_comboboxTimetableCategory);

            userControlElements.Add(new BoolGenericUserControlElement() { BindingPath = "NotNeeded", LabelText = "FormNotNeeded" });
            userControlElements.Add(new TextBoxGenericUserControlElement() { BindingPath = "Details", LabelText = "FormDetails" });
            userControl.BuildUI(userControlElements);
            userControls.Add(userControl);

            this.SizeToContent = System.Windows.SizeToContent.Height;
            this.Width = 400;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.BuildUI(userControls);
            this.Title = this._dataCollection.Configuration.TranslationCollection.GetTranslation("TimeTableTemplateEntry");
            // Loads a fresh template marked as loaded, so the form starts empty. The parent's edit
            // path calls AugmentForm again with the selected entry, replacing it.
            this.AugmentForm(new TimetableEntryTemplate() { IsLoaded = true });
        }

        #endregion Constructors

        #region Methods
        public override bool Save()
        {
            bool saved = false;
            // Nothing is stored unless validation and the generic save both succeed. The return
            // value then tells the caller whether the entry was written.
            if (this.Validate())
            {
                saved = this.SaveGeneric();
                if (saved)
                {
                    // After a successful write-back, the entity is flagged as changed before the
                    // storing processor gets it. It is then added to the collection's entry
                    // templates.
                    this.CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(this.CurrentStorable);
                    this._dataCollection.TimetableEntryTemplates.AddUnique(this.CurrentStorable);
                }
            }

            return saved;
        }

        public override bool Validate()
        {
            return this.ValidateGeneric();
        }

        #endregion Methods
        #region Button Events
        private void ButtonNewTimeTableCategory_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The category dialog is modal and owned by this window. Only when it reports
                // Saved is the combo box reloaded from the current instance's categories, with the
                // new category passed along. Any exception is logged rather than rethrown, so the
                // form stays open.
                TimeTableCategoryHandler handler = new TimeTableCategoryHandler(DataCollection.CurrentInstance);
                handler.Owner = this;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    _comboboxTimetableCategory.RefreshItemsSource(ComboBoxController.CreateNullableSource(DataCollection.CurrentInstance.TimeTableCategories), handler.CurrentStorable);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }
        #endregion Button Events
    }
}
