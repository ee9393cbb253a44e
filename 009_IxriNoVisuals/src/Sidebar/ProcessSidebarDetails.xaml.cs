/*
 * Fills a sidebar panel with the details of one process and the person attached to it, and blanks
 * the panel again. Initialize must run first: it stores the data collection, wires the phone,
 * email, web address and file information child controls, translates every caption and registers
 * each label and value control for restriction checks. After that, RenderExpanderContentDetails
 * copies process and person values into the controls, and ResetExpanderContentDetails clears them.
 * Render reads the date format from the stored data collection, so calling it before Initialize
 * fails with a null reference.
 */
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Sidebar;

public partial class ProcessSidebarDetails
{
    #region Variables

    /// <summary>
    /// Set only by Initialize. RenderExpanderContentDetails reads it through a null-forgiving
    /// operator, both for the date format and for the net/gross presentation.
    /// </summary>
    private DataCollection? _dataCollection;
    /// <summary>
    /// Window passed to Initialize, which also hands it straight to the three phone controls.
    /// </summary>
    private Window? _owner;

    /// <summary>
    /// Process and person most recently passed to RenderExpanderContentDetails.
    /// ResetExpanderContentDetails does not clear them, so they keep pointing at the last rendered
    /// process after the panel is blanked.
    /// </summary>
    private Process? _currentProcess;
    private Person? _currentPerson;

    #endregion

    #region Load

    /// <summary>
    /// Builds the visual tree only. The child controls stay unconfigured until Initialize is
    /// called.
    /// </summary>
    public ProcessSidebarDetails()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Order matters here: the child controls are initialized before translation and restriction
    /// registration. The phone controls get the owner window and calling handler, while the email
    /// and web address controls get only the data collection. All five receive the same trailing
    /// true flag.
    /// </summary>
    public void Initialize(DataCollection dataCollection, Window owner, ICallingHandlerManager callingHandler)
    {
        _dataCollection = dataCollection;
        _owner = owner;

        // Tel, Tel2 and Mobile get identical setup, so they differ only in the person property
        // that Render and Reset write into them.
        TextBoxTelUserControl.Initialize(_dataCollection, owner, callingHandler, true);
        TextBoxTel2UserControl.Initialize(_dataCollection, owner, callingHandler, true);
        TextBoxMobileUserControl.Initialize(_dataCollection, owner, callingHandler, true);
        TextBoxEmailUserControl.Initialize(_dataCollection, true);
        TextBoxWebAddressUserControl.Initialize(_dataCollection, true);

        // Gets the data collection here. Render and Reset later pass it a process, or null, to
        // display.
        FileInformationUserControl.Initialize(_dataCollection);

        // Uses the parameter rather than the field, although both hold the same instance at this
        // point.
        TranslateControls(dataCollection);
        EnableRestrictionChecks();
    }

