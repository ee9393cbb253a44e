/*
 * Edits the dunning block of one Process. The check box shows IsDunningBlockActive, the text box
 * shows DunningBlockInfo, and the labels come from the passed data collection. Saving writes the
 * text, or null when the box is unchecked, marks the process as changed, stores it through
 * HandleStorable and closes the window. Closing any other way leaves the process untouched.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    public partial class DunningBlockHandler : Window
    {
        private DataCollection _dataCollection;
        private Process _process;
        public DunningBlockHandler(DataCollection dataCollection, Process process)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _process = process;

            // Translate controls
            this.Title = dataCollection.GetTranslation("DunningBlock");
            this.LabelActive.Content = dataCollection.GetTranslation("FormDunningBlockActive");
            this.LabelDescription.Content = dataCollection.GetTranslation("Info");
            this.ButtonSave.Text = dataCollection.GetTranslation("ButtonSave");

            // Display process what needed informations
            CheckBoxActive.IsChecked = _process.IsDunningBlockActive;
            // Only these two values are read from the process; the save handler assigns
            // DunningBlockInfo but never IsDunningBlockActive.
            TextBoxText.Text = _process.DunningBlockInfo;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An unchecked or indeterminate box clears the info to null, so any typed text is
                // dropped.
                if (CheckBoxActive.IsChecked == true)
                {
                    _process.DunningBlockInfo = TextBoxText.Text;
                }
                else
                {
                    _process.DunningBlockInfo = null;
                }

                // Save process
                _process.HasChanged = true;
                // HasChanged is already true when HandleStorable runs. If storing throws, the
                // exception is logged and the window stays open with the entered values.
                _process.HandleStorable();
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxActive_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // Keeps the text box editable only while the check box is checked; a null state counts
            // as unchecked.
            try
            {
                // Enable textbox when checkbox is checked
                if(CheckBoxActive.IsChecked == true)
                {
                    TextBoxText.IsEnabled = true;
                }
                else
                {
                    TextBoxText.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes any remaining splash screen and brings this dialog to the front.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Returns focus to the owner window, if one was set, after closing.
                if (this.Owner != null)
                    this.Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
