/*
 * Edits which person users and person user groups are attached to the reminder settings of the
 * target object, looked up by the target's Hashcode. The tag cloud works with display strings:
 * AugmentForm turns stored hashcodes into ToString names, and Save matches the selected names
 * against all known users and groups to rebuild the hashcode lists, then marks the settings
 * changed and hands them to the storing processor. DataCollection must be set before AugmentForm
 * or Save runs. Value and BindingPath are not used by either.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using System.Linq;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for TagCloudGenericUserControlElement.xaml
    /// </summary>
    public partial class TagCloudGenericUserControlElement : UserControl, IGenericUserControlElement<string>
    {
        public TagCloudGenericUserControlElement()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the data collection.
        /// </summary>
        /// <value>
        /// The data collection.
        /// </value>
        public DataCollection DataCollection
        {
            // Forwards to the inner tag cloud; there is no separate field.
            get => TagCloud.DataCollection;
            set => TagCloud.DataCollection = value;
        }

        /// <summary>
        /// Gets or sets the suggestions.
        /// </summary>
        /// <value>
        /// The suggestions.
        /// </value>
        public List<string> Suggestions
        {
            get => TagCloud.Suggestions;
            set => TagCloud.Suggestions = value;
        }

        ///<inheritdoc/>
        public double LabelWidth { get; set; } = 500;

        ///<inheritdoc/>
        public string LabelText { get; set; }
        ///<inheritdoc/>
        public string BindingPath { get; set; }
        ///<inheritdoc/>
        public string Value { get; set; }
        ///<inheritdoc/>
        public bool IsRequired => false;

        ///<inheritdoc/>
        public void AugmentForm(object target)
        {
            // The cloud is initialized before the preselected names are passed in.
            TagCloud.Initialize(DataCollection, Suggestions);
            var alreadySelected = new List<string>();
            // The target must implement IStorableBase; without a settings entry the cloud starts
            // with no selection.
            var settingsReminderSettings = DataCollection.SettingsReminderSettings[((IStorableBase)target).Hashcode];
            if (settingsReminderSettings != null)
            {
                foreach (var hashcode in settingsReminderSettings.PersonUserGroupHashcodes)
                {
                    var personUserGroup = DataCollection.GetPersonUserGroup(hashcode);
                    if(personUserGroup != null)
                        alreadySelected.Add(personUserGroup.ToString());
                }
                // Users and groups share one list of display strings.
                foreach (var hashcode in settingsReminderSettings.PersonUserHashcodes)
                {
                    var personUserGroup = DataCollection.GetPersonUser(hashcode);
                    if (personUserGroup != null)
                        alreadySelected.Add(personUserGroup.ToString());
                }
            }
            TagCloud.AugmentControl(alreadySelected);
        }

        ///<inheritdoc/>
        public bool Validate(ref string errorMessage)
        {
            return true;
        }

        ///<inheritdoc/>
        public void Save(object target)
        {
            // Without a settings entry nothing is changed or stored.
            var settingsReminderSettings = DataCollection.SettingsReminderSettings[((IStorableBase)target).Hashcode];
            if (settingsReminderSettings == null)
                return;
            settingsReminderSettings.HasChanged = true;
            // Zero selected tags leave the settings inactive with both lists empty.
            settingsReminderSettings.IsActive = TagCloud.AlreadySelected.Count > 0;
            // The lists are rebuilt from scratch, so deselected tags drop out.
            settingsReminderSettings.PersonUserHashcodes.Clear();
            settingsReminderSettings.PersonUserGroupHashcodes.Clear();
            foreach (var personUser in DataCollection.PersonUser)
            {
                // Matching is by display string: every user whose ToString equals a selected tag
                // is added, and a user and a group with the same string are both added.
                if (TagCloud.AlreadySelected.Contains(personUser.ToString()))
                {
                    settingsReminderSettings.PersonUserHashcodes.Add(personUser.Hashcode);
                }
            }
            foreach (var personUserGroup in DataCollection.PersonUserGroups)
            {
                if (TagCloud.AlreadySelected.Contains(personUserGroup.ToString()))
                {
                    settingsReminderSettings.PersonUserGroupHashcodes.Add(personUserGroup.Hashcode);
                }
            }
            // Called only after HasChanged is set and both lists are rebuilt.
            StoringProcessor.HandleStorable(settingsReminderSettings);
        }

        ///<inheritdoc/>
        public void Refresh()
        {
            // LabelWidth is not applied here; only the label text is set.
            Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
        }
    }
}
