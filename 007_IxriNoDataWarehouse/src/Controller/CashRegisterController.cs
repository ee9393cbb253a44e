using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Checks and helpers for processes booked through the cash register (receipts signed as JWS).
    /// </summary>
    public static class CashRegisterController
    {
        /// <summary>
        /// Tax rates (percent) a receipt can carry: normal, reduced 1 and 2, special and zero.
        /// </summary>
        public static readonly decimal[] CashRegisterTaxRates = { 20m, 10m, 13m, 19m, 0m };

        /// <summary>
        /// Checks the taxes of all positions; isValid turns false when one does not fit. Returns
        /// one message line per such position, empty when all fit or the cash register is off.
        /// </summary>
        public static string ValidatePositionTaxes(DataCollection dataCollection, IEnumerable<Position> positions, ref bool isValid)
        {
            if (!dataCollection.IxriNoSettings.CashRegisterActivated || positions == null)
            {
                return string.Empty;
            }

            var messages = new StringBuilder();
            foreach (var position in positions.Where(p => p != null && p.Tax != null))
            {
                var message = ValidatePositionTaxes(dataCollection, position, position.Tax, out bool result);
                if (!result)
                {
                    isValid = false;
                    messages.AppendLine(message);
                }
            }
            return messages.ToString().TrimEnd();
        }

        /// <summary>
        /// Checks one tax for a position; result is false and a message is returned when the rate
        /// cannot go onto a cash register receipt.
        /// </summary>
        public static string ValidatePositionTaxes(DataCollection dataCollection, Position position, Tax tax, out bool result)
        {
            result = tax == null || CashRegisterTaxRates.Contains(tax.Value);
            if (result)
            {
                return string.Empty;
            }
            return string.Format(dataCollection.GetTranslation("ErrorMessageCashRegisterTaxRate"), position?.Pos, tax.Value);
        }

        /// <summary>
        /// The text of the receipt QR code from the signed receipt in JWS compact form
        /// (header.payload.signature): the receipt data of the payload, an underscore and the
        /// signature in plain (not URL-safe) Base64.
        /// </summary>
        public static string GetQRCodeRepresentationFromJWSCompactRepresentation(string jwsCompactRepresentation)
        {
            var parts = jwsCompactRepresentation.Split('.');
            if (parts.Length != 3)
            {
                throw new FormatException("No JWS compact representation");
            }

            var payload = Encoding.UTF8.GetString(Base64UrlDecode(parts[1]));
            var signature = Convert.ToBase64String(Base64UrlDecode(parts[2]));
            return payload + "_" + signature;
        }

        private static byte[] Base64UrlDecode(string value)
        {
            var base64 = value.Replace('-', '+').Replace('_', '/');
            switch (base64.Length % 4)
            {
                case 2: base64 += "=="; break;
                case 3: base64 += "="; break;
            }
            return Convert.FromBase64String(base64);
        }
    }
}
