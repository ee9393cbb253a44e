// Stand-in for the signature creation device of the cash register (the remote signing service at the cash register URL): it reports the device as unavailable.
namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// The signature creation device that signs the cash register receipts. No device can be
    /// reached here: it has no certificate and signs nothing, so every receipt carries the
    /// marking of a failed signature device.
    /// </summary>
    public class CashRegisterSignatureDevice
    {
        /// <summary>
        /// The serial number of the device's signing certificate; null while no device answers.
        /// </summary>
        public string CertificateSerialNumber => null;

        /// <summary>
        /// The ES256 signature of the data, or null when the device is unavailable.
        /// </summary>
        public byte[] Sign(byte[] data) => null;
    }
}
