/*
 * Provides a form field for picking one process: it shows the chosen process's identifier in a
 * text box and reports an error from IsValid when nothing is chosen. Initialize must run before
 * any selection or validation, because ResetFormCustomer and IsValid read the data collection it
 * stores. Setting SelectedItem always re-renders the text box, so the choose and clear buttons
 * both work only by assigning that property. The chooser dialog is resolved from Di and narrowed
 * to confirmation variations of selling processes.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Resources
{
    public partial class ProcessChooseUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private Process _selectedItem;
        private Boolean _isInitialized = false;

        public Int32 LabelWidth { get; set; }
        public Process SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                // Re-rendering on every set includes null, which puts back the translated
                // placeholder text.
                RenderFormCustomer(value);
            }
        }

        public ProcessChooseUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, Boolean setDefaultEvents = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            Translate(dataCollection);
            // A LabelWidth of zero or less leaves the label's width as it is.
            if (LabelWidth > 0) LabelProcess.Width = LabelWidth;

            // When setDefaultEvents is false, the two image buttons get no click handlers here.
            if (setDefaultEvents)
            {
                // Click is assigned rather than added to, so it replaces any handler set earlier.
                ImageChooseProcess.Click = ImageChooseProcess_MouseLeftButtonUp;
                ImageClearProcess.Click = ImageClearProcess_MouseLeftButtonUp;
            }
        }

        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateLabel(LabelProcess, "FormProcess");
            TextBoxProcess.Text = controlTranslator.TranslateCode("InfoNoticeChooseProcess");
            controlTranslator.TranslateToolTipOfButton(ImageChooseProcess, "ToolTipButtonChooseProcess");
        }

        public void EnableReadOnlyForm(Boolean isReadOnly)
        {
            TextBoxProcess.IsEnabled = !isReadOnly;
            ImageChooseProcess.IsEnabled = !isReadOnly;
            ImageClearProcess.IsEnabled = !isReadOnly;
        }

        public void RenderFormCustomer(Process process)
        {
            ResetFormCustomer();
            if (process != null)
            {
                TextBoxProcess.Text = process.Identifier;
            }
        }

        private void ResetFormCustomer()
        {
            TextBoxProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProcess");
        }

        public Boolean IsValid(ref String errorMessage)
        {
            // Any text already in errorMessage is kept, and each new error is appended on its own
            // line.
            StringBuilder errorMessageCollection = new StringBuilder(errorMessage);
            Boolean isValid = true;

            if (SelectedItem == null)
            {
                isValid = false;
                errorMessageCollection.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCustomer"));
            }

            errorMessage = errorMessageCollection.ToString();
            return isValid;
        }

        private void ImageChooseProcess_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                IProcessChooseHandler processChooseHandler = Di.Get<IProcessChooseHandler>();
                processChooseHandler.FilterGridProperty.Visibility = Visibility.Collapsed;
                // The filter keeps only processes whose type is SellingProcess and whose variation
                // is Confirmation, and Filter applies it before the dialog is shown.
                processChooseHandler.LambdaFilter += (t) => t.ProcessType == ProcessType.SellingProcess && t.ProcessVariation == ProcessVariation.Confirmation;
                processChooseHandler.Filter();
                processChooseHandler.Owner = _owner;
                processChooseHandler.ShowDialog();
                // The selection changes only when the dialog reports Saved; cancelling keeps the
                // previous process.
                if (processChooseHandler.Saved)
                {
                    SelectedItem = processChooseHandler.SelectedItem;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged instead of escaping the click handler.
                ex.Log(null);
            }
        }

        private void ImageClearProcess_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                SelectedItem = null;
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
    }
}
