/*
 * Lets the user pick one required document definition from those the controller returns for the
 * given process, shown in a combo box behind a placeholder first entry. The constructor fills the
 * combo box and clears the selection. Save keeps the chosen definition only when a real entry is
 * picked, and both buttons set Saved before closing, so the caller reads Saved and
 * SelectedRequiredDocumentDefinition afterward. Loading stops the splash screen, and closing gives
 * focus back to the owner window.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class RequiredDocumentSelectHandler : Window
    {
        /// <summary>
        /// Stays null unless Save is pressed with a real entry selected, so Saved true with a null
        /// value means the placeholder was saved.
        /// </summary>
        public RequiredDocumentDefinition SelectedRequiredDocumentDefinition { get; private set; }
        public bool Saved { get; private set; }

        public RequiredDocumentSelectHandler(DataCollection dataCollection, Process process)
        {
            InitializeComponent();
            TranslateControls(dataCollection);
            List<RequiredDocumentDefinition> requiredDocumentDefinitions =
                RequiredDocumentController.GetRequiredDocumentDefinitionsForProcessWithoutDocument(dataCollection, process, false);
            // Placeholder at index 0; Save treats index 0 as no choice, so inserting it anywhere
            // else would let it be returned as a selection.
            requiredDocumentDefinitions.Insert(0, new RequiredDocumentDefinition { Name = "Dokument" });
            ComboBoxDocument.ItemsSource = requiredDocumentDefinitions;
            ComboBoxDocument.SelectedIndex = 0;
            // Cleared so a caller sees null until Save picks a real entry.
            SelectedRequiredDocumentDefinition = null;
        }

        private void TranslateControls(DataCollection dataCollection)
        {
            this.Title = dataCollection.GetTranslation("RequiredDocumentSelection");
            LabelIntro.Text = dataCollection.GetTranslation("SelectRequiredDocumentIntro");
            LabelSaveAs.Content = dataCollection.GetTranslation("FormSaveAs");
            ButtonSave.Text = dataCollection.GetTranslation("ButtonSave");
            ButtonCancel.Text = dataCollection.GetTranslation("ButtonCancel");
        }

        private void ButtonSave_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                RequiredDocumentDefinition selectedRequiredDocumentDefinition = ComboBoxDocument.SelectedItem 
                    as RequiredDocumentDefinition;
                // The index test excludes the placeholder, which is itself a
                // RequiredDocumentDefinition and would pass the null test alone.
                if (selectedRequiredDocumentDefinition != null && ComboBoxDocument.SelectedIndex > 0)
                {
                    SelectedRequiredDocumentDefinition = selectedRequiredDocumentDefinition;
                }
                // Set even when nothing was chosen, so Saved alone does not mean a definition is
                // available.
                Saved = true;
                Close();
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so a failure here does not propagate out
                // of the event handler.
                ex.Log();
            }
        }

        private void ButtonCancel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Saved = false;
                Close();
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
                // Dismisses the splash screen first so that activating brings this window to the
                // front.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true, null);
                Activate();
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
                // With no owner set there is no window to give focus back to.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
