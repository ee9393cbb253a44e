using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Checks and helpers for processes booked through the cash register (receipts signed as JWS),
    /// and the booking of a process as the next signed receipt of the register.
    /// </summary>
    public class CashRegisterController
    {
        private const string ReceiptPrefix = "_R1-AT1_";
        // The protected header {"alg":"ES256"} of every receipt, Base64URL-encoded.
        private const string JwsHeader = "eyJhbGciOiJFUzI1NiJ9";
        private const string SignatureDeviceFailed = "Sicherheitseinrichtung ausgefallen";
        private const string CancellationMark = "STO";
        private const int TurnoverCounterLength = 8;
        private const int ChainValueLength = 8;

        private readonly DataCollection _dataCollection;
        private readonly CashRegisterSignatureDevice _signatureDevice = new CashRegisterSignatureDevice();

        public CashRegisterController(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        /// <summary>
        /// Books the process as the next receipt of the configured cash register: voucher number
        /// and turnover counter follow the register's last receipt, the amounts are the gross
        /// totals per receipt tax rate (negative for credits), the counter is stored encrypted
        /// with the register's AES key (a cancellation shows STO instead) and the receipt is
        /// chained to the previous one. The signature device signs it; when the device fails the
        /// receipt carries that marking as its signature. The entry is stored and set on the
        /// process.
        /// </summary>
        public CashRegisterEntry AddCashRegisterEntry(Process process)
        {
            var cashRegisterId = _dataCollection.IxriNoSettings.CashRegisterId;
            _dataCollection.GetAllCashRegisterEntries();
            var lastEntry = _dataCollection.CashRegisterEntries
                .Where(c => c.CashRegisterId == cashRegisterId && !c.IsDeleted)
                .OrderByDescending(c => c.VoucherNumber)
                .FirstOrDefault();

            var sign = process.IsCreditValue ? -1m : 1m;
            var grossByRate = process.Positions
                .Where(p => p.ConsiderInTotalCalculation)
                .ToLookup(p => p.Tax != null ? p.Tax.Value : decimal.Zero)
                .ToDictionary(g => g.Key, g => sign * decimal.Round(decimal.Round(g.Sum(p => p.TotalNet) * ((100 - process.ProcessDiscount) / 100), 2) * (decimal.One + g.Key / 100), 2));
            // Payload order: normal, reduced 1, reduced 2, zero, special.
            var amounts = new[] { CashRegisterTaxRates[0], CashRegisterTaxRates[1], CashRegisterTaxRates[2], CashRegisterTaxRates[4], CashRegisterTaxRates[3] }
                .Select(rate => grossByRate.TryGetValue(rate, out var amount) ? amount : 0m)
                .ToList();

            var now = DateTime.Now;
            var entry = new CashRegisterEntry
            {
                CashRegisterId = cashRegisterId,
                VoucherNumber = (lastEntry?.VoucherNumber ?? 0) + 1,
                InvoiceHashcode = process.Hashcode,
                TurnoverCounter = (lastEntry?.TurnoverCounter ?? 0) + (long)decimal.Round(amounts.Sum() * 100),
                Timestamp = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Kind),
                AesKey = lastEntry?.AesKey ?? Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)),
            };

            var turnoverCounter = process.IsCancelProcess
                ? Convert.ToBase64String(Encoding.UTF8.GetBytes(CancellationMark))
                : EncryptTurnoverCounter(entry);
            var chainedValue = lastEntry?.Signature ?? cashRegisterId ?? string.Empty;
            entry.Payload = ReceiptPrefix + string.Join("_",
                cashRegisterId,
                entry.VoucherNumber.ToString(CultureInfo.InvariantCulture),
                entry.Timestamp.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                string.Join("_", amounts.Select(a => a.ToString("0.00", CultureInfo.InvariantCulture).Replace('.', ','))),
                turnoverCounter,
                _signatureDevice.CertificateSerialNumber ?? string.Empty,
                Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(chainedValue)).Take(ChainValueLength).ToArray()));

            var signingInput = JwsHeader + "." + Base64UrlEncode(Encoding.UTF8.GetBytes(entry.Payload));
            var signature = _signatureDevice.Sign(Encoding.UTF8.GetBytes(signingInput)) ?? Encoding.UTF8.GetBytes(SignatureDeviceFailed);
            entry.Signature = signingInput + "." + Base64UrlEncode(signature);

            StoringProcessor.HandleStorable(entry);
            _dataCollection.CashRegisterEntries.Add(entry);
            process.CashRegisterEntry = entry;
            return entry;
        }

        /// <summary>
        /// The turnover counter (cents, big-endian) encrypted with AES-256 in counter mode under
        /// the register's key; the counter block is the start of SHA-256 over register ID and
        /// voucher number.
        /// </summary>
        private static string EncryptTurnoverCounter(CashRegisterEntry entry)
        {
            var counterBlock = SHA256.HashData(Encoding.UTF8.GetBytes(entry.CashRegisterId + entry.VoucherNumber.ToString(CultureInfo.InvariantCulture))).Take(16).ToArray();
            using (var aes = Aes.Create())
            {
                aes.Key = Convert.FromBase64String(entry.AesKey);
                var keyStream = aes.EncryptEcb(counterBlock, PaddingMode.None);
                var counter = BitConverter.GetBytes(entry.TurnoverCounter);
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(counter);
                }
                return Convert.ToBase64String(counter.Take(TurnoverCounterLength).Select((b, i) => (byte)(b ^ keyStream[i])).ToArray());
            }
        }

        private static string Base64UrlEncode(byte[] data)
        {
            return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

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
