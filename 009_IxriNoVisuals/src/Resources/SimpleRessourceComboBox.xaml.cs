/*
 * Shows a labelled combo box of named storables with edit, new, delete, save and cancel buttons,
 * switching between a choose mode with the combo box visible and an edit mode with a text box
 * visible. Choosing the entry at index 0 clears SelectedStorable, and edit and delete are enabled
 * only while something is selected. Edit and New set EditMode and fill the text box with the
 * current name or nothing. Saving runs through the save button's bound command, which Enter also
 * triggers, while Escape or Cancel return to choose mode. Delete asks for confirmation first and
 * then removes the storable from the data collection and from the list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Commands;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for SimpleRessourceComboBox.xaml
    /// </summary>
    public partial class SimpleRessourceComboBox : UserControl
    {
        /// <summary>
        /// Write-only; it sets the label's width directly, and the constructor sets 100.
        /// </summary>
        public int LableWidth { set => Label.Width = value; }
        public StorableBaseNamed SelectedStorable { get; private set; }
        public EditMode EditMode { get; private set; }
        /// <summary>
        /// Captured from DataCollection.CurrentInstance when the control is constructed.
        /// </summary>
        private DataCollection _dataCollection = DataCollection.CurrentInstance;

        public SimpleRessourceComboBox()
        {
            InitializeComponent();
            this.LableWidth = 100;
        }

        private void RessourceEditMode()
        {
            PanelEdit.Visibility = Visibility.Collapsed;
            PanelSave.Visibility = Visibility.Visible;
            ComboBox.Visibility = Visibility.Collapsed;
            TextBox.Visibility = Visibility.Visible;
            // Edit needs SelectedStorable to be set, which holds because the edit button is
            // enabled only while there is a selection.
            if (EditMode == EditMode.Edit)
            {
                TextBox.Text = SelectedStorable.Name;
            }
            else
            {
                TextBox.Text = "";
            }
            // Passing nulls only refreshes the save button for the prefilled text; a null event
            // skips the Enter and Escape handling.
            TextBox_KeyUp(null, null);
            TextBox.Focus();
            // Selecting all text lets the first keystroke replace the prefilled name.
            TextBox.SelectAll();
        }

        public void RessourceChooseMode()
        {
            PanelEdit.Visibility = Visibility.Visible;
            PanelSave.Visibility = Visibility.Collapsed;
            ComboBox.Visibility = Visibility.Visible;
            TextBox.Visibility = Visibility.Collapsed;
        }
        #region Input
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index 0 counts as "nothing selected" whatever it holds; a missing selection also
                // gives null, since SelectedItem is then null.
                if (ComboBox.SelectedIndex == 0) SelectedStorable = null;
                else SelectedStorable = ComboBox.SelectedItem as StorableBaseNamed;
                if (SelectedStorable == null)
                {
                    ButtonEdit.IsEnabled = false;
                    ButtonDelete.IsEnabled = false;
                }
                else
                {
                    ButtonEdit.IsEnabled = true;
                    ButtonDelete.IsEnabled = true;
                }
            }
            catch (Exception ex) { ex.Log(); }
        }
        public void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EditMode = EditMode.Edit;
                RessourceEditMode();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        public void ButtonNew_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                EditMode = EditMode.New;
                RessourceEditMode();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        public void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing changes unless the dialog returns OK; the storable's ToString is the
                // text passed to the dialog.
                if (PopupControls.DialogueDeleteObject(BaseCommands.GetOwner(sender), _dataCollection.Configuration, SelectedStorable.ToString()) == MessageBoxResult.OK)
                {
                    // The flags are set before HandleStorable, so the processor receives an object
                    // already marked changed and deleted.
                    SelectedStorable.HasChanged = true;
                    SelectedStorable.IsDeleted = true;
                    _dataCollection.Remove(SelectedStorable);
                    StoringProcessor.HandleStorable(SelectedStorable);
                    // The hashcode is captured first and ItemsSource is rebuilt as a new list
                    // without it: for items A, B, C, deleting B leaves A, C.
                    var deletedHashcode = SelectedStorable.Hashcode;
                    ComboBox.ItemsSource = ComboBox.ItemsSource.Cast<StorableBaseNamed>().Where(s => s.Hashcode != deletedHashcode).ToList();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }
        void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RessourceChooseMode();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Whitespace-only text counts as empty and disables saving.
                if (string.IsNullOrWhiteSpace(TextBox.Text)) ButtonSave.IsEnabled = false;
                else ButtonSave.IsEnabled = true;
                if (e != null)
                {
                    if (e.Key == Key.Enter || e.Key == Key.Return)
                    {
                        // Enter runs the save command only while saving is enabled; the return
                        // stops the Escape check for this key.
                        if (ButtonSave.IsEnabled)
                        {
                            ButtonSave.Command.Execute(null);
                            return;
                        }
                    }
                    // Escape leaves edit mode without saving and discards the typed text from
                    // view.
                    if (e.Key == Key.Escape)
                    {
                        ButtonCancel_Click(null, null);
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }
        #endregion
    }
}
