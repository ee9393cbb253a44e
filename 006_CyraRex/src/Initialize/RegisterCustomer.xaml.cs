/*
 * Shows a form that collects company and contact data for registration and hands the result back
 * through two properties. The constructor fills the country list, translates the captions,
 * disables the dial buttons of the three phone controls and closes the splash screen. On Register,
 * FormIsValid checks the mandatory fields and gathers translated error lines. If every check
 * passes, the entered values are copied into a new RegistrationCustomer, Saved is set and the
 * window closes; otherwise a validation popup lists the errors. Cancel closes without setting
 * Saved, so RegistrationCustomer should be read only when Saved is true.
 */
namespace CyraRex.Initialize
{
  using IxriNo.DataWarehouse;
  using IxriNo.DataWarehouse.Controller;
  using IxriNo.DataWarehouse.Models;
  using IxriNo.DataWarehouse.Models.Enum;
  using IxriNo.Visuals.Controller;
  using IxriNo.Visuals.Resources;
  using System;
  using System.Text;
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// Interaktionslogik für RegisterCustomer.xaml
  /// </summary>
  public partial class RegisterCustomer : Window
  {
    #region Private Fields  

    private DataCollection _dataCollection;
    private ControlTranslator _controlTranslator;

    #endregion

    #region Public Properties 

    /// <summary>
    /// Becomes true only after a register click whose validation passed; it stays false on cancel
    /// or any other close.
    /// </summary>
    public bool Saved { get; private set; }
    /// <summary>
    /// Null until a register click passes validation.
    /// </summary>
    public RegistrationCustomer RegistrationCustomer { get; private set; }
    #endregion

    #region Public Methods