    /// <summary>
    /// Public, so it can be run again on an initialized panel to re-caption it. It only sets
    /// captions and never touches displayed values.
    /// </summary>
    public void TranslateControls(DataCollection dataCollection)
    {
        // Culture setup runs before the translator is obtained, so the translator works with the
        // culture set up for this data collection.
        CultureControls.InitializeCulture(dataCollection);
        // A translator instance is requested for the given data collection and reused for every
        // caption below.
        var translater = ControlTranslator.Instance(dataCollection);

        translater.TranslateExpander(ExpanderContentDetailsExpanderDefinition, "ExpanderDefinition");
        translater.TranslateExpander(ExpanderContentDetailsExpanderContact, "ExpanderContact");
        translater.TranslateExpander(ExpanderContentDetailsExpanderWorkingDays, "ExpanderWorkingDays");
        translater.TranslateExpander(ExpanderContentDetailsExpanderCommentary, "ExpanderCommentary");
        translater.TranslateExpander(ExpanderContentDetailsExpanderFileinformation, "ExpanderFileInformation");

        // Labels are translated by key with a null third argument throughout. Keys follow "Form"
        // plus the field name, except where noted, such as the working days label using
        // "FormWorkingdays".
        translater.TranslateLabel(LabelType, "FormType", null);
        translater.TranslateLabel(LabelVariation, "FormProcessVariation", null);
        translater.TranslateLabel(LabelProject, "FormProject", null);
        translater.TranslateLabel(LabelIdentifier, "FormIdentifier", null);

        translater.TranslateLabel(LabelPriority, "FormPriority", null);
        translater.TranslateLabel(LabelProbability, "FormProbability", null);
        translater.TranslateLabel(LabelDate, "FormDate", null);
        translater.TranslateLabel(LabelPriceGroup, "FormPriceGroup", null);
        translater.TranslateLabel(LabelTax, "FormTax", null);
        translater.TranslateLabel(LabelShipping, "FormShipping", null);
        translater.TranslateLabel(LabelPayment, "FormPayment", null);
        translater.TranslateLabel(LabelTerms, "FormTerms", null);
        translater.TranslateLabel(LabelNetGross, "FormNetGross", null);
        translater.TranslateLabel(LabelCurrency, "FormCurrency", null);
        translater.TranslateLabel(LabelPersonNumber, "FormPersonNumber", null);
        translater.TranslateLabel(LabelCompany, "FormCompany", null);
        translater.TranslateLabel(LabelName2, "FormName2", null);

        // The address labels are named with the field first (StreetLabel, ZipcodeLabel,
        // CityLabel), unlike the Label-prefixed ones around them. Their keys still follow the
        // "Form" pattern.
        translater.TranslateLabel(StreetLabel, "FormStreet", null);
        translater.TranslateLabel(ZipcodeLabel, "FormZipcode", null);
        translater.TranslateLabel(CityLabel, "FormCity", null);
        translater.TranslateLabel(LabelCountry, "FormCountry", null);
        translater.TranslateLabel(LabelAddressExtra, "FormAddressAddition", null);
        translater.TranslateLabel(LabelAddressExtra2, "FormAddressAddition2", null);
        translater.TranslateLabel(LabelAddressExtra3, "FormAddressAddition3", null);
        translater.TranslateLabel(LabelGender, "FormGender", null);
        translater.TranslateLabel(LabelTitle, "FormTitle", null);
        translater.TranslateLabel(LabelFirstname, "FormFirstname", null);
        translater.TranslateLabel(LabelLastname, "FormLastname", null);

        translater.TranslateLabel(LabelTel, "FormTel", null);
        translater.TranslateLabel(LabelTel2, "FormTel2", null);
        translater.TranslateLabel(LabelMobile, "FormMobile", null);
        translater.TranslateLabel(LabelFax, "FormFax", null);
        translater.TranslateLabel(LabelEmail, "FormEmail", null);
        translater.TranslateLabel(LabelWebAddress, "FormWebAddress", null);
        // Working days, amount, charged and roll day labels caption the precalculated day counts
        // that Render fills from the process.
        translater.TranslateLabel(LabelWorkingDays, "FormWorkingdays", null);
        translater.TranslateLabel(LabelAmountDays, "FormAmountDays", null);
        translater.TranslateLabel(LabelChargedDays, "FormChargedDays", null);
        translater.TranslateLabel(LabelRollDays, "FormRollDays", null);

        // The comment fields use "FormProcessComment..." keys, not "FormComment...".
        translater.TranslateLabel(LabelCommentary, "FormProcessComment", null);
        translater.TranslateLabel(LabelCommentary2, "FormProcessComment2", null);
        translater.TranslateLabel(LabelCommentary3, "FormProcessComment3", null);
    }

