/*
 * Hosts the person ribbon. The constructor gathers the action buttons into a list, caps the limit
 * field and fills the detail-search combo box. TranslateControls later fills every caption and
 * tooltip for one PersonType: customer and supplier get their own tooltip keys, crew gets only a
 * different heading and new-person caption, and the shared captions apply to every type. It ends
 * by calling EnableRestrictionChecks, which registers the ribbon's groups and controls with
 * RestrictionController under key strings, but only for supplier and customer. Changing the
 * detail-search selection rewrites that text box's watermark from the current translation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Ribbon
{
    public partial class PersonRibbon : UserControl
    {
        #region Fields

        /// <summary>
        /// Holds the eleven buttons collected in the constructor, in order from New to Reset; it is
        /// built once and not changed elsewhere in this file.
        /// </summary>
        private List<IButton> _unlockButtonList;

        #endregion Fields

        #region Constructors and destructors

        public PersonRibbon()
        {
            // InitializeComponent must run first, because the named controls added and configured
            // below are created by it.
            InitializeComponent();
            _unlockButtonList = new List<IButton>();
            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(CopyButton);
            _unlockButtonList.Add(ExportPrintButton);
            _unlockButtonList.Add(ExportPDFButton);
            _unlockButtonList.Add(ExportCSVButton);
            _unlockButtonList.Add(ExportExcelButton);
            _unlockButtonList.Add(ImportCSVButton);
            _unlockButtonList.Add(SearchButton);
            _unlockButtonList.Add(ResetButton);
            // Caps the limit field at six characters of input.
            NumericUpDownLimit.MaxLength = 6;
            // DetailSearch.GetAll supplies the choices, and index 0 preselects the first one, so
            // the combo box starts with a choice whenever the list is not empty.
            ComboBoxDetailSearch.ItemsSource = DetailSearch.GetAll();
            ComboBoxDetailSearch.SelectedIndex = 0;
        }

        #endregion Constructors and destructors

        #region Public methods

        /// <summary>
        /// Übersetzt alle benutzten Elemente einer Componente
        /// </summary>
        public void TranslateControls(DataCollection dataCollection, PersonType personType)
        {
            // One translator built from dataCollection serves every lookup below, with each key
            // passed as a string.
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = translator.TranslateCode("RibbonLargeNew");
            // The four entries of NewButton's dropdown get their own captions; for crew the person
            // entry is overwritten further down.
            NewButton.NewPersonButton.Text = translator.TranslateCode("PersonContact");
            NewButton.NewCompanyButton.Text = translator.TranslateCode("CompanyContact");
            NewButton.NewAddressButton.Text = translator.TranslateCode("CompanyAddress");
            NewButton.NewContactButton.Text = translator.TranslateCode("Contact");
            EditButton.Text = translator.TranslateCode("RibbonMediumEdit");
            DeleteButton.Text = translator.TranslateCode("RibbonMediumDelete");
            CopyButton.Text = translator.TranslateCode("RibbonMediumCopy");
            // The limit field gets only a tooltip here and no caption.
            NumericUpDownLimit.ToolTip = translator.TranslateCode("ToolTipLimit");



            ExportPrintButton.Text = translator.TranslateCode("RibbonLargePrint");
            ExportPDFButton.Text = translator.TranslateCode("RibbonLargePDF");
            ExportCSVButton.Text = translator.TranslateCode("RibbonLargeCSV");
            ButtonMapSmall.Text = translator.TranslateCode("RibbonTourPlanMap");
            ButtonTourOverview.Text = translator.TranslateCode("RibbonTourOverview");
            // The simple search box translates its own parts; its TextBoxSearch tooltip is set
            // again below, but only for customer and supplier.
            TextBoxSearchUserControl.TranslateControls(dataCollection);
            TextBoxDetailSearch.ToolTip = translator.TranslateCode("DetailSearchToolTip");
            TextBoxDetailSearch.TextBoxSearch.ToolTip = translator.TranslateCode("DetailSearchToolTip");
            ComboBoxDetailSearch.ToolTip = translator.TranslateCode("DetailSearchToolTip");

            // Only Customer, Supplier and Crew have a branch; any other type keeps just the shared
            // captions, and HandleItemTextBlock is then left untranslated.
            if (personType == PersonType.Customer)
            {
                translator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleCustomer");
                translator.TranslateToolTipOfButton(NewButton, "ToolTipCustomerNewButton");
                translator.TranslateToolTipOfButton(EditButton, "ToolTipCustomerEditButton");
                translator.TranslateToolTipOfButton(CopyButton, "ToolTipCustomerCopyButton");
                translator.TranslateToolTipOfButton(DeleteButton, "ToolTipCustomerDeleteButton");
                translator.TranslateToolTipOfButton(ExportPrintButton, "ToolTipCustomerExportPrintButton");
                translator.TranslateToolTipOfButton(ExportPDFButton, "ToolTipCustomerExportPDFButton");
                translator.TranslateToolTipOfButton(ExportCSVButton, "ToolTipCustomerExportCSVButton");
                translator.TranslateToolTipOfButton(ImportCSVButton, "ToolTipCustomerImportCSVButton");
                TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipCustomerFilterTextBox");
            }
            else if (personType == PersonType.Supplier)
            {
                translator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleSupplier");
                translator.TranslateToolTipOfButton(NewButton, "ToolTipSupplierNewButton");
                translator.TranslateToolTipOfButton(EditButton, "ToolTipSupplierEditButton");
                translator.TranslateToolTipOfButton(CopyButton, "ToolTipSupplierCopyButton");
                translator.TranslateToolTipOfButton(DeleteButton, "ToolTipSupplierDeleteButton");
                translator.TranslateToolTipOfButton(ExportPrintButton, "ToolTipSupplierExportPrintButton");
                translator.TranslateToolTipOfButton(ExportPDFButton, "ToolTipSupplierExportPDFButton");
                translator.TranslateToolTipOfButton(ExportCSVButton, "ToolTipSupplierExportCSVButton");
                translator.TranslateToolTipOfButton(ImportCSVButton, "ToolTipSupplierImportCSVButton");
                TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipSupplierFilterTextBox");
            }
            else if (personType == PersonType.Crew)
            {
                // Crew keeps the generic captions set so far and gets no type-specific tooltips;
                // only the new-person caption and the group heading change.
                NewButton.NewPersonButton.Text = translator.TranslateCode("Crew");
                translator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleCrew");
            }

            // The export, import, filter and view headings are shared by every person type.
            translator.TranslateTextBlock(HandleExportTextBlock, "RibbonHandleExport");
            translator.TranslateTextBlock(HandleImportTextBlock, "RibbonHandleImport");
            translator.TranslateTextBlock(HandleFilterTextBlock, "RibbonHandleFilter");
            translator.TranslateTextBlock(HandleViewTextBlock, "RibbonHandleView");

            translator.TranslateCheckbox(CheckBoxFilterShowContacts, "CheckBoxShowContacts");

            ComboBoxFilterGroup.ToolTip = translator.TranslateCode("ToolTipFiterPersonGroup");
            // Placeholder text gets an ellipsis appended, e.g. if the key translates to Group, the
            // box shows Group...
            ComboBoxFilterGroup.DefaultText = translator.TranslateCode("GridPersonGroup") + "...";
            ComboBoxAssignment.DefaultText = translator.TranslateCode("GridAssignment") + "...";
            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
            translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");

            // The Num variants of search and reset get the same keys as the main pair, so both
            // sets read alike.
            SearchButtonNum.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButtonNum, "ToolTipFilterSearchButton");
            translator.TranslateToolTipOfButton(ResetButtonNum, "ToolTipFilterResetButton");
            ResetButtonNum.Text = translator.TranslateCode("RibbonLargeReset");

            // Each call of TranslateControls registers the restriction checks again.
            this.EnableRestrictionChecks(personType);
        }

        #endregion Public methods

        #region Methods

        /// <summary>
        /// Maps the person type to a ribbon owner by its Value string and hands each guarded
        /// element to RestrictionController with a key; a group's Grid and its Limiter share one
        /// key, e.g. PersonBlock.
        /// </summary>
        private void EnableRestrictionChecks(PersonType personType)
        {
            OwnerType ownerType = null;
            // The two tests are exclusive, since Value holds a single string; crew or any other
            // value leaves ownerType null, and nothing is registered.
            if (personType.Value == "SUPPLIER")
            {
                ownerType = OwnerType.SupplierRibbon;
            }
            if (personType.Value == "CUSTOMER")
            {
                ownerType = OwnerType.CustomerRibbon;
            }
            if (ownerType != null)
            {
                RestrictionController.EnableRestrictionChecks(this.GridPerson, ownerType, "PersonBlock");
                RestrictionController.EnableRestrictionChecks(this.LimiterPerson, ownerType, "PersonBlock");
                RestrictionController.EnableRestrictionChecks(this.NewButton, ownerType, "ButtonNew");
                RestrictionController.EnableRestrictionChecks(this.EditButton, ownerType, "ButtonEdit");
                RestrictionController.EnableRestrictionChecks(this.DeleteButton, ownerType, "ButtonDelete");
                RestrictionController.EnableRestrictionChecks(this.CopyButton, ownerType, "ButtonCopy");

                // Each export button gets its own key alongside the shared ExportBlock key of its
                // group.
                RestrictionController.EnableRestrictionChecks(this.GridExport, ownerType, "ExportBlock");
                RestrictionController.EnableRestrictionChecks(this.LimiterExport, ownerType, "ExportBlock");
                RestrictionController.EnableRestrictionChecks(this.ExportPrintButton, ownerType, "ButtonExportPrint");
                RestrictionController.EnableRestrictionChecks(this.ExportPDFButton, ownerType, "ButtonExportPdf");
                RestrictionController.EnableRestrictionChecks(this.ExportCSVButton, ownerType, "ButtonExportCsv");
                RestrictionController.EnableRestrictionChecks(this.ExportExcelButton, ownerType, "ButtonExportExcel");

                // The import group passes only its block key; ImportCSVButton is not registered on
                // its own.
                RestrictionController.EnableRestrictionChecks(this.GridImport, ownerType, "ImportBlock");
                RestrictionController.EnableRestrictionChecks(this.LimiterImport, ownerType, "ImportBlock");

                RestrictionController.EnableRestrictionChecks(this.GridFilter, ownerType, "FilterBlock");
                RestrictionController.EnableRestrictionChecks(this.LimiterFilter, ownerType, "FilterBlock");
                RestrictionController.EnableRestrictionChecks(this.TextBoxSearchUserControl, ownerType, "TextBoxSearchUserControl");
                RestrictionController.EnableRestrictionChecks(this.ComboBoxDetailSearch, ownerType, "DetailSearch");
                // The combo box and the text box of the detail search share the DetailSearch key.
                RestrictionController.EnableRestrictionChecks(this.TextBoxDetailSearch, ownerType, "DetailSearch");
                RestrictionController.EnableRestrictionChecks(this.ComboBoxFilterGroup, ownerType, "ComboBoxFilterGroup");
                RestrictionController.EnableRestrictionChecks(this.ComboBoxAssignment, ownerType, "ComboBoxAssignment");

                // Elements collapsed at this moment are skipped, so a control that becomes visible
                // later is not registered by this call.
                if (this.LimitedSearch.Visibility != Visibility.Collapsed)
                {
                    RestrictionController.EnableRestrictionChecks(this.LimitedSearch, ownerType, "LimitedSearch");
                }
                if (this.SearchButton.Visibility != Visibility.Collapsed)
                {
                    RestrictionController.EnableRestrictionChecks(this.SearchButton, ownerType, "ButtonSearch");
                }
                if (this.ResetButton.Visibility != Visibility.Collapsed)
                {
                    RestrictionController.EnableRestrictionChecks(this.ResetButton, ownerType, "ButtonReset");
                }
                
                // The view group is registered whatever its visibility, unlike the tourplan area
                // below.
                RestrictionController.EnableRestrictionChecks(this.GridView, ownerType, "ViewBlock");

                if (this.GridTourplan.Visibility != Visibility.Collapsed)
                {
                    RestrictionController.EnableRestrictionChecks(this.GridTourplan, ownerType, "Tourplan");
                }

            }
        }

        #endregion Methods

        #region Events methods

        /// <summary>
        /// Rebuilds the watermark from the translated SearchFor text, a space and the chosen entry;
        /// e.g. a translation "Search for" and an entry shown as Name give "Search for Name".
        /// </summary>
        private void ComboBoxDetailSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With no selection or an item that is not a DetailSearch, searchType is null and
                // ToString throws; the catch logs it and the watermark keeps its old text.
                DetailSearch searchType = this.ComboBoxDetailSearch.SelectedItem as DetailSearch;
                string searchFor = DataCollection.CurrentInstance.GetTranslation("SearchFor");

                this.TextBoxDetailSearch.TextBlockWaterMark.Text = searchFor + " " + searchType.ToString();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion Events methods
    }
}
