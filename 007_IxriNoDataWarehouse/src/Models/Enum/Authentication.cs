/*
 * Gives the two login methods fixed numbers, 0 for Basic and 1 for Domain, as constants shared by
 * static instances and a nested C# enum. Casting WIN_DOMAIN to int therefore yields Domain's
 * NumericValue of 1, and setting TranslationKey also fills DisplayName.
 */
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class Authentication : TranslatableEnum
    {
        public const int AuthenticationBasic = 0;
        public const int AuthenticationDomain = 1;

        public static Authentication Basic = new Authentication() { NumericValue = AuthenticationBasic, TranslationKey = "AuthenticationBasic" };
        public static Authentication Domain = new Authentication() { NumericValue = AuthenticationDomain, TranslationKey = "AuthenticationDomain" };

        /// <summary>
        /// The numbers of Basic and Domain under the names the login uses.
        /// </summary>
        public enum AuthenticationType
        {
            LOGIN = AuthenticationBasic,
            WIN_DOMAIN = AuthenticationDomain
        }
    }
}
