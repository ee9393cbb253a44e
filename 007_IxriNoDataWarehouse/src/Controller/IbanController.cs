/*
 * Validates an IBAN through an external REST service and, when the service reports it valid,
 * stores the returned IBAN and bank details in this instance's public properties. It also offers
 * helpers that derive an account number and an account holder name. Call GetIbanDetailsAsync
 * before reading the properties, because only a valid response writes them.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;

namespace IxriNo.DataWarehouse.Controller
{
    public class IbanController
    {
        public string Iban { get; set; }
        public string Bic { get; set; }
        public string BankName { get; set; }
        public string Zipcode { get; set; }
        public string City { get; set; }
        public string BankCode { get; set; }



        #region REST API - OpenIBAN.COM
        /// <summary>
        /// The {0} placeholder receives the IBAN after its spaces are removed, and the result
        /// becomes the client's base address.
        /// </summary>
        private const string URL = "https://openiban.com/validate/{0}";
        /// <summary>
        /// GetAsync resolves this query-only relative URI against the base address, so the request
        /// keeps the IBAN path and adds these parameters.
        /// </summary>
        private const string URL_PARAMETERS = "?getBIC=true&validateBankCode=true";
        
        public async Task<bool> GetIbanDetailsAsync(string iban)
        {
            bool isValid = false;
            try
            {
                // A null input becomes empty, fails the length check below and returns false
                // without sending a request.
                if (iban == null)
                {
                    iban = "";
                }
                iban = iban.Replace(" ","");
                // Input shorter than 15 characters after removing spaces skips the request and
                // returns false.
                if (iban.Length >= 15)
                {
                    HttpClient client = new HttpClient();
                    var url = string.Format(URL, iban);
                    client.BaseAddress = new Uri(url);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage response = client.GetAsync(URL_PARAMETERS).Result;  // Blocking call! Program will wait here until a response is received or a timeout occurs
                    if (response.IsSuccessStatusCode)
                    {
                        // Parse the response body.
                        var result = JsonConvert.DeserializeObject<dynamic>(await response.Content.ReadAsStringAsync());
                        bool newValid = result.valid;
                        string newIban = result.iban;
                        string newBankCode = result.bankData.bankCode;
                        string newBankName = result.bankData.name;
                        string newZipcode = result.bankData.zip;
                        string newCity = result.bankData.city;
                        string newBic = result.bankData.bic;
                        // When the service reports the IBAN invalid, the properties keep their
                        // earlier values and only the return value changes.
                        if (newValid)
                        {
                            Iban = newIban;
                            BankCode = newBankCode;
                            BankName = newBankName;
                            Zipcode = newZipcode;
                            City = newCity;
                            Bic = newBic;
                        }
                        isValid = newValid;
                    }
                    else
                    {
                        // A non-success status logs the numeric code and reason phrase, and the
                        // method returns false.
                        ExceptionLog.Log(String.Format("Error getting IBAN Info: {0} ({1})", (int)response.StatusCode, response.ReasonPhrase));
                    }
                    client.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the request or from reading the dynamic JSON fields is logged
                // here, and the method returns false.
                ex.Log();
            }
            return isValid;
        }
        #endregion


        #region Helper
        public string GetAccountNumberFromIban(string iban, string bankCode)
        {
            string returnValue = null;
            if (!string.IsNullOrEmpty(iban) && !string.IsNullOrEmpty(bankCode))
            {
                // Drops the first four characters, then removes every occurrence of the bank code;
                // for example "DE89370400440532013000" with "37040044" gives "0532013000". If
                // either argument is null or empty, the result is null.
                returnValue = iban.Remove(0, 4).Replace(bankCode, "");
            }
            return returnValue;
        }

        public string GetAccountHolder(Person person)
        {
            string returnValue = null;
            // Company persons use the company name, and every other variation uses
            // LastnameFirstname; person must not be null.
            if(person.PersonVariation == IxriNo.DataWarehouse.Models.Enum.PersonVariation.Company)
            {
                returnValue = person.Company;
            }
            else
            {
                returnValue = person.LastnameFirstname;
            }
            return returnValue;
        }
        #endregion

    }
}
