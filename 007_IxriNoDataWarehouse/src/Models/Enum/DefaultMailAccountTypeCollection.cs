#region Using Directives

using System;

using IxriNo.DataWarehouse.Models.Enum;


#endregion

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
	/// Represents default values of the MailAccountType class.
	/// </summary>
    public class DefaultMailAccountTypeCollection : StaticTranslatableEnumCollection<MailAccountType>
	{
		/// <summary>
		/// Sets up default values of the MailAccountType class.
		/// </summary>
		public static void Setup()
		{
			// The lookup is registered in the same way as for the longer lists, so further account
			// types only need another RegisterObject line.
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof (MailAccountType),
			                                                                           numericValue =>
			                                                                           GetObject((int) numericValue));
			// POP3 is the only registered account type. Any other stored number has no registered
			// object to resolve to.
			RegisterObject(MailAccountType.POP3);
		}
	}
}
