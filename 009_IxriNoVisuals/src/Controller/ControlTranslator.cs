/*
 * Supplies translated texts to WPF controls from one shared instance. The first call to either
 * Instance overload creates it and fixes the configuration it reads; later calls return that same
 * instance and ignore their argument. Every Translate method looks its code up through
 * TranslateCode in the configuration's translation collection. It then writes the result into the
 * control's text, content, header or tooltip. Two static helpers fill the language combo box or
 * reduce it to the default language.
 */
using System;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Ribbon.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace IxriNo.Visuals.Controller
{
    public class ControlTranslator
    {
        /// <summary>
        /// Set by whichever Instance overload runs first and not replaced afterwards.
        /// </summary>
        private static ControlTranslator _instance;

        private Configuration _configuration;

        private ControlTranslator(DataCollection dataCollection)
        {
            _configuration = dataCollection.Configuration;
        }

        private ControlTranslator(Configuration configuration)
        {
            _configuration = configuration;
        }

        public void TranslateToolTip(FrameworkElement fe, string toolTipCode)
        {
            fe.ToolTip = TranslateCode(toolTipCode);
        }

        /// <summary>
        /// The tooltip is only touched when a tooltip code is given; otherwise the existing tooltip
        /// stays.
        /// </summary>
        public void TranslateLabel(Label labelToTranslate, string code, string toolTipCode = null)
        {
            labelToTranslate.Content = TranslateCode(code);
            if (!string.IsNullOrEmpty(toolTipCode)) labelToTranslate.ToolTip = TranslateCode(toolTipCode);
        }

        public void TranslateButton(Button ButtonToTranslate, string code)
        {
            ButtonToTranslate.Content = TranslateCode(code);
        }

        public void TranslateButton(IButton buttonToTranslate, string code)
        {
            buttonToTranslate.Text = TranslateCode(code);
        }

        /// <summary>
        /// Unlike TranslateLabel, this overload translates the tooltip code without an empty check.
        /// </summary>
        public void TranslateButton(IButton buttonToTranslate, string code, string toolTip)
        {
            buttonToTranslate.Text = TranslateCode(code);
            buttonToTranslate.ToolTip = TranslateCode(toolTip);
        }

        public void TranslateToolTipOfButton(IButton button, string code)
        {
            button.ToolTip = TranslateCode(code);
        }

        public void TranslateToolTipOfImage(Image image, string code)
        {
            image.ToolTip = TranslateCode(code);
        }

        public void TranslateToolTipOfButton(System.Windows.Controls.Primitives.ToggleButton button, string code)
        {
            button.ToolTip = TranslateCode(code);
        }

        public void TranslateTabItem(TabItem tabItemToTranslate, string code)
        {
            tabItemToTranslate.Header = TranslateCode(code);
        }

        public void TranslateTreeViewItem(TreeViewItem treeViewItemToTranslate, string code)
        {
            treeViewItemToTranslate.Header = TranslateCode(code);
        }

        public void TranslateExpander(Expander expanderToTranslate, string code)
        {
            expanderToTranslate.Header = TranslateCode(code);
        }

        public void TranslateTextBlock(TextBlock textBlockToTranslate, string code)
        {
            textBlockToTranslate.Text = TranslateCode(code);
        }

        public void TranslateComboBoxItem(ComboBoxItem comboBoxItemToTranslate, string code)
        {
            comboBoxItemToTranslate.Content = TranslateCode(code);
        }

        public void TranslateRibbonButtonLarge(ButtonLarge buttonToTranslate, string code)
        {
            buttonToTranslate.Text = TranslateCode(code);
        }

        public void TranslateRibbonButtonMedium(ButtonMedium buttonToTranslate, string code)
        {
            buttonToTranslate.Text = TranslateCode(code);
        }

        public void TranslateExpanderButton(ExpanderButton buttonToTranslate, string code)
        {
            buttonToTranslate.Text = TranslateCode(code);
        }

        public void TranslateExpanderButton(ExpanderButton180 buttonToTranslate, string code)
        {
            buttonToTranslate.Text = TranslateCode(code);
        }

        public void TranslateCheckbox(CheckBox checkboxToTranslate, string code, string toolTipCode = null)
        {
            // The content is set later through the calling thread's dispatcher queue, while the
            // tooltip below is set at once. Right after this call the content may still hold its
            // old value.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                checkboxToTranslate.Content = TranslateCode(code);
            }));
            if (!string.IsNullOrEmpty(toolTipCode)) checkboxToTranslate.ToolTip = TranslateCode(toolTipCode);
        }

        public void TranslateCheckBoxToolTip(CheckBox checkboxToTranslate, string toolTipCode)
        {
            checkboxToTranslate.ToolTip = TranslateCode(toolTipCode);
        }

        public void TranslateWindow(Window window, string code)
        {
            window.Title = TranslateCode(code);
        }

        /// <summary>
        /// Every Translate method goes through this lookup, so what an unknown code yields depends
        /// on the translation collection alone.
        /// </summary>
        public string TranslateCode(string code)
        {
            return _configuration.TranslationCollection.GetTranslation(code);
        }

        public void TranslateRadioButton(RadioButton radioButtonToTranslate, string code)
        {
            radioButtonToTranslate.Content = TranslateCode(code);
        }

        /// <summary>
        /// The dataCollection argument is only read when no instance exists yet.
        /// </summary>
        public static ControlTranslator Instance(DataCollection dataCollection)
        {
            if (_instance == null)
            {
                _instance = new ControlTranslator(dataCollection);
            }
            return (_instance);
        }

        public static ControlTranslator Instance(Configuration configuration)
        {
            if (_instance == null)
            {
                _instance = new ControlTranslator(configuration);
            }
            return (_instance);
        }

        /// <summary>
        /// Resets the UI language to its default and leaves that language as the only entry. The
        /// box is then disabled so the choice cannot change.
        /// </summary>
        public static void ResetAndDisableLanguage(ComboBox comboBoxLanguage)
        {
            TranslationController.ResetDefaultUILanguage();
            comboBoxLanguage.Items.Clear();
            comboBoxLanguage.Items.Add(TranslationController.CurrentUILanguage);
            comboBoxLanguage.SelectedIndex = 0;
            comboBoxLanguage.IsEnabled = false;
        }

        /// <summary>
        /// The selection is set before the handler is attached, so selecting the current language
        /// does not raise the handler. Items are appended to whatever the box already holds, and
        /// the tooltip is set only when a configuration instance exists.
        /// </summary>
        public static void InitializeComboBoxLanguage(ComboBox comboBoxLanguage, SelectionChangedEventHandler selectionChangedEventHandler)
        {
            foreach (var language in DataCollection.CurrentInstance.Languages)
            {
                comboBoxLanguage.Items.Add(language);
            }
            comboBoxLanguage.SelectedItem = TranslationController.CurrentUILanguage;
            comboBoxLanguage.SelectionChanged += selectionChangedEventHandler;
            if (Configuration.Instance != null) comboBoxLanguage.ToolTip = Configuration.Instance.TranslationCollection.GetTranslation("ToolTipComboBoxLanguage");
        }
    }
}
