/*
 * Lazily created single instance that meets ICallingHandlerManager by passing phone calls straight
 * to the static CallingHandler.
 */
using IxriNo.Visuals.Models;

namespace CyraRex.Handler
{
	public class CallingHandlerManager :ICallingHandlerManager
	{
		private static CallingHandlerManager _instance;

		private CallingHandlerManager()
		{
		}

		public static CallingHandlerManager Instance
		{
			get
			{
				// Built on first access; every later read returns that same object.
				if (_instance == null)
				{
					_instance = new CallingHandlerManager();
				}

				return _instance;
			} 
		}

		public void CallPhoneNumber(object sender, string phoneNumber)
		{
			CallingHandler.CallPhoneNumber(sender, phoneNumber);
		}
	}
}
