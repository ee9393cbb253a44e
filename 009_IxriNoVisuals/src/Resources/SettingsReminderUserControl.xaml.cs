/*
 * Edits one reminder setting, chosen by its setting name: whether it is active, when it is due
 * (days plus hours), and which users and groups it names. Initialize fills the tag cloud
 * suggestions with group and user display strings, loads the stored entry into the controls, and
 * enables the controls from the checkbox. Save writes the controls back into that same stored
 * entry and passes it to the storing processor. It matches tag cloud selections to users and
 * groups by their display strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Resources
{
    public partial class SettingsReminderUserControl
    {
        #region Members
        private DataCollection _dataCollection;
        private SettingsReminderSettingName _settingName;
        #endregion
        #region Constructor
        public SettingsReminderUserControl()
        {
            InitializeComponent();
        }
        #endregion
        #region Initialization
        /// <summary>
        /// Augment sets the checkbox that Refresh then reads to enable or disable the inputs, so
        /// Refresh has to come last.
        /// </summary>
        public void Initialize(DataCollection dataCollection, SettingsReminderSettingName settingName)
        {
            _dataCollection = dataCollection;
            _settingName = settingName;

            #region Init members
            NumericDueHours.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;
            #endregion

            Translate();
            SetSuggestions();
            Augment();
            Refresh();
        }
        #endregion
        #region Workers
        private void Translate()
        {
            var ct = ControlTranslator.Instance(_dataCollection);
            ct.TranslateLabel(LabelUserGroups, "FormUserGroups");
            ct.TranslateLabel(LabelDueIn, "FormDueIn");
            ct.TranslateLabel(LabelDays, "GridAmountTotalDays");
            ct.TranslateLabel(LabelHours, "TableColumnHours");
        }

        private void SetSuggestions()
        {
            var suggestions = new List<string>();

            // Groups come first, then users, each as its ToString text. Augment and Save identify
            // entries by the same text.
            foreach (var item in _dataCollection.PersonUserGroups)
            {
                suggestions.Add(item.ToString());
            }
            foreach (var item in _dataCollection.PersonUser)
            {
                suggestions.Add(item.ToString());
            }

            CheckboxSettingName.Content = _settingName.DisplayName;

            TagCloud.Initialize(_dataCollection, suggestions);
        }

        /// <summary>
        /// Turns the stored user and group hashcodes back into display strings, dropping any
        /// hashcode that no longer resolves. If no entry exists for this setting name, the controls
        /// keep their defaults.
        /// </summary>
        private void Augment()
        {
            var settingsReminderSettings = _dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == _settingName);

            if (settingsReminderSettings != null)
            {
                var userGroups = new List<string>();
                foreach (var userGroupHashcode in settingsReminderSettings.PersonUserGroupHashcodes)
                {
                    var group = _dataCollection.GetPersonUserGroup(userGroupHashcode);
                    if (group != null)
                    {
                        userGroups.Add(group.ToString());
                    }
                }

                foreach (var person in settingsReminderSettings.PersonUserHashcodes)
                {
                    var user = _dataCollection.GetPersonUser(person);
                    if (user != null)
                    {
                        userGroups.Add(user.ToString());
                    }
                }

                TagCloud.AugmentControl(userGroups);
                CheckboxSettingName.IsChecked = settingsReminderSettings.IsActive;
                // DueIn holds hours, split here into whole days and the remainder: 50.5 gives 2
                // days and 2.5 hours.
                NumericDueDays.Value = Convert.ToInt32(Math.Floor(settingsReminderSettings.DueIn / 24));
                NumericDueHours.Value = settingsReminderSettings.DueIn % 24;
            }
        }

        /// <summary>
        /// Needs an existing entry for the setting name; without one it logs and returns, storing
        /// nothing. The hashcode argument becomes the owner, so calling Save without it sets the
        /// owner to null.
        /// </summary>
        public void Save(string hashcode = null)
        {
            var settingsReminderSettings = _dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == _settingName);
            if (settingsReminderSettings == null)
            {
                ExceptionLog.Log("Setting was null at save. Missing sys_settingsremindersettings entry?");
                return;
            }
            settingsReminderSettings.HasChanged = true;
            settingsReminderSettings.IsActive = CheckboxSettingName.IsChecked.Value;
            // Recombines days and hours into total hours: 2 days and 2.5 hours give 50.5.
            settingsReminderSettings.DueIn = NumericDueDays.Value * 24 + NumericDueHours.Value;
            settingsReminderSettings.OwnerHashcode = hashcode;
            // Both lists are rebuilt from the current selection, so removing a tag removes its
            // user or group.
            settingsReminderSettings.PersonUserHashcodes.Clear();
            settingsReminderSettings.PersonUserGroupHashcodes.Clear();

            // Matching is by display text, so when a text is selected, every user or group showing
            // that text is added.
            foreach (var personUser in _dataCollection.PersonUser)
            {
                if (TagCloud.AlreadySelected.Contains(personUser.ToString()))
                {
                    settingsReminderSettings.PersonUserHashcodes.Add(personUser.Hashcode);
                }
            }

            foreach (var personUserGroup in _dataCollection.PersonUserGroups)
            {
                if (TagCloud.AlreadySelected.Contains(personUserGroup.ToString()))
                {
                    settingsReminderSettings.PersonUserGroupHashcodes.Add(personUserGroup.Hashcode);
                }
            }

            StoringProcessor.HandleStorable(settingsReminderSettings);
        }

        private void CheckboxName_CheckedChanged(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// The tag cloud and the due inputs can be edited only while the reminder is checked as
        /// active.
        /// </summary>
        private void Refresh()
        {
            TagCloud.IsEnabled = CheckboxSettingName.IsChecked.Value;
            NumericDueDays.IsEnabled = CheckboxSettingName.IsChecked.Value;
            NumericDueHours.IsEnabled = CheckboxSettingName.IsChecked.Value;
        }
        #endregion
    }
}