    /// <summary>
    /// Every field is registered twice, once for its label and once for its value control, with the
    /// same owner type and the same property path. This keeps a caption and its value under one
    /// rule. Process fields use the bare property name. Person fields use a "Person." prefix
    /// matching the navigation Render uses, for example process.Person.CustomerNumber registered as
    /// "Person.CustomerNumber".
    /// </summary>
    private void EnableRestrictionChecks()
    {
        RestrictionController.EnableRestrictionChecks(LabelType, OwnerType.Process, "ProcessType");
        RestrictionController.EnableRestrictionChecks(TextBoxType, OwnerType.Process, "ProcessType");
        RestrictionController.EnableRestrictionChecks(LabelVariation, OwnerType.Process, "ProcessVariation");
        RestrictionController.EnableRestrictionChecks(TextBoxVariation, OwnerType.Process, "ProcessVariation");
        RestrictionController.EnableRestrictionChecks(LabelProject, OwnerType.Process, "Project");
        RestrictionController.EnableRestrictionChecks(TextBoxProject, OwnerType.Process, "Project");
        RestrictionController.EnableRestrictionChecks(LabelIdentifier, OwnerType.Process, "Identifier");
        RestrictionController.EnableRestrictionChecks(TextBoxIdentifier, OwnerType.Process, "Identifier");
        RestrictionController.EnableRestrictionChecks(LabelPriority, OwnerType.Process, "Priority");
        RestrictionController.EnableRestrictionChecks(TextBoxPriority, OwnerType.Process, "Priority");
        RestrictionController.EnableRestrictionChecks(LabelProbability, OwnerType.Process, "Probability");
        RestrictionController.EnableRestrictionChecks(TextBoxProbability, OwnerType.Process, "Probability");
        RestrictionController.EnableRestrictionChecks(LabelDate, OwnerType.Process, "Date");
        RestrictionController.EnableRestrictionChecks(TextBoxDate, OwnerType.Process, "Date");
        RestrictionController.EnableRestrictionChecks(LabelPriceGroup, OwnerType.Process, "PriceGroup");
        RestrictionController.EnableRestrictionChecks(TextBoxPriceGroup, OwnerType.Process, "PriceGroup");
        RestrictionController.EnableRestrictionChecks(LabelTax, OwnerType.Process, "Tax");
        RestrictionController.EnableRestrictionChecks(TextBoxTax, OwnerType.Process, "Tax");
        RestrictionController.EnableRestrictionChecks(LabelShipping, OwnerType.Process, "Shipping");
        RestrictionController.EnableRestrictionChecks(TextBoxShipping, OwnerType.Process, "Shipping");
        RestrictionController.EnableRestrictionChecks(LabelPayment, OwnerType.Process, "Payment");
        RestrictionController.EnableRestrictionChecks(TextBoxPayment, OwnerType.Process, "Payment");
        RestrictionController.EnableRestrictionChecks(LabelTerms, OwnerType.Process, "Terms");
        RestrictionController.EnableRestrictionChecks(TextBoxTerms, OwnerType.Process, "Terms");
        // The net/gross field is keyed by the boolean property "IsGrossPrice", which Render turns
        // into a display name, not by a "NetGross" name.
        RestrictionController.EnableRestrictionChecks(LabelNetGross, OwnerType.Process, "IsGrossPrice");
        RestrictionController.EnableRestrictionChecks(TextBoxNetGross, OwnerType.Process, "IsGrossPrice");
        RestrictionController.EnableRestrictionChecks(LabelCurrency, OwnerType.Process, "Currency");
        RestrictionController.EnableRestrictionChecks(TextBoxCurrency, OwnerType.Process, "Currency");

        // From here on the paths point into the linked person, except the working day counts and
        // comments, which return to plain process properties.
        RestrictionController.EnableRestrictionChecks(LabelPersonNumber, OwnerType.Process, "Person.CustomerNumber");
        RestrictionController.EnableRestrictionChecks(TextBoxPersonNumber, OwnerType.Process, "Person.CustomerNumber");
        RestrictionController.EnableRestrictionChecks(LabelCompany, OwnerType.Process, "Person.Company");
        RestrictionController.EnableRestrictionChecks(TextBoxCompany, OwnerType.Process, "Person.Company");
        RestrictionController.EnableRestrictionChecks(LabelName2, OwnerType.Process, "Person.Name2");
        RestrictionController.EnableRestrictionChecks(TextBoxName2, OwnerType.Process, "Person.Name2");
        RestrictionController.EnableRestrictionChecks(StreetLabel, OwnerType.Process, "Person.Street");
        RestrictionController.EnableRestrictionChecks(StreetTextBox, OwnerType.Process, "Person.Street");
        RestrictionController.EnableRestrictionChecks(ZipcodeLabel, OwnerType.Process, "Person.Zipcode");
        RestrictionController.EnableRestrictionChecks(ZipcodeTextBox, OwnerType.Process, "Person.Zipcode");
        RestrictionController.EnableRestrictionChecks(CityLabel, OwnerType.Process, "Person.City");
        RestrictionController.EnableRestrictionChecks(CityTextBox, OwnerType.Process, "Person.City");
        RestrictionController.EnableRestrictionChecks(LabelCountry, OwnerType.Process, "Person.Country");
        RestrictionController.EnableRestrictionChecks(TextBoxCountry, OwnerType.Process, "Person.Country");
        RestrictionController.EnableRestrictionChecks(LabelAddressExtra, OwnerType.Process, "Person.AddressAddition");
        RestrictionController.EnableRestrictionChecks(TextBoxAddressExtra, OwnerType.Process, "Person.AddressAddition");
        RestrictionController.EnableRestrictionChecks(LabelAddressExtra2, OwnerType.Process, "Person.AddressAddition2");
        RestrictionController.EnableRestrictionChecks(TextBoxAddressExtra2, OwnerType.Process, "Person.AddressAddition2");
        RestrictionController.EnableRestrictionChecks(LabelAddressExtra3, OwnerType.Process, "Person.AddressAddition3");
        RestrictionController.EnableRestrictionChecks(TextBoxAddressExtra3, OwnerType.Process, "Person.AddressAddition3");
        RestrictionController.EnableRestrictionChecks(LabelGender, OwnerType.Process, "Person.Gender");
        RestrictionController.EnableRestrictionChecks(TextBoxgender, OwnerType.Process, "Person.Gender");
        RestrictionController.EnableRestrictionChecks(LabelTitle, OwnerType.Process, "Person.Title");
        RestrictionController.EnableRestrictionChecks(TextBoxTitle, OwnerType.Process, "Person.Title");
        RestrictionController.EnableRestrictionChecks(LabelFirstname, OwnerType.Process, "Person.Firstname");
        RestrictionController.EnableRestrictionChecks(TextBoxFirstname, OwnerType.Process, "Person.Firstname");
        RestrictionController.EnableRestrictionChecks(LabelLastname, OwnerType.Process, "Person.Lastname");
        RestrictionController.EnableRestrictionChecks(TextBoxLastname, OwnerType.Process, "Person.Lastname");
        RestrictionController.EnableRestrictionChecks(LabelTel, OwnerType.Process, "Person.Tel");
        // For phone, email and web address, the whole user control is registered rather than its
        // inner text box.
        RestrictionController.EnableRestrictionChecks(TextBoxTelUserControl, OwnerType.Process, "Person.Tel");
        RestrictionController.EnableRestrictionChecks(LabelTel2, OwnerType.Process, "Person.Tel2");
        RestrictionController.EnableRestrictionChecks(TextBoxTel2UserControl, OwnerType.Process, "Person.Tel2");
        RestrictionController.EnableRestrictionChecks(LabelMobile, OwnerType.Process, "Person.Mobile");
        RestrictionController.EnableRestrictionChecks(TextBoxMobileUserControl, OwnerType.Process, "Person.Mobile");
        RestrictionController.EnableRestrictionChecks(LabelFax, OwnerType.Process, "Person.Fax");
        RestrictionController.EnableRestrictionChecks(TextBoxFax, OwnerType.Process, "Person.Fax");
        RestrictionController.EnableRestrictionChecks(LabelEmail, OwnerType.Process, "Person.Email");
        RestrictionController.EnableRestrictionChecks(TextBoxEmailUserControl, OwnerType.Process, "Person.Email");
        RestrictionController.EnableRestrictionChecks(LabelWebAddress, OwnerType.Process, "Person.WebAddress");
        RestrictionController.EnableRestrictionChecks(TextBoxWebAddressUserControl, OwnerType.Process, "Person.WebAddress");
        // The day fields are keyed by their precalculated property names, the same ones Render
        // reads from the process.
        RestrictionController.EnableRestrictionChecks(LabelWorkingDays, OwnerType.Process, "WorkingDaysPrecalculated");
        RestrictionController.EnableRestrictionChecks(TextBoxWorkingDays, OwnerType.Process, "WorkingDaysPrecalculated");
        RestrictionController.EnableRestrictionChecks(LabelAmountDays, OwnerType.Process, "AmountTotalDaysPrecalculated");
        RestrictionController.EnableRestrictionChecks(TextBoxAmountDays, OwnerType.Process,
            "AmountTotalDaysPrecalculated");
        RestrictionController.EnableRestrictionChecks(LabelChargedDays, OwnerType.Process,
            "AmountChargedDaysPrecalculated");
        RestrictionController.EnableRestrictionChecks(TextBoxChargedDays, OwnerType.Process,
            "AmountChargedDaysPrecalculated");
        RestrictionController.EnableRestrictionChecks(LabelRollDays, OwnerType.Process,
            "AmountRollDaysPrecalculated");
        RestrictionController.EnableRestrictionChecks(TextBoxRollDays, OwnerType.Process, "AmountRollDaysPrecalculated");
        RestrictionController.EnableRestrictionChecks(LabelCommentary, OwnerType.Process, "Comment");
        RestrictionController.EnableRestrictionChecks(TextBoxCommentary, OwnerType.Process, "Comment");
        RestrictionController.EnableRestrictionChecks(LabelCommentary2, OwnerType.Process, "Comment2");
        RestrictionController.EnableRestrictionChecks(TextBoxCommentary2, OwnerType.Process, "Comment2");
        RestrictionController.EnableRestrictionChecks(LabelCommentary3, OwnerType.Process, "Comment3");
        RestrictionController.EnableRestrictionChecks(TextBoxCommentary3, OwnerType.Process, "Comment3");
    }