    /// <summary>
    /// Constructs a new RegisterCustomer
    /// </summary>
    /// <param name="dataCollection"></param>
    public RegisterCustomer(DataCollection dataCollection)
    {
      InitializeComponent();

      _dataCollection = dataCollection;
      // The translator must exist before TranslateControls runs, because every caption there is
      // looked up through it.
      _controlTranslator = ControlTranslator.Instance(dataCollection);

      ComboBoxCompanyCountry.ItemsSource = null;
      ComboBoxCompanyCountry.ItemsSource = Country.GetCountries();

      // translate controls 
      TranslateControls();

      // config user control
      TextBoxCompanyTelUserControl.PhoneButton.IsEnabled = false;
      // Only the dial buttons are disabled and dimmed. The number text boxes stay editable, and
      // their text is what the form reads.
      TextBoxCompanyTelUserControl.PhoneButton.Opacity = 0.5;
      TextBoxCompanyTel2UserControl.PhoneButton.IsEnabled = false;
      TextBoxCompanyTel2UserControl.PhoneButton.Opacity = 0.5;
      TextBoxCompanyMobileUserControl.PhoneButton.IsEnabled = false;
      TextBoxCompanyMobileUserControl.PhoneButton.Opacity = 0.5;

      //close splash screen
      SplashScreenFactory.StopSplashScreen(force: true, topMostWindow: this);
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Translate controllables
    /// </summary>
    void TranslateControls()
    {
      // Each caption is looked up by a resource code; labels and buttons are handed to the
      // translator together with their code.
      Title = _controlTranslator.TranslateCode("TitleRegistration");

      TextBlockInfo.Text = _controlTranslator.TranslateCode("InfoRegistrationCustomerForm");

      // labels
      _controlTranslator.TranslateLabel(LabelCompanyName, "FormCompany");
      _controlTranslator.TranslateLabel(LabelCompanyName2, "FormName2");
      _controlTranslator.TranslateLabel(LabelCompanyStreet, "FormStreet");
      _controlTranslator.TranslateLabel(LabelCompanyZipcode, "FormZipcode");
      _controlTranslator.TranslateLabel(LabelCompanyCity, "FormCity");
      _controlTranslator.TranslateLabel(LabelCompanyCountry, "FormCountry");
      _controlTranslator.TranslateLabel(LabelCompanyAddressExtra, "FormAddressAddition");
      _controlTranslator.TranslateLabel(LabelCompanyAddressExtra2, "FormAddressAddition2");
      _controlTranslator.TranslateLabel(LabelCompanyAddressExtra3, "FormAddressAddition3");
      _controlTranslator.TranslateLabel(LabelCompanyTel, "FormTel");
      _controlTranslator.TranslateLabel(LabelCompanyTel2, "FormTel2");
      _controlTranslator.TranslateLabel(LabelCompanyMobile, "FormMobile");
      _controlTranslator.TranslateLabel(LabelCompanyFax, "FormFax");
      _controlTranslator.TranslateLabel(LabelCompanyEmail, "FormEmail");
      _controlTranslator.TranslateLabel(LabelCompanyWebAddress, "FormWebAddress");
      _controlTranslator.TranslateLabel(LabelFirstname, "FormFirstname");
      _controlTranslator.TranslateLabel(LabelLastname, "FormLastname");

      // button
      _controlTranslator.TranslateButton(ButtonRegister, "ButtonRegister");
      _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
    }
    #endregion

    #region Buttons
    /// <summary>
    /// Handles click on <see cref="ButtonRegister"/>
    /// current context is set to OK and form is closed
    /// </summary>
    /// <param name="sender">object which caused the event</param>
    /// <param name="e">routed event args</param>
    private void ButtonRegister_Click_1(object sender, RoutedEventArgs e)
    {
      // Starts empty, so the error builder in FormIsValid begins with no text.
      string errorMessage = string.Empty;
      try
      {
        // An exception during validation or copying is logged and not rethrown, so the click
        // simply ends without closing through this path.
        if (FormIsValid(ref errorMessage))
        {
          RegistrationCustomer = new RegistrationCustomer();
          // company
          RegistrationCustomer.Company = TextBoxCompanyName.Text;
          // Name2, the address additions, second phone, mobile, fax and web address are optional
          // and are copied as entered, possibly empty.
          RegistrationCustomer.Name2 = TextBoxCompanyName2.Text;
          RegistrationCustomer.Street = TextBoxCompanyStreet.Text;
          RegistrationCustomer.Zipcode = TextBoxCompanyZipcode.Text;
          RegistrationCustomer.City = TextBoxCompanyCitx.Text;
          // FormIsValid has already rejected a null selection, so the cast reads a Country from
          // the GetCountries list, and only its ISO code is kept.
          RegistrationCustomer.Country = ((Country)ComboBoxCompanyCountry.SelectedItem).IsoCode;
          RegistrationCustomer.AddressAddition = TextBoxCompanyAddressExtra.Text;
          RegistrationCustomer.AddressAddition2 = TextBoxCompanyAddressExtra2.Text;
          RegistrationCustomer.AddressAddition3 = TextBoxCompanyAddressExtra3.Text;
          RegistrationCustomer.Phone = TextBoxCompanyTelUserControl.TextBoxPhoneNumber.Text;
          RegistrationCustomer.Phone2 = TextBoxCompanyTel2UserControl.TextBoxPhoneNumber.Text;
          RegistrationCustomer.Mobile = TextBoxCompanyMobileUserControl.TextBoxPhoneNumber.Text;
          RegistrationCustomer.Fax = TextBoxCompanyFax.Text;
          // Email and web address come from properties of their user controls rather than from a
          // text box.
          RegistrationCustomer.Email = TextBoxCompanyEmailUserControl.Email;
          RegistrationCustomer.WebAddress = TextBoxCompanyWebAddressUserControl.WebAddress;
          // contact
          RegistrationCustomer.Firstname = TextBoxFirstname.Text;
          RegistrationCustomer.Lastname = TextBoxLastname.Text;

          // Saved is set before Close, so it is already true by the time the window has closed.
          Saved = true;
          Close();
        }
        else
        {
          // Shows the collected error lines; the form stays open so the user can correct the
          // entries.
          PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Check if all mandatory data is present
    /// </summary>
    /// <returns>true if valid</returns>
    private bool FormIsValid(ref string errorMessage)
    {
      // Every check runs even after an earlier one fails, so the message lists all missing fields
      // at once. For example, an empty street and an empty city give two lines, in that order.
      bool isValid = true;

      // Seeded with the incoming text, so new lines are appended to it; the ref parameter is
      // overwritten with the combined text at the end.
      StringBuilder errorSb = new StringBuilder(errorMessage);

      // IsNullOrEmpty counts a value made only of spaces as present, so whitespace-only entries
      // pass these checks.
      if (string.IsNullOrEmpty(TextBoxCompanyName.Text))
      {
        isValid = false;
        errorSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidCompany"));
      }

      if (string.IsNullOrEmpty(TextBoxCompanyStreet.Text))
      {
        isValid = false;
        errorSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidStreet"));
      }

      if (string.IsNullOrEmpty(TextBoxCompanyZipcode.Text))
      {
        isValid = false;
        errorSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidZipcode"));
      }

      if (string.IsNullOrEmpty(TextBoxCompanyCitx.Text))
      {
        isValid = false;
        errorSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidCity"));
      }

      // The country is checked by its selection, since it has no free text.
      if (ComboBoxCompanyCountry.SelectedItem == null)
      {
        isValid = false;
        errorSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidCountry"));
      }

      // Only the first phone number is mandatory; the second phone and the mobile number are never
      // checked.
      if (string.IsNullOrEmpty(TextBoxCompanyTelUserControl.TextBoxPhoneNumber.Text))
      {
        isValid = false;
        errorSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidPhone"));
      }

      // The email check relies only on the control's Email property being non-empty; no format is
      // checked here.
      if (string.IsNullOrEmpty(TextBoxCompanyEmailUserControl.Email))
      {
        isValid = false;
        errorSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidEmail"));
      }

      if (string.IsNullOrEmpty(TextBoxFirstname.Text))
      {
        isValid = false;
        errorSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidFirstname"));
      }

      if (string.IsNullOrEmpty(TextBoxLastname.Text))
      {
        isValid = false;
        errorSb.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidLastname"));
      }

      errorMessage = errorSb.ToString();
      return isValid;
    }

    /// <summary>
    /// Handles click on <see cref="ButtonCancel"/>
    /// form is closed
    /// </summary>
    /// <param name="sender">object which caused the event</param>
    /// <param name="e">routed event args</param>
    private void ButtonCancel_Click_1(object sender, RoutedEventArgs e)
    {
      // Closing this way leaves Saved false and RegistrationCustomer unset, and an exception from
      // Close is logged and not rethrown.
      try
      {
        Close();
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }
    #endregion
  }
}
