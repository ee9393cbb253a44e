/*
 * Asks a remote registration service whether an add-on may be enabled for an installation.
 * CheckAddOnPermission builds an XML request carrying the install key and add-on key. It posts the
 * request to the registration URL from the configuration passed to the constructor, then reads the
 * Status parameter of the reply.
 */
namespace CyraRex.Initialize.Controller
{
  using IxriNo.DataWarehouse.Controller;
  using IxriNo.DataWarehouse.Models.Config;
  using IxriNo.DataWarehouse.Webservice.Controller;
  using IxriNo.DataWarehouse.Webservice.Models;
  using System;
  using System.Xml;

  public class AddOnWebserviceManager
  {
    #region Private Fields
    private const string ENABLE_ADDON_REQUEST_ACTION = "EnableAddOnRequest";
    private const string ENABLE_ADDON_REQUEST_INSTALLKEY_PARAMETER = "InstallKey";
    private const string ENABLE_ADDON_REQUEST_ADDONKEY_PARAMETER = "AddOnKey";
    private const string ENABLE_ADDON_RESPONSE_ACTION = "EnableAddOnResponse";
    private const string ENABLE_ADDON_RESPONSE_STATUS_PARAMETER = "Status";
    private const string LOG_AREA = "Registration-Service";
    private Configuration _configuration;
    #endregion

    #region Ctor
    public AddOnWebserviceManager(Configuration configuration)
    {
      this._configuration = configuration;
    }
    #endregion

    #region Public Methods
    public bool CheckAddOnPermission(string installKey, string addOnKey)
    {
      bool permissionIsEnabled = false;

      var request = new HttpXmlRequest();
      request.Action = ENABLE_ADDON_REQUEST_ACTION;
      request.Parameters.Add(new Parameter() { Key = ENABLE_ADDON_REQUEST_INSTALLKEY_PARAMETER, Value = installKey });
      request.Parameters.Add(new Parameter() { Key = ENABLE_ADDON_REQUEST_ADDONKEY_PARAMETER, Value = addOnKey });
      // The request is turned into XML and posted to RegistrationServiceUrl. No exception from
      // posting or parsing is caught in this method, so any such exception reaches the caller.
      XmlDocument xmlResponse = HttpXmlController.PostXMLTransaction(_configuration.RegistrationServiceUrl, HttpXmlController.ToXML(request));

      HttpXmlResponse response = null;
      HttpXmlController.FromXML(xmlResponse, out response);
      // Permission stays false unless a reply was parsed and its action is EnableAddOnResponse. A
      // reply with another action, or with no Status parameter, yields false.
      if (response != null && response.Action == ENABLE_ADDON_RESPONSE_ACTION)
      {
        for (int i = 0; i < response.Parameters.Count; i++)
        {
          if (response.Parameters[i].Key == ENABLE_ADDON_RESPONSE_STATUS_PARAMETER)
          {
            // Only the first Status parameter counts, and only the exact string "1" enables the
            // add-on: "1" gives true, while "true" or "01" give false.
            permissionIsEnabled = (response.Parameters[i].Value == "1");
            break;
          }
        }
      }

      return permissionIsEnabled;
    }
    #endregion
  }
}
