/*
 * Lets the user pick skills from a data grid for a crew, using a list of selected skill hashcodes
 * as the shared state. Initialize creates that list and passes it to the checkbox column, and the
 * check handlers then add or remove hashcodes from it. AugmentForm loads a crew's skills into the
 * list, and Save writes the differences back into the crew. A "show only selected" checkbox
 * filters the grid and saves its state in the configuration.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DataGridFactory = IxriNo.Visuals.Controller.DataGridFactory;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for SkillsUserControl.
    /// </summary>
    public partial class SkillsUserControl : UserControl
    {
        #region privat Members
        DataCollection _dataCollection;
        List<string> _selectedSkillHashcodes;
        #endregion

        #region Properties
        /// <summary>
        /// Read when Initialize builds the checkbox column, so it affects that column only if
        /// EnableReadOnlyForm runs before Initialize.
        /// </summary>
        public bool IsReadOnly { get; private set; }
        #endregion

        /// <summary>
        /// Initialize the SkillsUserControl.
        /// </summary>
        public SkillsUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize the object.
        /// </summary>
        /// <param name="dataCollection">Informations.</param>
        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _selectedSkillHashcodes = new List<string>();

            DataGridSkills.Columns.Clear();

            // Gets the same list instance that AugmentForm and the check handlers change later,
            // which is why the list is only ever cleared or changed in place and never replaced.
            DataGridSkills.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_selectedSkillHashcodes, CheckBoxSkills_Checked, CheckBoxSkills_Unchecked, null, IsReadOnly));

            List<GridColumnRepresentative> gridColumnRepresentatives = new List<GridColumnRepresentative>();
            GridColumnRepresentative gridColumnNameRepresentative = new GridColumnRepresentative("Name", "GridName", true);

            gridColumnNameRepresentative.Translation = _dataCollection.Configuration.TranslationCollection.GetTranslation(gridColumnNameRepresentative.TranslationCode);
            gridColumnRepresentatives.Add(gridColumnNameRepresentative);

            Controller.DataGridControls.RenderDataGridColumns(DataGridSkills, gridColumnRepresentatives);

            RefreshDataGrid();
            CheckboxShowOnlySelected.IsChecked = dataCollection.Configuration.ShowOnlySelectedSkills;
            Translate(dataCollection);
        }

        private void RefreshDataGrid()
        {
            // With the filter checked, only skills whose hashcodes are selected are shown;
            // otherwise all skills are shown. Setting ItemsSource to null first clears the old
            // source before the new list is assigned.
            if(CheckboxShowOnlySelected.IsChecked.Value && _selectedSkillHashcodes != null && _dataCollection != null && _dataCollection.CrewSkillsCollection != null)
            {
                List<ISkill> crewSkills = _dataCollection.SkillsCollection.Where(s => _selectedSkillHashcodes.Contains(s.Hashcode)).ToList();
                DataGridSkills.ItemsSource = null;
                DataGridSkills.ItemsSource = crewSkills;
            }
            else
            {
                DataGridSkills.ItemsSource = null;
                DataGridSkills.ItemsSource = _dataCollection.SkillsCollection.ToList();
            }
        }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;

            CheckboxShowOnlySelected.IsEnabled = !isReadOnly;
            DataGridSkills.IsEnabled = !isReadOnly;
        }

        private void Translate(DataCollection dataCollection)
        {
            var controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateCheckbox(CheckboxShowOnlySelected, "CheckBoxShowOnlySelected");
        }

        private void CheckboxShowOnlySelected_Checked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshDataGrid();
                // The state is written to the configuration so that Initialize can restore it next
                // time.
                _dataCollection.Configuration.ShowOnlySelectedSkills = CheckboxShowOnlySelected.IsChecked.Value;
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CheckBoxSkills_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox checkBox = e.OriginalSource as CheckBox;
                // The checkbox Uid carries the skill hashcode; empty Uids are ignored.
                if (checkBox != null && !string.IsNullOrEmpty(checkBox.Uid) && _selectedSkillHashcodes.Contains(checkBox.Uid))
                {
                    _selectedSkillHashcodes.Remove(checkBox.Uid);
                }
            }
            catch(Exception exception)
            {
                exception.Log();
            }
        }

        private void CheckBoxSkills_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox checkBox = e.OriginalSource as CheckBox;
                // The Contains check keeps the list free of duplicates when the same box is
                // checked again.
                if(checkBox != null && !string.IsNullOrEmpty(checkBox.Uid) && !_selectedSkillHashcodes.Contains(checkBox.Uid))
                {
                    _selectedSkillHashcodes.Add(checkBox.Uid);
                }
            }
            catch(Exception exception)
            {
                exception.Log();
            }
        }

        public void AugmentForm(Crew crew)
        {
            // Cleared in place so that the checkbox column keeps working on the same list.
            _selectedSkillHashcodes.Clear();

            for(int i = 0; i < crew.Skills.Count; i++)
            {
                _selectedSkillHashcodes.Add(crew.Skills[i].Hashcode);
            }
            RefreshDataGrid();
        }

        public bool FormIsValid(DataCollection dataCollection, ref string errorMessage)
        {
            var controlTranslator = ControlTranslator.Instance(dataCollection);
            var stringBuilder = new System.Text.StringBuilder(errorMessage);
            bool isValid = true;

            errorMessage = stringBuilder.ToString();
            return isValid;
        }

        public void Save(ref Crew crew)
        {
            // Save runs three passes. Example: the crew has A and B and the selection is B and C.
            // Pass one adds A to RemovedSkills, pass two drops A from Skills, and pass three adds
            // C to Skills and AddedSkills. Hashcodes are compared without regard to case.
            for (int i = 0; i < crew.Skills.Count; i++)
            {
                bool contains = false;
                for(int j = 0; j < _selectedSkillHashcodes.Count; j++)
                {
                    if(string.Compare(crew.Skills[i].Hashcode, _selectedSkillHashcodes[j], true) == 0)
                    {
                        contains = true;
                        break;
                    }
                }
                if(!contains)
                {
                    crew.RemovedSkills.Add(crew.Skills[i]);
                }
            }

            // Removal runs as a separate pass, so the index loop above never runs over a list that
            // is changing.
            for(int i = 0; i < crew.RemovedSkills.Count; i++)
            {
                crew.Skills.Remove(crew.RemovedSkills[i]);
            }

            for (int i = 0; i < _selectedSkillHashcodes.Count; i++)
            {
                bool contains = false;
                for (int j = 0; j < crew.Skills.Count; j++)
                {
                    if (string.Compare(crew.Skills[j].Hashcode, _selectedSkillHashcodes[i], true) == 0)
                    {
                        contains = true;
                        break;
                    }
                }
                if (!contains)
                {
                    // Each new skill is looked up by hashcode in the data collection and recorded
                    // in both Skills and AddedSkills.
                    crew.Skills.Add(_dataCollection.GetSkill(_selectedSkillHashcodes[i]));
                    crew.AddedSkills.Add(_dataCollection.GetSkill(_selectedSkillHashcodes[i]));
                }
            }
        }        
    }
}
