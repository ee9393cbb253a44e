/*
 * Lets the user pick one of the supplied translation collections from a combo box, and exposes the
 * choice through TranslationCollection for the caller to read after the window closes. Each
 * selection change stores the selected collection and retranslates the Next button at once, so the
 * window shows the chosen language straight away. The Next button stores the selection again and
 * closes the window.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Translation;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Initialize
{
    /// <summary>
    /// Interaction logic for ChooseLanguage.xaml
    /// </summary>
    public partial class ChooseLanguage : Window
    {
        #region [Properties]
        /// <summary>
        /// Set from the combo box on each selection change and again on Next. It stays null until
        /// an item is selected.
        /// </summary>
        public TranslationCollection TranslationCollection { get; private set; }
        private string _errorLogPath;
        #endregion [Properties]

        #region [Ctor]
        public ChooseLanguage(string errorLogPath, List<TranslationCollection> translationCollections)
        {
            InitializeComponent();
            this._errorLogPath = errorLogPath;
            this.ComboBoxLanguage.ItemsSource = translationCollections;
            // When the list has items, selecting the first one raises SelectionChanged. That fills
            // TranslationCollection and translates the button before the window is shown.
            this.ComboBoxLanguage.SelectedIndex = 0;
        }
        #endregion [Ctor]

        #region [Methods]
        private void TranslateControls()
        {
            if (this.TranslationCollection != null)
            {
                this.ButtonNext.Content = this.TranslationCollection.GetTranslation("ButtonNext");
            }
        }
        #endregion [Methods]

        #region [Form Events]
        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ComboBoxLanguage.SelectedItem != null)
            {
                this.TranslationCollection = (TranslationCollection)this.ComboBoxLanguage.SelectedItem;
                this.TranslateControls();
            }
        }

        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.ComboBoxLanguage.SelectedItem != null)
                {
                    this.TranslationCollection = (TranslationCollection)this.ComboBoxLanguage.SelectedItem;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // An exception during Next is handed to ExceptionLog with the error log path from
                // the constructor and is not rethrown. In that case the window stays open.
                new ExceptionLog(ex.ToString(), this._errorLogPath);
            }
        }
        #endregion [Form Events]
    }
}
