/*
 * Keeps a process's own copies of its customer, second address, agent, project manager, tax,
 * shipping, return shipping, payment and terms. It also derives shipping addresses and display
 * strings from those copies and from the working days. Most Set methods fill a lazily created copy
 * in place and record the source object's hashcode, so the copy stays independent of later edits
 * to the source. Most of them also mark an unstored copy dirty so it is saved with the process.
 * Shipping and return addresses resolve by precedence: alternate, then default, then a fallback
 * chosen by process variation. The alternate, loading and unloading setters keep a companion
 * hashcode property in step with the object.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
	public partial class Process : StorableBase, IStorable, IStorableBase, IExportable, IProcessTemplateList, IIdentifiable, IPropertyValueHolder, IComparable
	{
		#region Properties
		/// <summary>
		/// Builds a space-separated list of translated names for the flags set in
		/// ProgressPrecalculated. For example, with two flags set it yields "A B " with a trailing
		/// space. The empty private setter stores nothing.
		/// </summary>
		public string ProgressPrecalculatedString
		{
			get
			{
				// Every declared enum value is tested, so a combined member whose bits are all
				// present in ProgressPrecalculated is listed alongside its single flags.
				var x = System.Enum.GetValues(typeof(ProcessProgress)).Cast<ProcessProgress>();
				var str = new StringBuilder();
				foreach (var e in x)
				{
					// None is excluded explicitly; the bitwise test keeps e only when every one of
					// its bits is set.
					if (e != ProcessProgress.None && (ProgressPrecalculated & e) == e)
					{
						// The translation key is "ProcessProgress" followed by the enum member's
						// name.
						str.Append(Configuration.TranslationCollection.GetTranslation("ProcessProgress" + e.ToString()) + " ");
					}
				}
				return str.ToString();
			}
			private set { }
		}

		/// <summary>
		/// Stored as its own column but derived from the person copy's SourceHashcode; writes are
		/// ignored, so it can only change through Person.
		/// </summary>
		[StorableProperty()]
		public string CustomerHashcode
		{
			// Reads the backing field rather than Person, so reading this value never creates an
			// empty person copy; it is null while no copy exists.
			get { return _person?.SourceHashcode; }
			set { /* Do nothing */ }
		}

		/// <summary>
		/// Rechnungsadresse für Aufträge/Rechnungen
		/// </summary>
		[StorableProperty(ColumnOverrideName = "PersonCopyHashcode")]
		public ProcessPersonCopy Person
		{
			get
			{
				// Creates an empty copy through the setter, so the creation goes through
				// SetPropertyField and can mark CustomerHashcode dirty as well.
				if (_person == null)
				{
					Person = new ProcessPersonCopy();
				}
				return _person;
			}
			set
			{
				// CustomerHashcode is derived from the person copy, so it is marked dirty only
				// when SetPropertyField reports an actual change.
				if(SetPropertyField(ref _person, value, "Person"))
				{
					SetDirty(nameof(CustomerHashcode));
				}
			}
		}

		/// <summary>
		/// Copies the given person into the existing Person copy rather than replacing that object,
		/// then records where the data came from. Passing null clones a blank Person over the copy,
		/// and this method then assigns no SourceHashcode.
		/// </summary>
		public void SetPerson(Person person)
		{
			// Reading Person first makes sure a target copy exists before cloning into it.
			Person changePerson = Person;
			(person ?? new Person()).Clone(ref changePerson);
			// If the input is already a process copy, its SourceHashcode is passed through so the
			// link points at the original record, not at the copy. Any other non-null input is
			// linked by its own hashcode.
			if (person is ProcessPersonCopy personCopy)
			{
				Person.SourceHashcode = personCopy.SourceHashcode;
			}
			else if(person != null)
			{
				Person.SourceHashcode = person.Hashcode;
			}
			// Applies only to invoice-like variations such as invoices, credit notes, reminders
			// and their cancellations. When the setting is on and the copy has an invoice email,
			// that address overwrites the copy's regular Email. Other variations keep the cloned
			// Email.
			if (DataCollection.CurrentInstance.IxriNoSettings.AutomaticSetCustomerInvoiceEmailOnProcess && !string.IsNullOrEmpty(Person.InvoiceEmail) && ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CreditNote, ProcessVariation.ReLi, ProcessVariation.ProformaInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3))
			{
				Person.Email = Person.InvoiceEmail;
			}
			// An unstored copy has no saved row yet, so both the copy and the derived
			// CustomerHashcode are marked dirty to be written with the process.
			if (!Person.IsStored)
			{
				SetDirty(nameof(Person));
				SetDirty(nameof(CustomerHashcode));
			}
		}

		/// <summary>
		/// Rechnungsadresse falls abweichend zur Option 1 bei Skonto
		/// </summary>
		[StorableProperty(ColumnOverrideName = "Person2CopyHashcode")]
		public ProcessPersonCopy Person2
		{
			get
			{
				if (_person2 == null)
				{
					// Lazily creates the second address copy so SetPerson2 always has a target to
					// clone into.
					Person2 = new ProcessPersonCopy();
				}
				return _person2;
			}
			set
			{
				SetPropertyField(ref _person2, value, "Person2");
			}
		}

		/// <summary>
		/// Follows the same copy-and-link steps as SetPerson for the second address. It skips the
		/// invoice email rule and marks nothing dirty.
		/// </summary>
		public void SetPerson2(Person person2)
		{
			Person changePerson2 = Person2;
			(person2 ?? new Person()).Clone(ref changePerson2);
			if (person2 is ProcessPersonCopy person2Copy)
			{
				Person2.SourceHashcode = person2Copy.SourceHashcode;
			}
			else if (person2 != null)
			{
				Person2.SourceHashcode = person2.Hashcode;
			}
		}

		/// <summary>
		/// Fills the Tax copy with Copy rather than Clone, and a null input copies a blank Tax.
		/// Source linking and dirty marking follow the same pattern as SetPerson.
		/// </summary>
		public void SetTax(Tax tax)
		{
			ProcessTaxCopy processTaxCopy = Tax;
			(tax ?? new Tax()).Copy(ref processTaxCopy);
			if (tax is ProcessTaxCopy copy)
			{
				Tax.SourceHashcode = copy.SourceHashcode;
			}
			else if (tax != null)
			{
				Tax.SourceHashcode = tax.Hashcode;
			}
			if (!Tax.IsStored)
			{
				SetDirty(nameof(Tax));
			}
		}

		/// <summary>
		/// Copies shipping data into the Shipping copy with the same source linking; an unstored
		/// result is marked dirty.
		/// </summary>
		public void SetShipping(Shipping shipping)
		{
			ProcessShippingCopy processShippingCopy = Shipping;
			(shipping ?? new Shipping()).Copy(ref processShippingCopy);
			if (shipping is ProcessShippingCopy shippingCopy)
			{
				Shipping.SourceHashcode = shippingCopy.SourceHashcode;
			}
			else if (shipping != null)
			{
				Shipping.SourceHashcode = shipping.Hashcode;
			}
			if (!Shipping.IsStored)
			{
				SetDirty(nameof(Shipping));
			}
		}

		/// <summary>
		/// Fills the return shipping copy from an ordinary Shipping. Only a
		/// ProcessShippingReturnCopy input passes its SourceHashcode through. Any other non-null
		/// input, including a ProcessShippingCopy, is linked by its own hashcode.
		/// </summary>
		public void SetShippingReturn(Shipping shipping)
		{
			ProcessShippingReturnCopy processShippingReturnCopy = ShippingReturn;
			(shipping ?? new Shipping()).Copy(ref processShippingReturnCopy);
			if (shipping is ProcessShippingReturnCopy shippingReturnCopy)
			{
				ShippingReturn.SourceHashcode = shippingReturnCopy.SourceHashcode;
			}
			else if(shipping != null)
			{
				ShippingReturn.SourceHashcode = shipping.Hashcode;
			}
			if (!ShippingReturn.IsStored)
			{
				SetDirty(nameof(ShippingReturn));
			}
		}

		/// <summary>
		/// Copies payment data into the Payment copy; source linking and dirty marking follow
		/// SetTax.
		/// </summary>
		public void SetPayment(Payment payment)
		{
			ProcessPaymentCopy processPaymentCopy = Payment;
			(payment ?? new Payment()).Copy(ref processPaymentCopy);
			if (payment is ProcessPaymentCopy paymentCopy)
			{
				Payment.SourceHashcode = paymentCopy.SourceHashcode;
			}
			else if (payment != null)
			{
				Payment.SourceHashcode = payment.Hashcode;
			}
			if (!Payment.IsStored)
			{
				SetDirty(nameof(Payment));
			}
		}

		/// <summary>
		/// Copies delivery terms into the Terms copy; source linking and dirty marking follow
		/// SetTax.
		/// </summary>
		public void SetTerms(Terms terms)
		{
			ProcessTermsCopy processTermsCopy = Terms;
			(terms ?? new Terms()).Copy(ref processTermsCopy);
			if (terms is ProcessTermsCopy termsCopy)
			{
				Terms.SourceHashcode = termsCopy.SourceHashcode;
			}
			else if (terms != null)
			{
				Terms.SourceHashcode = terms.Hashcode;
			}
			if (!Terms.IsStored)
			{
				SetDirty(nameof(Terms));
			}
		}

		/// <summary>
		/// Clones a user into the Agent copy, and a null input clones a blank PersonUser. Only a
		/// ProcessAgentCopy input passes its SourceHashcode through; any other non-null user is
		/// linked by its own hashcode.
		/// </summary>
		public void SetAgent(PersonUser user)
		{
			Person agent = Agent;
			(user ?? new PersonUser()).Clone(ref agent);
			if (user is ProcessAgentCopy userCopy)
			{
				Agent.SourceHashcode = userCopy.SourceHashcode;
			}
			else if(user != null)
			{
				Agent.SourceHashcode = user.Hashcode;
			}
			if (!Agent.IsStored)
			{
				SetDirty(nameof(Agent));
			}
		}

		/// <summary>
		/// Clones a user into the ProjectManager copy. Only a ProcessProjectManagerCopy input
		/// passes its SourceHashcode through.
		/// </summary>
		public void SetProjectManager(PersonUser user)
		{
			Person projectManager = ProjectManager;
			(user ?? new PersonUser()).Clone(ref projectManager);
			if (user is ProcessProjectManagerCopy userCopy)
			{
				ProjectManager.SourceHashcode = userCopy.SourceHashcode;
			}
			else if (user != null)
			{
				ProjectManager.SourceHashcode = user.Hashcode;
			}
			if (!ProjectManager.IsStored)
			{
				SetDirty(nameof(ProjectManager));
			}
		}

		/// <summary>
		/// Unlike the other Set methods, this assigns a new copy instead of filling the old one,
		/// and only when the recipient differs. For example, if the current copy's SourceHashcode
		/// or Hashcode equals the user's hashcode, nothing changes. Null removes the recipient.
		/// </summary>
		public void SetAlternativeInvoiceRecipient(Person user)
		{
			if (user != null)
			{
				// Checking both hashcodes treats either the original record or the copy itself as
				// the same recipient, which avoids creating a needless new copy.
				if (AlternativeInvoiceRecipient == null || (AlternativeInvoiceRecipient.SourceHashcode != user.Hashcode && AlternativeInvoiceRecipient.Hashcode != user.Hashcode))
				{
					AlternativeInvoiceRecipient = new ProcessPersonCopy();
					Person alternativeInvoiceRecipient = AlternativeInvoiceRecipient;
					user.Clone(ref alternativeInvoiceRecipient);
					if(user is ProcessPersonCopy person)
					{
						AlternativeInvoiceRecipient.SourceHashcode = person.SourceHashcode;
					}
					else if(user != null)
					{
						AlternativeInvoiceRecipient.SourceHashcode = user.Hashcode;
					}
				}
			}
			else
			{
				AlternativeInvoiceRecipient = null;
			}
		}

		/// <summary>
		/// Hashcode of the alternate shipping address. The AlternateShippingAddress setter keeps it
		/// in step, and it is the value that goes through SetPropertyField.
		/// </summary>
		public string AlternateShippingAddressHashcode
		{
			get
			{
				return _alternateShippingAddressHashcode;
			}
			set
			{
				SetPropertyField(ref _alternateShippingAddressHashcode, value, nameof(AlternateShippingAddressHashcode));
			}
		}

		public Person AlternateShippingAddress
		{
			get { return _alternateShippingAddress; }
			set
			{
				// The object is assigned to the field directly without SetPropertyField; only the
				// hashcode below goes through it. Assigning null clears the hashcode too.
				_alternateShippingAddress = value;
				if (_alternateShippingAddress != null)
				{
					AlternateShippingAddressHashcode = _alternateShippingAddress.Hashcode;
				}
				else
				{
					AlternateShippingAddressHashcode = null;
				}
			}
		}

		public Person RemovedAlternateShippingAddress
		{
			get { return _removedAlternateShippingAddress; }
			set { SetPropertyField(ref _removedAlternateShippingAddress, value, nameof(RemovedAlternateShippingAddress)); }
		}

		public Person DefaultShippingAddress
		{
			get { return _defaultShippingAddress; }
			set
			{
				SetPropertyField(ref _defaultShippingAddress, value, nameof(DefaultShippingAddress));
			}
		}

		/// <summary>
		/// Resolves the effective shipping address. An alternate address wins, then a default one,
		/// then a fallback by variation. Order falls back to Agent; Confirmation and every other
		/// variation fall back to Person. For example, an Order with neither alternate nor default
		/// address returns the agent copy.
		/// </summary>
		public Person ShippingAddress
		{
			get
			{
				Person ret = null;
				// ret is still null at this point, so only the alternate address is actually
				// tested.
				if (ret == null && AlternateShippingAddress != null)
				{
					ret = AlternateShippingAddress;
				}
				if (ret == null && DefaultShippingAddress != null)
				{
					ret = DefaultShippingAddress;
				}
				if(ProcessVariation == ProcessVariation.Confirmation)
				{
					if(ret == null)
					{
						// Evaluating Person runs its lazy getter, so this check can create an
						// empty person copy as a side effect.
						if(Person != null)
						{
							ret = Person;
						}
					}
				}
				else if(ProcessVariation == ProcessVariation.Order)
				{
					if (ret == null)
					{
						if (Person != null)
						{
							// For orders the agent is returned, although the guard tests Person.
							ret = Agent;
						}
					}
				}
				else
				{
					if (ret == null)
					{
						if (Person != null)
						{
							ret = Person;
						}
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// Loads the alternate addresses once per instance and then formats them. The flag is set
		/// before loading, so a read during the load does not start another load. Company, street
		/// and city are joined by single spaces, and missing parts become empty; with no address
		/// the result is two spaces.
		/// </summary>
		public string ShippingAddressCompanyStreetCity2
		{
			get
				{
				if(!ShippingAddressLoaded)
					{
						ShippingAddressLoaded = true;
						// These calls run before ShippingAddress is read below, so its precedence
						// sees whatever they fill in.
						StoringProcessor.AddAlternateAddressesForProcess(DataCollection.CurrentInstance, this);
						AugmentDefaultShippingAddress();
					}
					// ShippingAddress is resolved three times here, once for each part.
					return ShippingAddress?.Company + " " + ShippingAddress?.Street + " " + ShippingAddress?.City;
				}
		}



		/// <summary>
		/// Hashcode of the alternate return address, kept in step by the
		/// AlternateReturnShippingAddress setter.
		/// </summary>
		public string AlternateReturnShippingAddressHashcode
		{
			get
			{
				return _alternateReturnShippingAddressHashcode;
			}
			set
			{
				SetPropertyField(ref _alternateReturnShippingAddressHashcode, value, nameof(AlternateReturnShippingAddressHashcode));
			}
		}

		public Person AlternateReturnShippingAddress
		{
			get { return _alternateReturnShippingAddress; }
			set
			{
				// As with the alternate shipping address, the object is assigned directly and only
				// its hashcode goes through SetPropertyField.
				_alternateReturnShippingAddress = value;
				if (_alternateReturnShippingAddress != null)
				{
					AlternateReturnShippingAddressHashcode = _alternateReturnShippingAddress.Hashcode;
				}
				else
				{
					AlternateReturnShippingAddressHashcode = null;
				}
			}
		}

		public Person RemovedAlternateReturnShippingAddress
		{
			get { return _removedAlternateReturnShippingAddress; }
			set { SetPropertyField(ref _removedAlternateReturnShippingAddress, value, nameof(RemovedAlternateReturnShippingAddress)); }
		}

		public Person DefaultReturnShippingAddress
		{
			get { return _defaultReturnShippingAddress; }
			set
			{
				SetPropertyField(ref _defaultReturnShippingAddress, value, nameof(DefaultReturnShippingAddress));
			}
		}

		/// <summary>
		/// Uses the same precedence and variation fallbacks as ShippingAddress, applied to the
		/// return addresses. Unlike the formatted shipping column, nothing here triggers loading.
		/// </summary>
		public Person ReturnShippingAddress
		{
			get
			{
				Person ret = null;
				if (ret == null && AlternateReturnShippingAddress != null)
				{
					ret = AlternateReturnShippingAddress;
				}
				if (ret == null && DefaultReturnShippingAddress != null)
				{
					ret = DefaultReturnShippingAddress;
				}
				if (ProcessVariation == ProcessVariation.Confirmation)
				{
					if(ret == null)
					{
						if(Person != null)
						{
							ret = Person;
						}
					}
				}
				else if (ProcessVariation == ProcessVariation.Order)
				{
					if (ret == null)
					{
						if (Person != null)
						{
							ret = Agent;
						}
					}
				}
				else
				{
					if (ret == null)
					{
						if (Person != null)
						{
							ret = Person;
						}
					}
				}
				return ret;
			}
		}

		public string LoadingAddressHashcode
		{
			get
			{
				return _loadingAddressHashcode;
			}
			set
			{
				SetPropertyField(ref _loadingAddressHashcode, value, nameof(LoadingAddressHashcode));
			}
		}

		/// <summary>
		/// Setting the loading address also sets LoadingAddressHashcode, or clears it when the
		/// value is null.
		/// </summary>
		public Person LoadingAddress
		{
			get { return _loadingAddress; }
			set
			{
				_loadingAddress = value;
				if (_loadingAddress != null)
				{
					LoadingAddressHashcode = _loadingAddress.Hashcode;
				}
				else
				{
					LoadingAddressHashcode = null;
				}
			}
		}

		public string UnloadingAddressHashcode
		{
			get
			{
				return _unloadingAddressHashcode;
			}
			set
			{
				SetPropertyField(ref _unloadingAddressHashcode, value, nameof(UnloadingAddressHashcode));
			}
		}

		/// <summary>
		/// Setting the unloading address also sets UnloadingAddressHashcode, or clears it when the
		/// value is null.
		/// </summary>
		public Person UnloadingAddress
		{
			get { return _unloadingAddress; }
			set
			{
				_unloadingAddress = value;
				if (_unloadingAddress != null)
				{
					UnloadingAddressHashcode = _unloadingAddress.Hashcode;
				}
				else
				{
					UnloadingAddressHashcode = null;
				}
			}
		}

		/// <summary>
		/// Sachbearbeiter
		/// </summary>
		[StorableProperty(ColumnOverrideName = "AgentCopyHashcode")]
		public ProcessAgentCopy Agent
		{
			get
			{
				if (_agent == null)
				{
					// Lazily creates the agent copy, which SetAgent and the Order fallback of the
					// address properties rely on.
					Agent = new ProcessAgentCopy();
				}
				return _agent;
			}
			set
			{
				SetPropertyField(ref _agent, value, nameof(Agent));
			}
		}

		/// <summary>
		/// Projektleiter
		/// </summary>
		[StorableProperty(ColumnOverrideName = "ProjectManagerCopyHashcode")]
		public ProcessProjectManagerCopy ProjectManager
		{
			get
			{
				if (_projectManager == null)
				{
					// Lazily creates the project manager copy so SetProjectManager has a target.
					ProjectManager = new ProcessProjectManagerCopy();
				}
				return _projectManager;
			}
			set
			{
				SetPropertyField(ref _projectManager, value, nameof(ProjectManager));
			}
		}

		/// <summary>
		/// Unlike the copies, this refers to a PersonUser directly and is never created lazily, so
		/// it may be null.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "ProcessDriverHashcode")]
		public PersonUser ProcessDriver
		{
			get
			{
				return _processDriver;
			}
			set
			{
				SetPropertyField(ref _processDriver, value, nameof(ProcessDriver));
			}
		}

		/// <summary>
		/// Formats Date in the configured short format for a column, and is empty when unset. The
		/// setter writes into a dummy field, so assignments never change Date.
		/// </summary>
		public string DateColumn
		{
			get
			{
				string ret = string.Empty;
				if (Date.HasValue)
				{
					ret = Date.Value.ToString(Configuration.DateFormat.ShortDateFormat);
				}
				return ret;
			}
			set
			{
				_dummyColumn = value;
			}
		}

		/// <summary>
		/// Same formatting as DateColumn, applied to BillCollectionDate.
		/// </summary>
		public string BillCollectionDateColumn
		{
			get
			{
				string ret = string.Empty;
				if (BillCollectionDate.HasValue)
				{
					ret = BillCollectionDate.Value.ToString(Configuration.DateFormat.ShortDateFormat);
				}
				return ret;
			}
			set
			{
				_dummyColumn = value;
			}
		}

		/// <summary>
		/// Same formatting as DateColumn, applied to DeliveryDate.
		/// </summary>
		public string DeliveryDateColumn
		{
			get
			{
				string ret = string.Empty;
				if (DeliveryDate.HasValue)
				{
					ret = DeliveryDate.Value.ToString(Configuration.DateFormat.ShortDateFormat);
				}
				return ret;
			}
			set
			{
				_dummyColumn = value;
			}
		}

		/// <summary>
		/// Same formatting as DateColumn, applied to ExpectedInvoiceDate.
		/// </summary>
		public string ExpectedInvoiceDateColumn
		{
			get
			{
				string ret = string.Empty;
				if (ExpectedInvoiceDate.HasValue)
				{
					ret = ExpectedInvoiceDate.Value.ToString(Configuration.DateFormat.ShortDateFormat);
				}
				return ret;
			}
			set
			{
				_dummyColumn = value;
			}
		}

		/// <summary>
		/// Mehrwertsteuer
		/// </summary>
		[StorableProperty(ColumnOverrideName = "TaxCopyHashcode")]
		public ProcessTaxCopy Tax
		{
			get
			{
				if (_tax == null)
				{
					// Lazily creates the tax copy so SetTax always has a target; Shipping,
					// ShippingReturn, Payment and Terms below follow the same pattern.
					Tax = new ProcessTaxCopy();
				}
				return _tax;
			}
			set
			{
				SetPropertyField(ref _tax, value, nameof(Tax));
			}
		}

		/// <summary>
		/// Versand
		/// </summary>
		[StorableProperty(ColumnOverrideName = "ShippingCopyHashcode")]
		public ProcessShippingCopy Shipping
		{
			get
			{
				if (_shipping == null)
				{
					Shipping = new ProcessShippingCopy();
				}
				return _shipping;
			}
			set
			{
				SetPropertyField(ref _shipping, value, nameof(Shipping));
			}
		}

		/// <summary>
		/// Versand Rückware
		/// </summary>
		[StorableProperty(ColumnOverrideName = "ShippingReturnCopyHashcode")]
		public ProcessShippingReturnCopy ShippingReturn
		{
			get
			{
				if (_shippingReturn == null)
				{
					ShippingReturn = new ProcessShippingReturnCopy();
				}
				return _shippingReturn;
			}
			set
			{
				SetPropertyField(ref _shippingReturn, value, nameof(ShippingReturn));
			}
		}

		/// <summary>
		/// Zahlungsweise
		/// </summary>
		[StorableProperty(ColumnOverrideName = "PaymentCopyHashcode")]
		public ProcessPaymentCopy Payment
		{
			get
			{
				if (_payment == null)
				{
					Payment = new ProcessPaymentCopy();
				}
				return _payment;
			}
			set
			{
				SetPropertyField(ref _payment, value, nameof(Payment));
			}
		}

		/// <summary>
		/// Valuta
		/// </summary>
		[StorableProperty(ColumnOverrideName = "Valuta")]
		public SpecialDateRelativeDayOfMonth Valuta
		{
			get
			{
				return _valuta;
			}
			set
			{
				SetPropertyField(ref _valuta, value, nameof(Valuta));
			}
		}

		/// <summary>
		/// Valuta
		/// </summary>
		[StorableProperty()]
		public DateTime? ValutaDate
		{
			get
			{
				return _valutaDate;
			}
			set
			{
				SetPropertyField(ref _valutaDate, value, nameof(ValutaDate));
			}
		}

		/// <summary>
		/// Lieferbedingung
		/// </summary>
		[StorableProperty(ColumnOverrideName = "TermsCopyHashcode")]
		public ProcessTermsCopy Terms
		{
			get
			{
				if (_terms == null)
				{
					Terms = new ProcessTermsCopy();
				}
				return _terms;
			}
			set
			{
				SetPropertyField(ref _terms, value, nameof(Terms));
			}
		}

		public bool IsPickup
		{
			get { return _isPickup; }
			set
			{
				SetPropertyField(ref _isPickup, value, nameof(IsPickup));
			}
		}

		/// <summary>
		/// Each of these three flags tests ValidationStatus for a single status value.
		/// </summary>
		public bool ValidationStatusIsNoErrors
		{
			get
			{
				return ValidationStatus == ValidationStatus.NoErrors;
			}
		}

		public bool ValidationStatusIsSoftErrors
		{
			get
			{
				return ValidationStatus == ValidationStatus.SoftErrors;
			}
		}

		public bool ValidationStatusIsErrors
		{
			get
			{
				return ValidationStatus == ValidationStatus.Errors;
			}
		}

		/// <summary>
		/// Gives the earliest charged or uncharged working day with the time removed. It is null
		/// when WorkingDays is null or has no such entry. For example, entries at 14:00 on day 5
		/// and 09:00 on day 3 give day 3 at midnight.
		/// </summary>
		public DateTime? FirstCustomerDay
		{
			get
			{
				DateTime? ret = null;
				if (WorkingDays != null)
				{
					// This count guard keeps First from throwing when the filter matches nothing.
					if(WorkingDays.Count(wd=> wd.WorkingDayType == WorkingDayType.Charged || wd.WorkingDayType == WorkingDayType.Uncharged) > 0)
					{
						ret = WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Charged || wd.WorkingDayType == WorkingDayType.Uncharged).OrderBy(w => w.Date).ToList().First().Date.Date;
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// Mirrors FirstCustomerDay but takes the latest charged or uncharged day.
		/// </summary>
		public DateTime? LastCustomerDay
		{
			get
			{
				DateTime? ret = null;
				if (WorkingDays != null)
				{
					if (WorkingDays.Count(wd => wd.WorkingDayType == WorkingDayType.Charged || wd.WorkingDayType == WorkingDayType.Uncharged) > 0)
					{
						ret = WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Charged || wd.WorkingDayType == WorkingDayType.Uncharged).OrderBy(w => w.Date).ToList().Last().Date.Date;
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// Gives the earliest charged-only day with the time removed, or null when there is none.
		/// </summary>
		public DateTime? FirstChargedWorkingDay
		{
			get
			{
				DateTime? ret = null;
				if (WorkingDays != null)
				{
					if (WorkingDays.Count(wd => wd.WorkingDayType == WorkingDayType.Charged) > 0)
					{
						ret = WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Charged).OrderBy(w => w.Date).ToList().First().Date.Date;
					}
				}
				return ret;
			}
		}

		public DateTime? LastChargedWorkingDay
		{
			get
			{
				DateTime? ret = null;
				if (WorkingDays != null)
				{
					if (WorkingDays.Count(wd => wd.WorkingDayType == WorkingDayType.Charged) > 0)
					{
						// Sorting in descending order and taking First gives the same latest date
						// as the ascending Last used in the neighbouring properties.
						ret = WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Charged).OrderByDescending(w => w.Date).ToList().First().Date.Date;
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// Returns the latest charged day as text, or null rather than empty when there is none. It
		/// formats with the current data collection's configuration, while the Column properties
		/// below use Configuration.Instance.
		/// </summary>
		public string LastPaidCustomerDay
		{
			get
			{
				string ret = null;
				if (WorkingDays != null)
				{
					if (WorkingDays.Count(wd => wd.WorkingDayType == WorkingDayType.Charged) > 0)
					{
						ret = WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Charged).OrderBy(w => w.Date).ToList().Last().Date.Date.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat);
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// Reads FirstCustomerDay twice, so the working days are filtered and sorted twice on every
		/// read.
		/// </summary>
		public string FirstCustomerDayColumn
		{
			get
			{
				if (FirstCustomerDay == null)
				{
					return string.Empty;
				}
				return FirstCustomerDay.Value.ToString(Configuration.Instance.DateFormat.ShortDateFormat);
			}
		}

		/// <summary>
		/// Empty when there is no customer day; it also scans the working days twice per read.
		/// </summary>
		public string LastCustomerDayColumn
		{
			get
			{
				if (LastCustomerDay == null)
				{
					return string.Empty;
				}
				return LastCustomerDay.Value.ToString(Configuration.Instance.DateFormat.ShortDateFormat);
			}
		}

		/// <summary>
		/// Like FirstCustomerDay, but shipping days count as well, so it can return an earlier
		/// date.
		/// </summary>
		public DateTime? FirstCustomerShippingDay
		{
			get
			{
				DateTime? ret = null;
				if (WorkingDays != null)
				{
					if (WorkingDays.Count(wd => wd.WorkingDayType == WorkingDayType.Shipping || wd.WorkingDayType == WorkingDayType.Charged || wd.WorkingDayType == WorkingDayType.Uncharged) > 0)
					{
						ret = WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Shipping || wd.WorkingDayType == WorkingDayType.Charged || wd.WorkingDayType == WorkingDayType.Uncharged).OrderBy(w => w.Date).ToList().First().Date.Date;
					}
				}
				return ret;
			}
		}
		#endregion
	}
}