    /// <summary>
    /// Clears every value the render method sets, in the same order. This matters because Render
    /// leaves optional fields untouched when they are null, so without a reset a panel reused for a
    /// new process could keep, for example, the previous tax or country.
    /// </summary>
    public void ResetExpanderContentDetails()
    {
        TextBoxType.Text = string.Empty;
        TextBoxVariation.Text = string.Empty;
        TextBoxProject.Text = string.Empty;
        TextBoxIdentifier.Text = string.Empty;

        TextBoxPriority.Text = string.Empty;
        TextBoxProbability.Text = string.Empty;
        TextBoxDate.Text = string.Empty;
        TextBoxPriceGroup.Text = string.Empty;
        TextBoxTax.Text = string.Empty;
        TextBoxShipping.Text = string.Empty;
        TextBoxPayment.Text = string.Empty;
        TextBoxTerms.Text = string.Empty;
        TextBoxNetGross.Text = string.Empty;
        TextBoxCurrency.Text = string.Empty;
        TextBoxPersonNumber.Text = string.Empty;
        TextBoxCompany.Text = string.Empty;
        TextBoxName2.Text = string.Empty;
        StreetTextBox.Text = string.Empty;
        ZipcodeTextBox.Text = string.Empty;
        CityTextBox.Text = string.Empty;
        TextBoxCountry.Text = string.Empty;
        TextBoxAddressExtra.Text = string.Empty;
        TextBoxAddressExtra2.Text = string.Empty;
        TextBoxAddressExtra3.Text = string.Empty;
        TextBoxgender.Text = string.Empty;
        TextBoxTitle.Text = string.Empty;
        TextBoxFirstname.Text = string.Empty;
        TextBoxLastname.Text = string.Empty;
        // The phone controls are cleared through their inner text box, matching how Render fills
        // them.
        TextBoxTelUserControl.TextBoxPhoneNumber.Text = string.Empty;
        TextBoxTel2UserControl.TextBoxPhoneNumber.Text = string.Empty;
        TextBoxMobileUserControl.TextBoxPhoneNumber.Text = string.Empty;
        TextBoxFax.Text = string.Empty;
        // The person link on the email control is dropped before its address is cleared, so the
        // control holds neither the old person nor the old email.
        TextBoxEmailUserControl.CurrentPerson = null;
        TextBoxEmailUserControl.Email = string.Empty;
        // The web address control is cleared through its WebAddress property, not a text box, as
        // in Render.
        TextBoxWebAddressUserControl.WebAddress = string.Empty;
        TextBoxWorkingDays.Text = string.Empty;
        TextBoxAmountDays.Text = string.Empty;
        TextBoxChargedDays.Text = string.Empty;
        TextBoxRollDays.Text = string.Empty;
        TextBoxCommentary.Text = string.Empty;
        TextBoxCommentary2.Text = string.Empty;
        TextBoxCommentary3.Text = string.Empty;

        // Passing null for both data collection and storable is how the file information control
        // is told to show nothing.
        FileInformationUserControl.DisplayFileInformationForStorable(null, null);
    }

