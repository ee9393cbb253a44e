/*
 * Edit form for a print server, built from generic elements: name, owner type, template, printer
 * and visible-for-all. The owner type choice is limited to Process, BarcodeArticle and
 * DeviceCheckProtocol. Picking one refills the template list with only the templates of that owner
 * type, sorted by name. The form opens on a new PrintServer marked as loaded. Save validates,
 * stores the record, marks it changed, passes it to StoringProcessor and adds it to the collection
 * of print servers.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    public class PrintServerHandler : GenericHandler<PrintServer>
    {
        /// <summary>
        /// These two combo boxes are kept as fields because OwnerTypeChanged has to reach the
        /// template box when the owner type changes.
        /// </summary>
        private ComboBoxGenericUserControlElement _comboBoxOwnerType;
        private ComboBoxGenericUserControlElement _comboBoxTemplate;

        public PrintServerHandler(DataCollection dataCollection) : base(dataCollection)
        {
            List<IStorableHandlerUserControl<PrintServer>> uiElements = new List<IStorableHandlerUserControl<PrintServer>>();
            GenericUserControl<PrintServer> uiSection1 = new GenericUserControl<PrintServer>();



            List<IGenericUserControlElement> genericUserControlElements = new List<IGenericUserControlElement>();
            genericUserControlElements.Add(new StringGenericUserControlElement() { BindingPath = "Name", LabelText = "FormName", IsRequired = true, LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left });

            List<OwnerType> ownerTypes = new List<OwnerType>();
            ownerTypes.Add(OwnerType.Process);
            ownerTypes.Add(OwnerType.BarcodeArticle);
            ownerTypes.Add(OwnerType.DeviceCheckProtocol);
            _comboBoxOwnerType = new ComboBoxGenericUserControlElement() { BindingPath = "OwnerType", LabelText = "FormOwnerType", IsRequired = true, ItemsSource = ownerTypes, LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left };
            // The handler is attached before the element is added and built, so a change of owner
            // type always rebuilds the template choices.
            _comboBoxOwnerType.SetSelectionChanged(OwnerTypeChanged);
            genericUserControlElements.Add(_comboBoxOwnerType);

            // The template box starts with no items and is only filled once an owner type is
            // chosen.
            _comboBoxTemplate = new ComboBoxGenericUserControlElement() { BindingPath = "Template", LabelText = "FormTemplate", IsRequired = true, LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left };
            genericUserControlElements.Add(_comboBoxTemplate);

            genericUserControlElements.Add(new PrinterGenericUserControlElement() { BindingPath = "PrinterName", LabelText = "FormPrinter", IsRequired = true, LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left });
            genericUserControlElements.Add(new BoolGenericUserControlElement() { BindingPath = "VisibleForAll", LabelText = "FormVisibleForAll", LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left });

            uiSection1.BuildUI(genericUserControlElements);
            uiElements.Add(uiSection1);

            // The window has a fixed width of 500 and grows in height to fit its content, which
            // leaves room for the 450-wide elements.
            SizeToContent = SizeToContent.Height;
            Width = 500;
            ResizeMode = ResizeMode.NoResize;

            BuildUI(uiElements);

            // Set Title
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("PrintServer");

            // A fresh PrintServer with IsLoaded set to true is bound, so the form opens as a new
            // entry.
            AugmentForm(new PrintServer() { IsLoaded = true });
        }

        public void AugmentGrid(PrintServer printServer)
        {
        }

        /// <summary>
        /// Nothing is saved unless validation passes. The follow-up steps run only when SaveGeneric
        /// succeeds, and the record is marked changed before StoringProcessor handles it.
        /// </summary>
        public override bool Save()
        {
            bool successful = false;

            if (Validate())
            {
                successful = SaveGeneric();

                if (successful)
                {

                    CurrentStorable.HasChanged = true;


                    // Handle saved print server
                    StoringProcessor.HandleStorable(CurrentStorable);
                    _dataCollection.PrintServer.AddUnique(CurrentStorable);
                }
            }

            return successful;
        }

        public override bool Validate()
        {
            return this.ValidateGeneric();
        }

        /// <summary>
        /// The selected template is cleared before the items are replaced, so a template of the old
        /// owner type cannot stay selected. A null or non-OwnerType selection empties the list. Any
        /// exception, for example a sender that is not a ComboBox, is logged and not rethrown.
        /// </summary>
        public void OwnerTypeChanged(object? sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBox comboBox = (ComboBox)sender;
                OwnerType type = comboBox.SelectedItem as OwnerType;

                if (type != null)
                {
                    _comboBoxTemplate.Value = null;
                    _comboBoxTemplate.ItemsSource = _dataCollection.Templates.Where(t => t.OwnerType == type).OrderBy(t => t.Name).ToList();
                }
                else
                {
                    _comboBoxTemplate.Value = null;
                    _comboBoxTemplate.ItemsSource = null;
                }

            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
