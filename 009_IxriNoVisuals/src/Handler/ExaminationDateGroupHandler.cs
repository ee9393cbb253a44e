/*
 * Builds the edit window for an ExaminationDateGroup. The fields are name, category, an interval
 * in days, start and end times, and a tag cloud that suggests person user groups and person users.
 * The category combo box drives a handler that shows the two time rows only for the Person
 * category and collapses them otherwise. Save validates, then calls InsertReminderSetting on the
 * current record before SaveGeneric. On success it stores the record and adds it to
 * ExaminationDateGroups.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Handler
{
    public class ExaminationDateGroupHandler : GenericHandler<ExaminationDateGroup>
    {
        /// <summary>
        /// The time elements are kept in fields so that ExaminationDateGroupTypeChanged can change
        /// their visibility after construction.
        /// </summary>
        private TimeGenericUserControlElement _genericStartTime;
        private TimeGenericUserControlElement _genericEndTime;


        public ExaminationDateGroupHandler(DataWarehouse.DataCollection dataCollection) : base(dataCollection)
        {

            List<Models.IStorableHandlerUserControl<ExaminationDateGroup>> UIElements = new List<Models.IStorableHandlerUserControl<ExaminationDateGroup>>();

            GenericUserControl<ExaminationDateGroup> genericControl = new();

            List<IGenericUserControlElement> elements = new List<IGenericUserControlElement>();

            elements.Add(new StringGenericUserControlElement() { BindingPath = "Name", LabelText = "FormName", IsRequired = true, });

            var comboBoxCategory = new ComboBoxGenericUserControlElement()
            {
                BindingPath = "ExaminationDateGroupType",
                LabelText = "FormCategory",
                ItemsSource = StaticTranslatableEnumCollection<ExaminationDateGroupType>.GetObjects(),
                Value = ExaminationDateGroupType.Article
            };

            // The handler is attached before the element goes into the list. It is what links the
            // Person category to the visibility of the time rows.
            comboBoxCategory.SetSelectionChanged(ExaminationDateGroupTypeChanged);

            elements.Add(comboBoxCategory);
            // Interval days are limited to the range 0 to 10,000.
            elements.Add(new IntGenericUserControlElement() { BindingPath = "IntervalDays", LabelText = "FormIntervalDays", MinValue = 0, MaxValue = 10_000 });

            List<string> hoursTimeCollection = new List<string>();
            List<string> minutesOrQuarterHoursTimeCollection;

            // ToString("00") pads to two digits, for example 7 becomes "07", so the hour list runs
            // from "00" to "23" in 24 entries.
            for (int i = 0; i < 24; i++)
                hoursTimeCollection.Add(i.ToString("00"));

            minutesOrQuarterHoursTimeCollection = new List<string>();

            // The list holds every minute from "00" to "59", 60 entries. The start and end
            // elements share this same list instance.
            for (int i = 0; i < 60; i++)
                minutesOrQuarterHoursTimeCollection.Add(i.ToString("00"));

            _genericStartTime = new TimeGenericUserControlElement() { BindingPath = "StartTime", LabelText = "FormTimeStart", ItemsSourceComboBox1 = hoursTimeCollection, ItemsSourceComboBox2 = minutesOrQuarterHoursTimeCollection };
            elements.Add(_genericStartTime);
            _genericEndTime = new TimeGenericUserControlElement() { BindingPath = "EndTime", LabelText = "LabelTimeEnd", ItemsSourceComboBox1 = hoursTimeCollection, ItemsSourceComboBox2 = minutesOrQuarterHoursTimeCollection };
            elements.Add(_genericEndTime);

            List<string> personUserCollection = new List<string>();

            // Groups are added before users, each by its ToString text, and duplicate texts are
            // not filtered out.
            foreach (var personUserGroup in _dataCollection.PersonUserGroups)
                personUserCollection.Add(personUserGroup.ToString());
            foreach (var personUser in _dataCollection.PersonUser)
                personUserCollection.Add(personUser.ToString());

            elements.Add(new TagCloudGenericUserControlElement()
            {
                BindingPath = "",
                LabelText = "ReminderExaminationDate",
                DataCollection = dataCollection,
                Suggestions = personUserCollection,
            });

            genericControl.BuildUI(elements);
            UIElements.Add(genericControl);
            this.SizeToContent = System.Windows.SizeToContent.Height;
            this.Width = 750;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            BuildUI(UIElements);
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExaminationDateGroup");
            // Runs after BuildUI, with a new ExaminationDateGroup whose only preset is IsLoaded.
            AugmentForm(new ExaminationDateGroup() { IsLoaded = true });
        }

        public void ExaminationDateGroupTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // If SelectedItem is null, unboxing it to the enum throws. The catch below logs
                // the exception and leaves visibility as it was.
                ExaminationDateGroupType type = (ExaminationDateGroupType)((ComboBox)sender).SelectedItem;

                if (type == ExaminationDateGroupType.Person)
                {
                    _genericStartTime.Visibility = Visibility.Visible;
                    _genericEndTime.Visibility = Visibility.Visible;
                }
                else
                {
                    _genericStartTime.Visibility = Visibility.Collapsed;
                    _genericEndTime.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public override bool Save()
        {
            bool success = false;

            if (Validate())
            {
                // This runs before SaveGeneric, so it has already taken effect even when
                // SaveGeneric then returns false.
                CurrentStorable.InsertReminderSetting(_dataCollection);
                success = SaveGeneric();
                if (success)
                {
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);
                    _dataCollection.ExaminationDateGroups.AddUnique(CurrentStorable);
                }

            }

            return success;
        }

        public override bool Validate()
        {
            return ValidateGeneric();
        }
    }
}
