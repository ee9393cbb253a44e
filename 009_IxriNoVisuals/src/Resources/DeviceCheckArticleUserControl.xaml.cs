/*
 * Shows and edits the property values of one device check article that belong to one check
 * template, and saves the outcome onto the article's instance. Initialize filters the article's
 * values to the template into DeviceCheckTemplatePropertyValues, the list that the ItemsControl,
 * IsValid and Save all share. Callers are expected to call IsValid before Save; Save hands the
 * list to the static HandleDeviceCheckArticle, which compares values, can mark the device broken
 * after a dialog, stores the instance and can create a flagged service process.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public partial class DeviceCheckArticleUserControl : System.Windows.Controls.UserControl
    {
        private Window _owner;

        public DeviceCheckArticle DeviceCheckArticle { get; private set; }

        public ArticleSummaryDeviceCheckTemplate ArticleSummaryDeviceCheckTemplate { get; private set; }

        public List<DeviceCheckTemplatePropertyValue> DeviceCheckTemplatePropertyValues { get; private set; }

        public DeviceCheckArticleUserControl(Window owner, DeviceCheckArticle deviceCheckArticle, ArticleSummaryDeviceCheckTemplate template)
        {
            InitializeComponent();

            Initialize(owner, deviceCheckArticle, template);
        }


        public void Initialize(Window owner, DeviceCheckArticle deviceCheckArticle, ArticleSummaryDeviceCheckTemplate template)
        {
            _owner = owner;
            this.DeviceCheckArticle = deviceCheckArticle;
            this.ArticleSummaryDeviceCheckTemplate = template;

            // ToList copies only the references, so edits made in the items control change the
            // article's own value objects; with a null template the right side is null, so only
            // values whose property or template is null are kept.
            DeviceCheckTemplatePropertyValues = deviceCheckArticle.DeviceCheckTemplatePropertyValues.Where(pv => pv.DeviceCheckTemplateProperty?.DeviceCheckTemplate == template?.DeviceCheckTemplate).ToList();

            ReRenderItemsControl();
        }

        public void ReRenderItemsControl()
        {
            // Values are shown by their template property's Order; a value without a template
            // property gets a null key and sorts first.
            ItemsControl.ItemsSource = DeviceCheckTemplatePropertyValues.OrderBy(dctpv => dctpv.DeviceCheckTemplateProperty?.Order);
            // Forces the items to be regenerated from the source, so changed values or order show
            // even when the collection itself did not change.
            ItemsControl.Items.Refresh();
        }


        public bool Save()
        {
            // Uses the global DataCollection.CurrentInstance rather than a stored collection;
            // exceptions from the save path propagate to the caller, so the true result is only
            // reached on success.
            HandleDeviceCheckArticle(_owner, DataCollection.CurrentInstance, DeviceCheckArticle, DeviceCheckTemplatePropertyValues);

            return true;
        }

        /// <summary>
        /// Appends to the incoming errorMessage rather than replacing it, so callers can gather
        /// messages from several controls.
        /// </summary>
        public bool IsValid(ref String errorMessage)
        {
            StringBuilder errorMessageBuilder = new StringBuilder(errorMessage);


            bool valid = true;

            foreach (DeviceCheckTemplatePropertyValue deviceCheckTemplatePropertyValue in DeviceCheckTemplatePropertyValues)
            {
                // Only values whose template property defines a Property are required; a missing
                // Value on any of them fails validation.
                if (deviceCheckTemplatePropertyValue.DeviceCheckTemplateProperty != null &&
                    deviceCheckTemplatePropertyValue.DeviceCheckTemplateProperty.Property != null &&
                    deviceCheckTemplatePropertyValue.Value == null)
                {
                    valid = false;

                    errorMessageBuilder.Append(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageMissingFields"));
                    // Stops at the first gap so the missing-fields message is appended once, no
                    // matter how many values are empty.
                    break;
                }
            }
            errorMessage = errorMessageBuilder.ToString();

            return valid;
        }


        /// <summary>
        /// These handlers forward typed text, focus loss and key-up events of the value text boxes
        /// to ValidationController, in a decimal and an integer variant.
        /// </summary>
        private void TextBox_PreviewTextInputDecimal(object sender, TextCompositionEventArgs e)
        {
            ValidationController.TextBoxValidationDecimal(sender, e);
        }

        private void TextBox_LostFocusDecimal(object sender, RoutedEventArgs e)
        {
            ValidationController.TextBoxValidationDecimalLostFocus(sender, e);
        }

        private void TextBox_KeyUpDecimal(object sender, KeyEventArgs e)
        {
            ValidationController.TextBoxLostFocusOnEnterDecimal(sender, e);
        }

        private void TextBox_PreviewTextInputInteger(object sender, TextCompositionEventArgs e)
        {
            ValidationController.TextBoxValidationNumeric(sender, e);
        }

        private void TextBox_LostFocusInteger(object sender, RoutedEventArgs e)
        {
            ValidationController.TextBoxValidationNumericLostFocus(sender, e);
        }

        private void TextBox_KeyUpInteger(object sender, KeyEventArgs e)
        {
            ValidationController.TextBoxLostFocusOnEnterNumeric(sender, e);
        }


        public static void HandleDeviceCheckArticle(Window owner, DataCollection dataCollection, DeviceCheckArticle deviceCheckArticle, List<DeviceCheckTemplatePropertyValue> deviceCheckTemplatePropertyValues)
        {
            // Without an article instance there is nothing to compare or store, so the whole
            // method does nothing.
            if (deviceCheckArticle.ArticleInstance != null)
            {
                // Create a string builder to construct th full description for the service process:
                StringBuilder sb = new StringBuilder();

                // Check whether a given number of properties is reached and the 'IsBroken'-Flag should be set.
                if (DeviceCheckController.CheckPropertyValueDifferences(dataCollection, sb, deviceCheckArticle.ArticleInstance, deviceCheckTemplatePropertyValues))
                {
                    // Sets only the check article's flag here; the instance is marked broken
                    // further down, when it is stored.
                    deviceCheckArticle.IsBroken = true;

                    DeviceCheckErrorResultHandler deviceCheckErrorResultHandler = new DeviceCheckErrorResultHandler(
                        dataCollection.Configuration,
                        string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDifferencesDeviceIsBroken"), sb.ToString()),
                        dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineDifferencesDeviceIsBroken"));
                    deviceCheckErrorResultHandler.Owner = owner;
                    deviceCheckErrorResultHandler.ShowDialog();

                    // The user's own note is added to the description only when the dialog is
                    // confirmed and the note is not empty.
                    if (deviceCheckErrorResultHandler.OK && !String.IsNullOrEmpty(deviceCheckErrorResultHandler.Message))
                    {
                        sb.AppendLine(deviceCheckErrorResultHandler.Message);
                    }
                }

                // Isbroken-Flag already set, add reason:
                if (!String.IsNullOrEmpty(deviceCheckArticle.IsBrokenDescription))
                {
                    sb.AppendLine(deviceCheckArticle.IsBrokenDescription);
                }

                // Save the device.
                if (DeviceCheckController.SetOverwritePropertyValuesForArticle(dataCollection, deviceCheckArticle.ArticleInstance, deviceCheckTemplatePropertyValues) || deviceCheckArticle.IsBroken)
                {
                    // The device is broken and gets a 'serviceAuftrag':
                    if (deviceCheckArticle.IsBroken)
                    {
                        // Mark the device broken.
                        deviceCheckArticle.ArticleInstance.IsBroken = true;
                    }

                    deviceCheckArticle.ArticleInstance.HasChanged = true;
                    StoringProcessor.HandleStorable(deviceCheckArticle.ArticleInstance);

                    // IsBroken may be true from an earlier check as well as from the difference
                    // check, and either case creates a service process.
                    if (deviceCheckArticle.IsBroken)
                    {
                        // The confirmation number is taken before the try, so if creating or
                        // storing the process fails, the log names the reserved identifier.
                        GenericNumber confirmationNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, dataCollection.CurrentClient, ProcessType.ServiceProcess, ProcessVariation.Confirmation);

                        try
                        {
                            Client client = dataCollection.Clients[dataCollection.Configuration.DefaultClientHashcode];

                            Process process = ProcessController.CreateServiceProcessForArticle(dataCollection, client, dataCollection.CurrentUser, deviceCheckArticle.ArticleInstance, sb.ToString(), confirmationNumber, null);
                            // The process is flagged as coming from a device check and stored with
                            // a synchronizing log data access object before it is added to the
                            // in-memory Processes list.
                            FlagsController.SetFlag(process, FlagType.OriginDeviceCheck);

                            SynchronizingLogDataAccessObject syncDAO = new SynchronizingLogDataAccessObject(dataCollection);
                            StoringProcessor.HandleStorable(dataCollection, syncDAO, process);

                            dataCollection.Processes.Add(process);
                        }
                        catch (Exception)
                        {
                            ExceptionLog.Log("Identifier " + confirmationNumber.ToPatternString() + "reserved but process not saved.", dataCollection.Configuration.LogPath);

                            // Rethrown after logging, so the failure reaches the caller of Save.
                            throw;
                        }
                    }
                }
            }
        }
    }
}
