/*
 * Message carrying one scan result string, which only the constructor sets.
 */
namespace RenreTra.LocalData.MessageBus
{
    public class ScanReceivedMessage
    {
        public string ScanResult { get; private set; }

        public ScanReceivedMessage(string scanResult)
        {
            ScanResult = scanResult;
        }
    }
}
