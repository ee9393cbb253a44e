using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Extension;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Utilities;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.DataWarehouse.Webservice.Enum;
using IxriNo.Image;
using IxriNo.Image.Main_window;
using IxriNo.Utilities;
using IxriNo.Utilities.Extension;
using IxriNo.Visuals.Processing.Calculator;
using IxriNo.Visuals.Processing.Wrapper;
using IxriNo.Windows;
using CyraRex;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerGeneralTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerGeneralTabUserControl : UserControl
    {
        /// <summary>
        /// Control fields for the named elements of the tab's layout. Each one is paired with the
        /// label that captions it and, where a new entry can be created, a "New" micro button.
        /// </summary>
        internal System.Windows.Controls.Label LabelClient;
        internal System.Windows.Controls.ComboBox ComboBoxClient;
        internal System.Windows.Controls.Label ProcessVariationLabel;
        internal System.Windows.Controls.ComboBox ProcessVariationComboBox;
        internal ProcessHandlerProjectChooseUserControl ProcessHandlerProjectChooseUserControl;
        internal IxriNo.Visuals.Resources.ProcessHandlerProcessProjectChooseUserControl ProcessHandlerProcessProjectChooseUserControl;
        /// <summary>
        /// Several Grid fields wrap a label and its input together. Hiding or disabling the grid
        /// affects the whole row at once, without touching each control separately.
        /// </summary>
        internal System.Windows.Controls.Grid GridExternalProjectNumber;
        internal System.Windows.Controls.Label LabelExternalProjectNumber;
        internal System.Windows.Controls.TextBox TextBoxExternalProjectNumber;
        internal System.Windows.Controls.Label LabelIdentifier;
        internal System.Windows.Controls.TextBox TextBoxIdentifier;
        internal IxriNo.Visuals.Buttons.ButtonRefreshMicro ImageGetProcessNumber;
        internal System.Windows.Controls.Label LabelCostObjectNumber;
        internal System.Windows.Controls.TextBox TextBoxCostObjectNumber;
        internal System.Windows.Controls.Label LabelName;
        internal System.Windows.Controls.TextBox TextBoxName;
        internal System.Windows.Controls.Grid GridPriority;
        internal System.Windows.Controls.Label LabelPriority;
        internal System.Windows.Controls.ComboBox ComboBoxPriority;
        internal System.Windows.Controls.Grid GridProbability;
        internal System.Windows.Controls.Label LabelProbability;
        internal IxriNo.Visuals.Resources.NumericUpDownInt NumericUpDownProbability;
        internal System.Windows.Controls.Label LabelProbabilityPercent;
        /// <summary>
        /// The field name GridCycyle is spelled this way, and code referring to this grid must use
        /// that exact name.
        /// </summary>
        internal System.Windows.Controls.Grid GridCycyle;
        internal System.Windows.Controls.Label LabelCycle;
        internal System.Windows.Controls.ComboBox ComboBoxCycle;
        internal System.Windows.Controls.Label LabelIsAdditionalProcess;
        internal System.Windows.Controls.CheckBox CheckBoxIsAdditionalProcess;
        internal System.Windows.Controls.Grid GridManufacturingArticleSummary;
        internal System.Windows.Controls.Label LabelManufacturingArticleSummary;
        internal IxriNo.Visuals.Resources.NumericUpDownInt NumericUpDownManufacturingArticleAmount;
        internal IxriNo.Visuals.Resources.ArticleSelectionUserControl ArticleSelectionUserControlManufacturingArticleSummary;
        internal IxriNo.Visuals.Buttons.ButtonGenericMicro ButtonViewManufacturedArticle;
        internal IxriNo.Visuals.Buttons.ButtonGenericMicro ButtonAddManufacturingArticleComponentsAsPositions;
        internal System.Windows.Controls.Border BorderManufacturingArticleSummary;
        internal IxriNo.Visuals.Resources.ProcessHandlerCustomerChooseUserControl ProcessHandlerCustomerChooseUserControl;
        internal System.Windows.Controls.Grid GridBalance;
        internal System.Windows.Controls.Label LabelBalance;
        internal System.Windows.Controls.TextBox TextBoxBalance;
        internal System.Windows.Controls.Label LabelUnitBalance;
        internal System.Windows.Controls.Image ImageInfoNoticeBalance;
        internal IxriNo.Visuals.Resources.ProcessHandlerCustomerAddressUserControl ProcessHandlerCustomerAddressUserControl;
        internal IxriNo.Visuals.Resources.ProcessHandlerCustomerPersonUserControl ProcessHandlerCustomerPersonUserControl;
        internal IxriNo.Visuals.Resources.PersonPaymentDiscountUserControl CustomerPaymentDiscountUserControl;
        internal IxriNo.Visuals.Buttons.ButtonApplySmall ButtonSaveDiscountToCustomerData;
        internal IxriNo.Visuals.Resources.FileInformationUserControl FileInformationUserControl;
        /// <summary>
        /// GridMainRight is declared as a StackPanel despite its name, so it offers no Grid rows or
        /// columns.
        /// </summary>
        internal System.Windows.Controls.StackPanel GridMainRight;
        internal System.Windows.Controls.Label LabelDate;
        internal System.Windows.Controls.DatePicker DatePickerDate;
        internal System.Windows.Controls.CheckBox CheckBoxExcludeFromBalanceCalculation;
        internal System.Windows.Controls.Label LabelDeliveryDate;
        internal System.Windows.Controls.DatePicker DatePickerDeliveryDate;
        internal System.Windows.Controls.CheckBox CheckBoxDeliveryDateConfirmed;
        internal System.Windows.Controls.CheckBox CheckBoxDeliveryRelease;
        internal System.Windows.Controls.Label LabelPickupDate;
        internal System.Windows.Controls.DatePicker DatePickerPickupDate;
        internal System.Windows.Controls.Grid GridExpectedInvoice;
        internal System.Windows.Controls.Label LabelExpectedInvoiceDate;
        internal System.Windows.Controls.DatePicker DatePickerExpectedInvoiceDate;
        internal System.Windows.Controls.Grid GridValidUntil;
        internal System.Windows.Controls.Label LabelValidUntil;
        internal System.Windows.Controls.DatePicker DatePickerValidUntilDate;
        internal System.Windows.Controls.Label LabelAgent;
        internal System.Windows.Controls.ComboBox ComboBoxAgent;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewAgent;
        internal System.Windows.Controls.Label LabelProjectManager;
        internal System.Windows.Controls.ComboBox ComboBoxProjectManager;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewProjectManager;
        internal System.Windows.Controls.Label LabelProcessDriver;
        internal System.Windows.Controls.ComboBox ComboBoxProcessDriver;
        internal System.Windows.Controls.Label LabelDisponent;
        internal System.Windows.Controls.ComboBox ComboBoxDisponent;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewDisponent;
        internal System.Windows.Controls.Label LabelPriceGroup;
        internal System.Windows.Controls.ComboBox ComboBoxPriceGroup;
        internal System.Windows.Controls.Label LabelTax;
        internal System.Windows.Controls.ComboBox ComboBoxTax;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewTax;
        internal System.Windows.Controls.Label LabelShipping;
        internal System.Windows.Controls.ComboBox ComboBoxShipping;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewShipping;
        internal System.Windows.Controls.Grid GridShippingReturn;
        internal System.Windows.Controls.Label LabelShippingReturn;
        internal System.Windows.Controls.ComboBox ComboBoxShippingReturn;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewShippingReturn;
        internal System.Windows.Controls.Label LabelPayment;
        internal System.Windows.Controls.ComboBox ComboBoxPayment;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewPayment;
        internal IxriNo.Visuals.Buttons.ButtonCalculatorMicro ImageSkontoCalc;
        internal System.Windows.Controls.Grid GridValuta;
        internal System.Windows.Controls.Label LabelValuta;
        internal System.Windows.Controls.ComboBox ComboBoxValuta;
        internal System.Windows.Controls.DatePicker DatePickerValuta;
        internal System.Windows.Controls.Label LabelTerms;
        internal System.Windows.Controls.ComboBox ComboBoxTerms;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewTerms;
        internal System.Windows.Controls.Label LabelCostCenter;
        internal System.Windows.Controls.ComboBox ComboBoxCostCenter;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewCostCenter;
        internal System.Windows.Controls.Label LabelCounterCostCenter;
        internal System.Windows.Controls.ComboBox ComboBoxCounterCostCenter;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewCounterCostCenter;
        internal System.Windows.Controls.Grid GridCashBook;
        internal System.Windows.Controls.Label LabelCashBook;
        internal System.Windows.Controls.ComboBox ComboBoxCashBook;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewCashBook;
        internal System.Windows.Controls.Label LabelNetGross;
        internal System.Windows.Controls.ComboBox ComboBoxNetGross;
        internal System.Windows.Controls.Label LabelCurrency;
        internal System.Windows.Controls.ComboBox ComboBoxCurrency;
        internal IxriNo.Visuals.Buttons.ButtonCalculatorMicro ImageCurrencyCalcImage;
        internal System.Windows.Controls.Grid GridOfferValidity;
        internal System.Windows.Controls.Label LabelOfferValidity;
        internal System.Windows.Controls.ComboBox ComboBoxOfferValidity;
        internal System.Windows.Controls.Label LabelWeeks;
        internal System.Windows.Controls.DatePicker DatePickerOfferValidity;
        internal System.Windows.Controls.Label LabelOfferReminderDate;
        internal System.Windows.Controls.DatePicker DatePickerOfferReminderDate;
        internal System.Windows.Controls.CheckBox CheckBoxAutomateOfferReminder;
        internal System.Windows.Controls.Label LabelAssignment;
        internal System.Windows.Controls.ComboBox ComboBoxAssignment;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewAssignment;
        internal System.Windows.Controls.Label LabelTargetLanguage;
        internal System.Windows.Controls.ComboBox ComboBoxTargetLanguage;
        internal System.Windows.Controls.Grid GridSourceWarehouse;
        internal System.Windows.Controls.Label LabelSourceWarehouse;
        internal System.Windows.Controls.ComboBox ComboBoxSourceWarehouse;
        internal System.Windows.Controls.Grid GridTargetWarehouse;
        internal System.Windows.Controls.Label LabelTargetWarehouse;
        internal System.Windows.Controls.ComboBox ComboBoxTargetWarehouse;
        internal System.Windows.Controls.Grid GridProductionType;
        internal System.Windows.Controls.Label LabelProductionType;
        internal System.Windows.Controls.ComboBox ComboBoxProductionType;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewProductionType;
        internal System.Windows.Controls.Grid GridProjectFeeScale;
        internal System.Windows.Controls.Label LabelProjectFeeScale;
        internal System.Windows.Controls.ComboBox ComboBoxProjectFeeScale;
        internal System.Windows.Controls.CheckBox CheckBoxFreezeProjectFee;
        internal System.Windows.Controls.Grid GridSecurityDepositRate;
        internal System.Windows.Controls.Label LabelSecurityDepositRate;
        internal System.Windows.Controls.ComboBox ComboBoxSecurityDepositRate;
        internal System.Windows.Controls.Grid GridInsurance;
        internal System.Windows.Controls.Label LabelInsurance;
        internal System.Windows.Controls.ComboBox ComboBoxInsurance;
        internal System.Windows.Controls.CheckBox CheckBoxFreezeInsurance;
        internal System.Windows.Controls.Image ImageInfoInsurance;
        internal System.Windows.Controls.Grid GridDocumentOrderConfirmation;
        internal System.Windows.Controls.Label LabelDocumentOffer;
        internal IxriNo.Visuals.Resources.SingleDocumentUserControl OfferDocumentUserControl;
        internal System.Windows.Controls.Label LabelDocumentOrderConfirmation;
        internal IxriNo.Visuals.Resources.SingleDocumentUserControl OrderConfirmationDocumentUserControl;
        internal System.Windows.Controls.Grid GridDocumentReceipt;
        internal System.Windows.Controls.Label LabelDocumentReceipt;
        internal IxriNo.Visuals.Resources.SingleDocumentUserControl ReceiptDocumentUserControl;
        internal System.Windows.Controls.Label LabelReceiptNumber;
        internal System.Windows.Controls.TextBox TextBoxReceiptNumber;
        internal IxriNo.Visuals.Buttons.ButtonGenericMicro ButtonImportPdfa;
        internal System.Windows.Controls.Label LabelReceiptDate;
        internal System.Windows.Controls.DatePicker DatePickerReceiptDate;
        internal System.Windows.Controls.Label LabelInvoiceDueDateOverwritten;
        internal System.Windows.Controls.DatePicker DatePickerInvoiceDueDateOverwritten;
        internal System.Windows.Controls.Grid GridConfirmationOfDelivery;
        internal System.Windows.Controls.Label LabelConfirmationOfDelivery;
        internal IxriNo.Visuals.Resources.SingleDocumentUserControl ConfirmationOfDeliveryDocumentUserControl;
        internal IxriNo.Visuals.Buttons.ButtonNewSmall ButtonCreateConfirmationOfDeliveryReminder;
        internal System.Windows.Controls.Label LabelConfirmationOfDeliveryReminderCreated;
        internal System.Windows.Controls.Grid GridStocktaking;
        internal System.Windows.Controls.Label LabelStocktaking;
        internal System.Windows.Controls.CheckBox CheckBoxMarkForStocktaking;
        internal System.Windows.Controls.Label LabelPreText;
        /// <summary>
        /// TextBoxPreText and TextBoxPostText use InvisibleTextBox rather than the standard TextBox
        /// used for the other text fields.
        /// </summary>
        internal IxriNo.Visuals.Resources.InvisibleTextBox TextBoxPreText;
        internal IxriNo.Visuals.Buttons.ButtonSelectMicro ImageChoosePreText;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewPreText;
        internal IxriNo.Visuals.Buttons.ButtonEditMicro ImageEditPreText;
        internal System.Windows.Controls.Label LabelPostText;
        internal IxriNo.Visuals.Resources.InvisibleTextBox TextBoxPostText;
        internal IxriNo.Visuals.Buttons.ButtonSelectMicro ImageChoosePostText;
        internal IxriNo.Visuals.Buttons.ButtonNewMicro ImageNewPostText;
        internal IxriNo.Visuals.Buttons.ButtonEditMicro ImageEditPostText;
        internal System.Windows.Controls.Border BorderWorkingDays;
        internal IxriNo.Visuals.Resources.ProcessWorkingDaysUserControl ProcessWorkingDaysUserControl;
        internal System.Windows.Controls.Label LabelStatus;
        internal System.Windows.Controls.ComboBox ComboBoxStatus;
        internal System.Windows.Controls.Image ImageInfoProcessStatus;
        internal System.Windows.Controls.Label LabelCommentary;
        internal System.Windows.Controls.TextBox TextBoxCommentary;
        internal System.Windows.Controls.Label LabelCommentary2;
        internal System.Windows.Controls.TextBox TextBoxCommentary2;
        internal System.Windows.Controls.Label LabelCommentary3;
        internal System.Windows.Controls.TextBox TextBoxCommentary3;
        internal System.Windows.Controls.Label LabelExternalIdentifier;
        internal System.Windows.Controls.TextBox TextBoxExternalIdentifier;
        internal System.Windows.Controls.Grid GridReceiptNoteInformation;
        internal System.Windows.Controls.Label LabelReceiptDeliveryNoteNumber;
        internal System.Windows.Controls.TextBox TextBoxReceiptDeliveryNoteNumber;
        internal System.Windows.Controls.Label LabelReceiptComment;
        internal System.Windows.Controls.TextBox TextBoxReceiptComment;
        internal System.Windows.Controls.Grid GridEncashment;
        internal System.Windows.Controls.Label LabelIsEncashment;
        internal System.Windows.Controls.CheckBox CheckBoxIsEncashment;

        /// <summary>
        /// Wires the control events to their handlers in code rather than in markup. Each call adds
        /// another subscription, so this must run only once per instance; a second call would make
        /// every handler below fire twice per change.
        /// </summary>
        private void AttachControlEventHandlers()
        {
            ComboBoxClient.SelectionChanged += ComboBoxClient_SelectionChanged;
            ProcessVariationComboBox.SelectionChanged += ProcessVariationComboBox_SelectionChanged;
            TextBoxName.TextChanged += TextBoxName_TextChanged_1;
            DatePickerDate.SelectedDateChanged += DatePickerDate_SelectedDateChanged;
            ComboBoxProjectManager.SelectionChanged += ComboBoxProjectManager_SelectionChanged;
            ComboBoxPriceGroup.SelectionChanged += ComboBoxPriceGroup_SelectionChanged_1;
            ComboBoxTax.SelectionChanged += ComboBoxTax_SelectionChanged_1;
            ComboBoxPayment.SelectionChanged += ComboBoxPayment_SelectionChanged;
            ComboBoxCostCenter.SelectionChanged += ComboBoxCostCenter_SelectionChanged;
            ComboBoxCounterCostCenter.SelectionChanged += ComboBoxCounterCostCenter_SelectionChanged;
            ComboBoxCashBook.SelectionChanged += ComboBoxCashBook_SelectionChanged;
            ComboBoxNetGross.SelectionChanged += ComboBoxNetGross_SelectionChanged;
            ComboBoxCurrency.SelectionChanged += ComboBoxCurrency_SelectionChanged_1;
            ComboBoxOfferValidity.SelectionChanged += ComboBoxOfferValidity_SelectionChanged;
            ComboBoxSourceWarehouse.SelectionChanged += ComboBoxSourceWarehouse_SelectionChanged;
            ComboBoxProductionType.SelectionChanged += ComboBoxProductionType_SelectionChanged;
            // ButtonImportPdfa is the only button wired here. The other buttons declared above get
            // no handler from this method.
            ButtonImportPdfa.Click += ButtonImportPdfa_Click;
            DatePickerReceiptDate.SelectedDateChanged += DatePickerReceiptDate_SelectedDateChanged;
            // ProcessWorkingDaysUserControl exposes its own events rather than WPF routed events.
            // The three subscriptions below are the only way this tab learns of changes to working
            // days and day factors made inside that control.
            ProcessWorkingDaysUserControl.OnWorkingDaysChanged += ProcessWorkingDaysUserControl_OnWorkingDaysChanged;
            ProcessWorkingDaysUserControl.OnDayFactorTypeChanged += ProcessWorkingDaysUserControl_OnDayFactorTypeChanged;
            ProcessWorkingDaysUserControl.OnDayFactorChanged += ProcessWorkingDaysUserControl_OnDayFactorChanged;
        }

        /// <summary>
        /// Reports whether another job already holds the number typed into TextBoxIdentifier within
        /// the same numbering scheme. All three conditions must hold, so a job that only shares the
        /// number but falls under a different scheme does not count.
        /// </summary>
        private bool IsOtherProcessWithSameIdentifier(Process p) => p.Hashcode != _process.Hashcode &&
                                       p.Identifier == TextBoxIdentifier.Text &&
                                       GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, p.Client, p.ProcessType, p.ProcessVariation) ==
                                       GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, ComboBoxClient.SelectedItem as Client, _process.ProcessType, ProcessVariationComboBox.SelectedItem as ProcessVariation);
    }
}
