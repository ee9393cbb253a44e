/*
 * Normalises phone numbers written in different styles into plain digit strings and matches a
 * call's number against stored contacts. Format does the normalising: it strips separators and
 * brackets, turns "+" into "00", and can rewrite a leading trunk zero into "00" plus an
 * international code. Compare formats both numbers and compares them case-insensitively.
 * IsValidPhoneNumber checks the formatted result against a digit pattern. GetPersonByPhoneNumber
 * runs Compare over each person's stored numbers until one matches.
 */
using System.Text.RegularExpressions;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller;

public class PhoneNumberFormatter
{
    public static bool Compare(string dialedNumber, string numberToCompare, int internationalAreaCode = 0,
        bool aheadInternationalAreaCode = true, string prefixToRemove = null)
    {
        var result = false;

        // The prefix is stripped only from the dialed number, never from the stored one, and
        // before formatting, so it must match the raw text.
        if (!string.IsNullOrEmpty(prefixToRemove))
        {
            dialedNumber = RemovePrefixFromString(dialedNumber, prefixToRemove);
        }


        if (!string.IsNullOrEmpty(dialedNumber) && !string.IsNullOrEmpty(numberToCompare))
        {
            dialedNumber = Format(dialedNumber, internationalAreaCode, aheadInternationalAreaCode);
            numberToCompare = Format(numberToCompare, internationalAreaCode, aheadInternationalAreaCode);

            // The emptiness checks matter because inputs made only of separators, such as "--" and
            // " / ", both format to "" and would otherwise count as equal.
            result = string.Compare(dialedNumber, numberToCompare, true) == 0 &&
                     !string.IsNullOrEmpty(dialedNumber) && !string.IsNullOrEmpty(numberToCompare);
        }

        return result;
    }

    private static string RemovePrefixFromString(string theString, string prefix)
    {
        var stringWithoutPrefix = theString;
        // Only a leading occurrence is removed, and only once: with prefix "0", "0049..." becomes
        // "049...".
        if (theString.StartsWith(prefix))
        {
            stringWithoutPrefix = theString.Remove(0, prefix.Length);
        }

        return stringWithoutPrefix;
    }

    public static string Format(string number, int internationalAreaCode = 0, bool aheadInternationalDialCode = true,
        string prefixToRemove = null)
    {
        var formattedNumber = number;

        if (!string.IsNullOrEmpty(prefixToRemove))
        {
            formattedNumber = RemovePrefixFromString(number, prefixToRemove);
        }

        if (!string.IsNullOrEmpty(formattedNumber))
        {
            // Order matters: "(0)" must go before the lone brackets, or its zero would survive;
            // "+49 (0)30/1234-5" becomes "00493012345".
            formattedNumber = formattedNumber.Replace("-", string.Empty);
            formattedNumber = formattedNumber.Replace(" ", string.Empty);
            formattedNumber = formattedNumber.Replace("/", string.Empty);
            formattedNumber = formattedNumber.Replace("+", "00");
            formattedNumber = formattedNumber.Replace("(0)", string.Empty);
            formattedNumber = formattedNumber.Replace("(", string.Empty);
            formattedNumber = formattedNumber.Replace(")", string.Empty);

            //replace with dialingcode
            if (internationalAreaCode > 0 & aheadInternationalDialCode)
            {
                // A single leading zero followed by 1-9 marks a national number, so "03012345"
                // with code 49 becomes "00493012345"; numbers already starting with "00" fail the
                // pattern and stay unchanged.
                if (Regex.Match(formattedNumber, "^0[1-9](.+)$").Success)
                {
                    var withoutFirstAreaCode =
                        formattedNumber.Substring(1, formattedNumber.Length - 1);
                    formattedNumber = $"00{internationalAreaCode}{withoutFirstAreaCode}";
                }
            }
        }
        else
        {
            // Null input also ends up as an empty string, so callers never get null back.
            formattedNumber = string.Empty;
        }

        return formattedNumber;
    }

    public static bool IsValidPhoneNumber(string phoneNumber, int internalAreaCode = 0,
        bool aheadInternationalDialCode = true)
    {
        var result = false;
        if (!string.IsNullOrEmpty(phoneNumber))
        {
            // After formatting, "+49 30" yields "004930" and passes; "\d+" also means at least two
            // digits are needed in total.
            var formattedPhoneNumber = Format(phoneNumber, internalAreaCode, aheadInternationalDialCode);
            // This pattern accepts digit-only strings that start with 1 to 9, or with 0 or 00
            // followed by a digit from 1 to 9. Strings starting with "**"
            // are accepted as well.
            result = Regex.Match(formattedPhoneNumber, @"^([1-9]|0{1,2}[1-9])\d+$").Success
                     || formattedPhoneNumber.StartsWith("**");
        }

        return result;
    }

    public static Person GetPersonByPhoneNumber(DataCollection dataCollection, string phoneNumber,
        CallDirection callDirection, out string savedNumber)
    {
        Person foundPerson = null;
        savedNumber = null;
        var areaCode = dataCollection.Configuration.InternationDialingCode;
        var aheadAreaCode = dataCollection.Configuration.AheadInternationalDialingCode;
        var prefixToRemove = string.Empty;

        // The configured prefix is stripped only for outgoing calls; for other directions the
        // empty prefix turns removal off.
        if (callDirection.Value == "OUTGOING")
        {
            prefixToRemove = dataCollection.Configuration.AppendingPrefixOutgoingNumber;
        }

        // The first match wins, trying Tel, Tel2 and Mobile in that order for each person;
        // savedNumber gets the stored text as written, not its formatted form, and both outputs
        // stay null when nothing matches.
        foreach (var person in dataCollection.AllPersons)
        {
            if (Compare(phoneNumber, person.Tel, areaCode, aheadAreaCode, prefixToRemove))
            {
                foundPerson = person;
                savedNumber = foundPerson.Tel;

                break;
            }

            if (Compare(phoneNumber, person.Tel2, areaCode, aheadAreaCode, prefixToRemove))
            {
                foundPerson = person;
                savedNumber = foundPerson.Tel2;
                break;
            }

            if (Compare(phoneNumber, person.Mobile, areaCode, aheadAreaCode, prefixToRemove))
            {
                foundPerson = person;
                savedNumber = foundPerson.Mobile;
                break;
            }
        }

        return foundPerson;
    }
}
