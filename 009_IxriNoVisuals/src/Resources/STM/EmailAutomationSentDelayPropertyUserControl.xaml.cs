/*
 * Lets the user choose which non-deleted STM tasks of one task type apply and set an hours delay
 * for each, then stores that choice as the parameter's string value. The constructor builds the
 * grid columns: the selectable task columns, a checkbox column in front and an hours text column
 * at the end. AugmentForm must then be called with the context to fill the rows and restore a
 * saved selection. The checkbox and text-box handlers write edits back into the row helpers.
 * Validate and Save both serialize only the selected rows through the context's marshaller.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.STM;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;
using STM_Context = IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context;

namespace IxriNo.Visuals.Resources.STM
{
    /// <summary>
    /// Interaction logic for EmailAutomationSentDelayPropertyUserControl.xaml
    /// </summary>
    public partial class EmailAutomationSentDelayPropertyUserControl : UserControl, IStorableHandlerUserControl<STM_Context>
    {
        private STM_Context _storable;

        public EmailAutomationSentDelayPropertyUserControl()
        {
            InitializeComponent();


            // ao carregar, troca as colunas carregadas anteriormente para poder permitir apenas certas colunas.
            if (DataCollection.CurrentInstance != null)
            {
                // Columns are rebuilt from the configuration's selectable task columns first, so
                // the checkbox column inserted at index 0 lands in front of them; with no current
                // instance the grid gets none of these columns.
                DataGridControls.RenderDataGridColumns(DataGrid,
                    DataCollection.CurrentInstance.Configuration.SelectableTaskColumns, true, 0);

                this.DataGrid.Columns.Insert(0,
                    DataGridFactory.CreateCheckBoxColumn("IsSelected", CheckBox_Checked, CheckBox_Checked));

                // The hours column binds to HoursDelay and hooks TextBox_Loaded, which gives each
                // cell's box numeric validation and a lost-focus handler.
                this.DataGrid.Columns.Add(
                    DataGridFactory.CreateTextBoxColumn(
                        DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TableColumnHours"),
                        "HoursDelay", null, null, TextBox_Loaded, null, null, null, null,
                        UpdateSourceTrigger.Default, true, ""));
            }
        }

        public bool Saved
        {
            get;
            private set;
        }

        public bool IsReadOnly
        {
            get;
            private set;
        }

        public STM_Context CurrentStorable
        {
            get
            {
                return _storable;
            }
        }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Disabling the whole grid blocks both the checkboxes and the hours cells.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            this.DataGrid.IsEnabled = !readOnly;
            IsReadOnly = readOnly;
        }

        /// <summary>
        /// The marshaller checks the same string that Save would store, so what passes here is
        /// exactly what gets written.
        /// </summary>
        public bool Validate()
        {
            return _storable.Marshaller.Validate(GetParameterValue());
        }

        /// <summary>
        /// The parameter is renamed to the property's name on every save before its value is
        /// replaced.
        /// </summary>
        public bool Save()
        {
            _storable.Parameter.Name = _storable.Property.Name;
            _storable.Parameter.Value = GetParameterValue();
            Saved = true;
            return Saved;
        }
        
        /// <summary>
        /// Reads the rows currently in DataGrid.Items and keeps only the checked ones, so hours
        /// typed on unchecked rows are not stored; _storable must already be set by AugmentForm.
        /// </summary>
        private string GetParameterValue()
        {
            var values = DataGrid.Items.Cast<AutomationEmailSentHelper>().ToList()
                .Where(pvm => pvm.IsSelected).ToList();

            return _storable.Marshaller.ToString(values);
        }

        /// <summary>
        /// Augmentation form must be at the end, because the IStorable is no Storable.
        /// </summary>
        /// <param name="storable"></param>
        public void AugmentForm(STM_Context storable)
        {
            _storable = storable;

            var translator = ControlTranslator.Instance(DataCollection.CurrentInstance);
            translator.TranslateLabel(LabelEmailsSent, _storable.Marshaller.Label);
            LabelEmailsSent.ToolTip = translator.TranslateCode(_storable.Marshaller.ToolTip);

            var listItemSource = new List<AutomationEmailSentHelper>();

           

            // carrega as tarefas STM de envio de email.

            var taskType = (_storable.Marshaller as EmailAutomationSentDelayPropertyAttribute).TaskType;

            // The marshaller must be an EmailAutomationSentDelayPropertyAttribute; its TaskType
            // keys AvailableTaskTypes, and that type's full name is compared with each task's
            // TaskType string.
            var type = STMController.AvailableTaskTypes[taskType];

            foreach (var stm in STMController.GetAllTasks().Where(
                stm => !stm.IsDeleted && stm.TaskType == type.FullName))
            {
                // Every matching task gets a row that starts unselected with a 24-hour default.
                var pvm = new AutomationEmailSentHelper();
                pvm.AutomationEmailName = stm.Name;
                pvm.AutomationEmailTaskHashcode = stm.Hashcode;
                pvm.HoursDelay = 24;
                listItemSource.Add(pvm);
            }


            if (_storable.Parameter.Value != null)
            {
                // A saved value holds a list of helpers; rows whose task hashcode appears in it
                // become selected and take the saved hours. Saved entries with no matching row,
                // such as deleted tasks, are dropped. Example: saved {A: 48}, tasks A and B, gives
                // A selected with 48 and B unselected with 24.
                var loadedHelpers = (List<AutomationEmailSentHelper>)_storable.Marshaller.FromString(_storable.Parameter.Value);
                        
                // marca os que foram carregados na configuracao.
                listItemSource.Where(
                    pvm => loadedHelpers.FirstOrDefault(lh => lh.AutomationEmailTaskHashcode == pvm.AutomationEmailTaskHashcode) != null)
                    .ToList().ForEach(pvm =>
                    {
                        pvm.IsSelected = true;
                        // If several saved entries share a hashcode, the first one's hours win.
                        pvm.HoursDelay = loadedHelpers.First(lh => lh.AutomationEmailTaskHashcode == pvm.AutomationEmailTaskHashcode).HoursDelay;
                    });
            }


            // ordena, primeiro os IsSelected = true, depois os IsSelected = false ambos ordenados por nome, uma list ficar no comeco e outra na parte de baixo.
            listItemSource = listItemSource.OrderByDescending(s => s.IsSelected).ThenBy(s => s.AutomationEmailName).ToList(); 

            DataGrid.ItemsSource = listItemSource;
        }


        /// <summary>
        /// Registered for both Checked and Unchecked, so the row's IsSelected follows the box
        /// either way; the row comes from the checkbox's data context, not the grid selection.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var checkBox = e.OriginalSource as System.Windows.Controls.CheckBox;
                // The row comes from the checkbox's own data context, so a click updates the
                // model of the row it belongs to.
                var pvm = checkBox?.DataContext as AutomationEmailSentHelper;
                if (pvm != null && checkBox != null)
                {
                    pvm.IsSelected = checkBox.IsChecked.Value;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Loaded can fire again for the same box, so the handler is removed before it is
                // added to keep a single LostFocus subscription.
                var textBox = sender as TextBox;
                ValidationController.EnableTextBoxValidationPositiveNumeric(textBox);
                textBox.LostFocus -= TextBox_LostFocus;
                textBox.LostFocus += TextBox_LostFocus;
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                var textBox = sender as TextBox;
                // The row updated is the grid's selected item, not the text box's data context.
                var pvm = (AutomationEmailSentHelper)DataGrid.SelectedItem;
                if (textBox != null)
                {
                    int hours;
                    // Only non-negative integers are taken. For example, "36" sets 36 hours, while
                    // "-5" or "abc" leave HoursDelay unchanged.
                    if (int.TryParse(textBox.Text, out hours) && hours >= 0)
                    {
                        if (pvm == null)
                        {
                            pvm = (AutomationEmailSentHelper)DataGrid.SelectedItem;
                        }
                        if (pvm != null)
                        {
                            pvm.HoursDelay = hours;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

    }
}
