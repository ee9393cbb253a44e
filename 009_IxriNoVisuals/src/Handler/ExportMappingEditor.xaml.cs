/*
 * Implements a WPF dialog for choosing which export mappings are exported and for editing their
 * export names. The mappings in the passed array are split by IsSelected: unselected ones go
 * straight into one list box, and selected ones become editable text boxes in the other. Moving an
 * item between the lists flips IsSelected on the same object, and edits write straight into the
 * mapping, so the Data array itself carries the result. Save and Apply pass that array to
 * OnResult, and Save then closes the window. Keyboard shortcuts route to the same commands as the
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ExportMappingEditor.xaml
    /// </summary>
    public partial class ExportMappingEditor : Window
    {
        /// <summary>
        /// The caller's mapping objects are changed in place by every move and every name edit, and
        /// this same array is what OnResult receives.
        /// </summary>
        public ExportMapping[] Data { get; }
        public Action<ExportMapping[]> OnResult { get; }
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        /// <summary>
        /// These two lists mirror the list box items index for index, which lets SelectItem and
        /// UnSelectItem turn a list box index into a mapping. ListBoxSelected holds TextBoxes
        /// rather than mappings, so _selected is the only route from a selected row to its mapping.
        /// </summary>
        List<ExportMapping> _unselected;
        List<ExportMapping> _selected;

        public ExportMappingEditor(ExportMapping[] data, Action<ExportMapping[]> onResult)
        {
            InitializeComponent();

            Data = data;
            this.OnResult = onResult;

            _unselected = new List<ExportMapping>();
            _selected = new List<ExportMapping>();

            HandleCommandBindings();
            // Translate also fills both list boxes, so it must run after InitializeComponent and
            // after the two lists are created.
            Translate();
        }


        public void HandleCommandBindings()
        {
            //Save
            var CommandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(CommandBindingSave);
            ButtonSave.Command = CommandSave;

            //Cancel
            var CommandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(CommandBindingCancel);
            ButtonCancel.Command = CommandCancel;


            //Apply
            var commandBindingApply = new CommandBinding(CommandApply, ButtonApply_Click, CanApply);
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies, Ctrl+Enter saves and closes, and Escape cancels.
            Controller.Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Controller.Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Controller.Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply can only run through its gesture while the button itself is enabled.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void Translate()
        {
            Title = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ExportMappingEditor");
            LabelExport.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormExport");
            LabelNotExport.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormNotExport");
            ButtonSave.Text = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            ButtonCancel.Text = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
            ApplyButton.Text = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ButtonApply");

            foreach (var item in Data)
            {
                // A mapping without an export name gets the translation of its property name, and
                // an existing name is kept.
                item.ExportName = item.ExportName ?? DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(item.PropertyName);

                if (item.IsSelected)
                {
                    AddSelected(item);
                }
                else
                {
                    AddUnselected(item);
                }
            }
        }
        private void AddSelected(ExportMapping item)
        {
            _selected.Add(item);
            TextBox nameEditTextBox = new TextBox()
            {
                Width = 180,
                Text = item.ExportName,
            };

            // Every keystroke is written straight into the mapping, so no separate commit step is
            // needed before Save or Apply.
            nameEditTextBox.TextChanged += (s, e) =>
            {
                item.ExportName = nameEditTextBox.Text;
            };

            nameEditTextBox.GotFocus += NameEditTextBox_GotFocus;

            ListBoxSelected.Items.Add(nameEditTextBox);
        }

        private void NameEditTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    // Focusing a text box selects its row, so Remove acts on the box the user is
                    // editing.
                    ListBoxSelected.SelectedItem = (TextBox)sender;
                }

            }
            catch
            {
            }
        }

        private void AddUnselected(ExportMapping item)
        {
            _unselected.Add(item);
            ListBoxUnselected.Items.Add(item);
        }

        private void SelectItem(int unSelectedIndex)
        {
            // Only the upper bound is checked. Callers pass either SelectedIndex after a null
            // check or 0 while items remain.
            if (unSelectedIndex >= _unselected.Count)
            {
                return;
            }

            ExportMapping item = _unselected[unSelectedIndex];
            item.IsSelected = true;
            _unselected.Remove(item);
            // The item is removed at the same index from both the list and the list box so they
            // stay aligned. AddSelected appends at the end of both.
            ListBoxUnselected.Items.RemoveAt(unSelectedIndex);
            AddSelected(item);
        }

        private void UnSelectItem(int selectedSelectedIndex)
        {
            if (selectedSelectedIndex >= _selected.Count)
            {
                return;
            }

            ExportMapping item = _selected[selectedSelectedIndex];
            item.IsSelected = false;
            // Moving a mapping back to the unselected side discards any custom name and resets it
            // to the translated property name.
            item.ExportName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(item.PropertyName);
            _selected.Remove(item);
            ListBoxSelected.Items.RemoveAt(selectedSelectedIndex);
            AddUnselected(item);
        }

        private void ButtonAddProperty_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ListBoxUnselected.SelectedItem == null)
                {
                    return;
                }
                int index = ListBoxUnselected.SelectedIndex;

                SelectItem(index);

                // This keeps the selection at the same position, clamped to the new end. For
                // example, adding index 3 of 4 items leaves 3, so index 2 is selected. When the
                // list empties, the value is -1, which clears the selection.
                ListBoxUnselected.SelectedIndex = Math.Min(index, ListBoxUnselected.Items.Count - 1);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
        private void ButtonAddAllProperties_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Index 0 is always passed because each call removes the first item, and the loop
                // ends when the list box is empty.
                while (ListBoxUnselected.Items.Count > 0)
                {
                    SelectItem(0);
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void ButtonRemoveProperty_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ListBoxSelected.SelectedItem == null)
                {
                    return;
                }
                int index = ListBoxSelected.SelectedIndex;

                UnSelectItem(index);

                ListBoxSelected.SelectedIndex = Math.Min(index, ListBoxSelected.Items.Count - 1);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void ButtonRemoveAllProperties_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each UnSelectItem(0) call removes the first text box, and every removed mapping
                // has its name reset.
                while (ListBoxSelected.Items.Count > 0)
                {
                    UnSelectItem(0);
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The whole array is passed, unselected mappings included. Consumers tell them
                // apart by IsSelected.
                OnResult(Data);
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // OnResult is not called, but moves and name edits have already been written into
                // the mapping objects.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void ButtonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unlike Save, Apply leaves the window open, so OnResult can receive the same
                // array several times.
                OnResult(Data);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
    }
}