    /// <summary>
    /// Requires Initialize to have run and requires the process to have a non-null ProcessType,
    /// ProcessVariation and Person and a Date with a value. These are dereferenced without checks,
    /// while Project, PriceGroup, Tax, Shipping, Payment, Terms, Currency, Country, Gender and
    /// Title are checked first. Assigning the text boxes does not update any process or person
    /// property.
    /// </summary>
    public void RenderExpanderContentDetails(Process process)
    {
        // Remembers the shown process and its person. Only the email control also receives the
        // person, through CurrentPerson further down.
        _currentProcess = process;
        _currentPerson = process.Person;

        TextBoxType.Text = process.ProcessType.DisplayName;
        TextBoxVariation.Text = process.ProcessVariation.DisplayName;
        // Skipped when null, so the box keeps its previous text. Callers showing a different
        // process should reset first; the same applies to every null-checked field below.
        if (process.Project != null)
            TextBoxProject.Text = process.Project.ToString();
        TextBoxIdentifier.Text = process.Identifier;
        TextBoxPriority.Text = process.PriorityColumn;
        // Probability and the three day counts are shown with ToString using the current culture's
        // default formatting, not the configured date format.
        TextBoxProbability.Text = process.Probability.ToString();
        // The date uses the short date format from the configuration, so the same date can appear
        // differently across configurations. The .Value access requires the date to be set.
        TextBoxDate.Text = process.Date.Value.ToString(_dataCollection!.Configuration.DateFormat.ShortDateFormat);
        if (process.PriceGroup != null)
            TextBoxPriceGroup.Text = process.PriceGroup.DisplayName;
        if (process.Tax != null)
            TextBoxTax.Text = process.Tax.ToString();
        if (process.Shipping != null)
            TextBoxShipping.Text = process.Shipping.ToString();
        if (process.Payment != null)
            TextBoxPayment.Text = process.Payment.ToString();
        if (process.Terms != null)
            TextBoxTerms.Text = process.Terms.ToString();
        // Turns the IsGrossPrice flag into a presentation item based on the configuration and
        // shows its display name. This field is always overwritten, unlike the optional ones
        // around it.
        TextBoxNetGross.Text = PricePresentation.GetPricePresentation(_dataCollection.Configuration, process.IsGrossPrice).DisplayName;
        if (process.Currency != null)
            TextBoxCurrency.Text = process.Currency.DisplayName;
        // Plain string properties are assigned directly without null checks. A null string clears
        // the text box, so these never keep stale text from a previous render.
        TextBoxPersonNumber.Text = process.Person.CustomerNumber;
        TextBoxCompany.Text = process.Person.Company;
        TextBoxName2.Text = process.Person.Name2;
        StreetTextBox.Text = process.Person.Street;
        ZipcodeTextBox.Text = process.Person.Zipcode;
        CityTextBox.Text = process.Person.City;
        if (process.Person.Country != null)
            TextBoxCountry.Text = process.Person.Country.DisplayName;
        TextBoxAddressExtra.Text = process.Person.AddressAddition;
        TextBoxAddressExtra2.Text = process.Person.AddressAddition2;
        TextBoxAddressExtra3.Text = process.Person.AddressAddition3;
        if (process.Person.Gender != null)
            TextBoxgender.Text = process.Person.Gender.Name;
        if (process.Person.Title != null)
            TextBoxTitle.Text = process.Person.Title.ToString();
        TextBoxFirstname.Text = process.Person.Firstname;
        TextBoxLastname.Text = process.Person.Lastname;
        TextBoxTelUserControl.TextBoxPhoneNumber.Text = process.Person.Tel;
        TextBoxTel2UserControl.TextBoxPhoneNumber.Text = process.Person.Tel2;
        TextBoxMobileUserControl.TextBoxPhoneNumber.Text = process.Person.Mobile;
        TextBoxFax.Text = process.Person.Fax;
        // The email control gets the person before the address, mirroring Reset, which clears the
        // person first.
        TextBoxEmailUserControl.CurrentPerson = process.Person;
        TextBoxEmailUserControl.Email = process.Person.Email;
        TextBoxWebAddressUserControl.WebAddress = process.Person.WebAddress;
        // Working days is already text. The other three day counts are converted with ToString.
        TextBoxWorkingDays.Text = process.WorkingDaysPrecalculated;
        TextBoxAmountDays.Text = process.AmountTotalDaysPrecalculated.ToString();
        TextBoxChargedDays.Text = process.AmountChargedDaysPrecalculated.ToString();
        TextBoxRollDays.Text = process.AmountRollDaysPrecalculated.ToString();
        TextBoxCommentary.Text = process.Comment;
        TextBoxCommentary2.Text = process.Comment2;
        TextBoxCommentary3.Text = process.Comment3;
        // The process itself is passed as the storable, along with the stored data collection, so
        // file details follow the rendered process.
        FileInformationUserControl.DisplayFileInformationForStorable(_dataCollection, process);
    }

    #endregion
}
