using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;

namespace CyraRex.Handler
{
	/// <summary>
	/// Places calls through the telephony line of the configuration.
	/// </summary>
	public static class CallingHandler
	{
		/// <summary>
		/// Dials the number on the TAPI line. The sender decides whether the call popup shows, and
		/// a window sender owns the error dialogs of the first call.
		/// </summary>
		public static void CallPhoneNumber(object sender, string phoneNumber)
		{
			TapiController.Instance(DataCollection.CurrentInstance, sender as Window).CallNumber(sender, phoneNumber);
		}
	}
}
