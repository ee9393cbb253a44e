/*
 * Registers the IncoTerms values with the inherited translatable-enum store and gives the
 * GenericStorableController a lookup that turns a stored number into an IncoTerms through
 * GetObject.
 */
#region Using Directives

using System;

using IxriNo.DataWarehouse.Models.Enum;


#endregion

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
	/// Represents default values of the IncoTerms class.
	/// </summary>
    public class DefaultIncoTermsCollection : StaticTranslatableEnumCollection<IncoTerms>
	{
		/// <summary>
		/// Sets up default values of the IncoTerms class.
		/// </summary>
		public static void Setup()
		{
			// For example, a stored numeric value of 3 is cast to int 3 and handed to GetObject.
			// That lookup happens only when the controller calls the delegate.
			DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof (IncoTerms),
			                                                                           numericValue =>
			                                                                           GetObject((int) numericValue));
			// Undefined and None are two distinct members with separate registrations, so each one
			// goes into the registered set separately from the trade-term codes that follow.
			RegisterObject(IncoTerms.Undefined);
			RegisterObject(IncoTerms.None);
			RegisterObject(IncoTerms.EXW);
			RegisterObject(IncoTerms.FCA);
			RegisterObject(IncoTerms.FAS);
			RegisterObject(IncoTerms.FOB);
			RegisterObject(IncoTerms.CFR);
			RegisterObject(IncoTerms.CIF);
			RegisterObject(IncoTerms.DAT);
			RegisterObject(IncoTerms.DAP);
			RegisterObject(IncoTerms.CPT);
			RegisterObject(IncoTerms.CIP);
			RegisterObject(IncoTerms.DDP);
		}
	}
}
