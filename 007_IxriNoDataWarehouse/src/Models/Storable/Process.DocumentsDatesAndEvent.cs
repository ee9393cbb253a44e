/*
 * Holds the stored fields of a process: its identifier, linked documents, revision data, dates,
 * prices, statuses, texts, event address and working-day summaries. Nearly every setter writes its
 * backing field through SetPropertyField and passes its own property name as a string, so that
 * string must be renamed along with the property. Setters that take a Document, PersonUser,
 * CostCenter or ProductionType also write that object's Hashcode into a matching string property;
 * the string is what gets stored. Some getters work out their value live from WorkingDays,
 * Positions or EventProductionType, and fall back to the stored field only when that source is
 * missing or empty.
 */
using System;
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
	public partial class Process : StorableBase, IStorable, IStorableBase, IExportable, IProcessTemplateList, IIdentifiable, IPropertyValueHolder, IComparable
	{
		[StorableProperty]
		public string Identifier
		{
			get
			{
				return _identifier;
			}
			set
			{
				// Adds the payment's number prefix only when all of these hold: the variation is
				// an invoice, reminder or credit-note kind; the process is not stored yet; the
				// payment has a prefix; and neither the current identifier nor the new value
				// already starts with it. Example: prefix "R-" and value "100" give "R-100".
				// Setting "R-100" again is left as is, so the prefix is never doubled.
				if (ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.ProformaInvoice, ProcessVariation.ReLi, ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.CreditNote, ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3) && !IsStored && Payment != null && !string.IsNullOrEmpty(Payment.GenericNumberPrefix) && (Identifier == null || !Identifier.StartsWith(Payment.GenericNumberPrefix)) && !value.StartsWith(Payment.GenericNumberPrefix))
				{
					IdentifierPrefix = Payment.GenericNumberPrefix;
				}
				// Whatever IdentifierPrefix holds at this point is put in front of the value,
				// whether the branch above set it or it was set beforehand. It is cleared right
				// after, so it applies to this one assignment only.
				SetPropertyField(ref _identifier, IdentifierPrefix + value, "Identifier");
				IdentifierPrefix = "";
			}
		}

		[StorableProperty]
		public string ExternalIdentifier
		{
			get
			{
				return _externalIdentifier;
			}
			set
			{
				SetPropertyField(ref _externalIdentifier, value, "ExternalIdentifier");
			}
		}

		[StorableProperty]
		public string ConfirmationOfDeliveryHashcode
		{
			get
			{
				return _confirmationOfDeliveryHashcode;
			}
			set
			{
				SetPropertyField(ref _confirmationOfDeliveryHashcode, value, "ConfirmationOfDeliveryHashcode");
			}
		}

		/// <summary>
		/// Has no storage attribute of its own; only ConfirmationOfDeliveryHashcode is stored. The
		/// setter writes the field first and then derives the hashcode from it, so the two stay in
		/// step.
		/// </summary>
		public Document ConfirmationOfDelivery
		{
			get
			{
				return _confirmationOfDelivery;
			}
			set
			{
				SetPropertyField(ref _confirmationOfDelivery, value, "ConfirmationOfDelivery");
				// A null document, or one whose Hashcode is null or empty, clears the stored
				// hashcode. This keeps the hashcode from pointing at a document that is gone or
				// has no key.
				if (_confirmationOfDelivery != null && !string.IsNullOrEmpty(_confirmationOfDelivery.Hashcode))
				{
					ConfirmationOfDeliveryHashcode = _confirmationOfDelivery.Hashcode;
				}
				else
				{
					ConfirmationOfDeliveryHashcode = null;
				}
			}
		}

		/// <summary>
		/// Holds a document that was taken off the process. It has no storage attribute and updates
		/// no hashcode, so it exists only on the object in memory.
		/// </summary>
		public Document RemovedConfirmationOfDelivery
		{
			get
			{
				return _removedConfirmationOfDelivery;
			}
			set
			{
				SetPropertyField(ref _removedConfirmationOfDelivery, value, "RemovedConfirmationOfDelivery");
			}
		}

		[StorableProperty]
		public string ConfirmationOfDeliveryReminderHashcode
		{
			get
			{
				return _confirmationOfDeliveryReminderHashcode;
			}
			set
			{
				SetPropertyField(ref _confirmationOfDeliveryReminderHashcode, value, "ConfirmationOfDeliveryReminderHashcode");
			}
		}

		[StorableProperty]
		public string OfferHashcode
		{
			get
			{
				return _offerHashcode;
			}
			set
			{
				SetPropertyField(ref _offerHashcode, value, "OfferHashcode");
			}
		}

		/// <summary>
		/// Uses the same pattern as ConfirmationOfDelivery: only OfferHashcode is stored, and a
		/// null document or one with an empty hashcode sets it to null.
		/// </summary>
		public Document Offer
		{
			get
			{
				return _offer;
			}
			set
			{
				SetPropertyField(ref _offer, value, "Offer");
				if (_offer != null && !string.IsNullOrEmpty(_offer.Hashcode))
				{
					OfferHashcode = _offer.Hashcode;
				}
				else
				{
					OfferHashcode = null;
				}
			}
		}

		public Document RemovedOffer
		{
			get
			{
				return _removedOffer;
			}
			set
			{
				SetPropertyField(ref _removedOffer, value, "RemovedOffer");
			}
		}

		[StorableProperty]
		public int ExpectedDeliveryDays
		{
			get
			{
				return _expectedDeliveryDays;
			}
			set
			{
				SetPropertyField(ref _expectedDeliveryDays, value, "ExpectedDeliveryDays");
			}
		}

		[StorableProperty]
		public int ExpectedSupplierResponseDays
		{
			get
			{
				return _expectedSupplierResponseDays;
			}
			set
			{
				SetPropertyField(ref _expectedSupplierResponseDays, value, "ExpectedSupplierResponseDays");
			}
		}

		[StorableProperty]
		public DateTime? PackedAtDate
		{
			get
			{
				return _packedAtDate;
			}
			set
			{
				SetPropertyField(ref _packedAtDate, value, "PackedAtDate");
			}
		}

		[StorableProperty]
		public DateTime? CheckedAtDate
		{
			get
			{
				return _checkedAtDate;
			}
			set
			{
				SetPropertyField(ref _checkedAtDate, value, "CheckedAtDate");
			}
		}

		[StorableProperty]
		public string PackedByHashcode
		{
			get
			{
				return _packedByHashcode;
			}
			set
			{
				SetPropertyField(ref _packedByHashcode, value, "PackedByHashcode");
			}
		}

		/// <summary>
		/// Unlike the document properties, this one is marked storable itself. Its hashcode is
		/// copied without an emptiness check, so a user with an empty Hashcode stores that empty
		/// string instead of null.
		/// </summary>
		[StorableProperty]
		public PersonUser PackedBy
		{
			get
			{
				return _packedBy;
			}
			set
			{
				SetPropertyField(ref _packedBy, value, "PackedBy");
				PackedByHashcode = ((value != null) ? value.Hashcode : null);
			}
		}

		[StorableProperty]
		public string CheckedByHashcode
		{
			get
			{
				return _checkedByHashcode;
			}
			set
			{
				SetPropertyField(ref _checkedByHashcode, value, "CheckedByHashcode");
			}
		}

		[StorableProperty]
		public PersonUser CheckedBy
		{
			get
			{
				return _checkedBy;
			}
			set
			{
				SetPropertyField(ref _checkedBy, value, "CheckedBy");
				// Mirrors the user's Hashcode in the same way as PackedBy; null clears
				// CheckedByHashcode.
				CheckedByHashcode = ((value != null) ? value.Hashcode : null);
			}
		}

		[StorableProperty]
		public string OrderConfirmationHashcode
		{
			get
			{
				return _orderConfirmationHashcode;
			}
			set
			{
				SetPropertyField(ref _orderConfirmationHashcode, value, "OrderConfirmationHashcode");
			}
		}

		/// <summary>
		/// Follows the document pattern: OrderConfirmationHashcode is set from a non-empty Hashcode
		/// and is null otherwise.
		/// </summary>
		public Document OrderConfirmation
		{
			get
			{
				return _orderConfirmation;
			}
			set
			{
				SetPropertyField(ref _orderConfirmation, value, "OrderConfirmation");
				if (_orderConfirmation != null && !string.IsNullOrEmpty(_orderConfirmation.Hashcode))
				{
					OrderConfirmationHashcode = _orderConfirmation.Hashcode;
				}
				else
				{
					OrderConfirmationHashcode = null;
				}
			}
		}

		[StorableProperty]
		public string ReceiptHashcode
		{
			get
			{
				return _receiptHashcode;
			}
			set
			{
				SetPropertyField(ref _receiptHashcode, value, "ReceiptHashcode");
			}
		}

		public Document ReceiptDocument
		{
			get
			{
				return _receipt;
			}
			set
			{
				SetPropertyField(ref _receipt, value, "ReceiptDocument");
				if (_receipt != null && !string.IsNullOrEmpty(_receipt.Hashcode))
				{
					ReceiptHashcode = _receipt.Hashcode;
				}
				else
				{
					ReceiptHashcode = null;
				}
			}
		}

		public Document RemovedReceipt
		{
			get
			{
				return _removedReceipt;
			}
			set
			{
				SetPropertyField(ref _removedReceipt, value, "RemovedReceipt");
			}
		}

		[StorableProperty]
		public string ReceiptNumber
		{
			get
			{
				return _receiptNumber;
			}
			set
			{
				SetPropertyField(ref _receiptNumber, value, "ReceiptNumber");
			}
		}

		[StorableProperty]
		public DateTime? ReceiptDate
		{
			get
			{
				return _receiptDate;
			}
			set
			{
				SetPropertyField(ref _receiptDate, value, "ReceiptDate");
			}
		}

		[StorableProperty]
		public int Revision
		{
			get
			{
				return _revision;
			}
			set
			{
				SetPropertyField(ref _revision, value, "Revision");
			}
		}

		[StorableProperty]
		public bool IsLastRevision
		{
			get
			{
				return _isLastRevision;
			}
			set
			{
				SetPropertyField(ref _isLastRevision, value, "IsLastRevision");
			}
		}

		[StorableProperty]
		public string RevisionBaseName
		{
			get
			{
				// A null or empty base name falls back to the current Identifier. Example: with no
				// base name and Identifier "A-7", this returns "A-7". Once a base name is set, it
				// wins.
				if (string.IsNullOrEmpty(_revisionBaseName))
				{
					return Identifier;
				}
				return _revisionBaseName;
			}
			set
			{
				SetPropertyField(ref _revisionBaseName, value, "RevisionBaseName");
			}
		}

		[StorableProperty]
		public string BelvidorPartnerRevisionBaseName
		{
			get
			{
				return _belvidorPartnerRevisionBaseName;
			}
			set
			{
				SetPropertyField(ref _belvidorPartnerRevisionBaseName, value, "BelvidorPartnerRevisionBaseName");
			}
		}

		/// <summary>
		/// A plain auto-property: it is not stored and does not go through SetPropertyField, so it
		/// raises no change through that path.
		/// </summary>
		public string BelvidorPartnerRevisionBaseNameOverwritten { get; set; }

		[StorableProperty]
		public string BelvidorPartnerClientHashcode
		{
			get
			{
				return _belvidorPartnerClientHashcode;
			}
			set
			{
				SetPropertyField(ref _belvidorPartnerClientHashcode, value, "BelvidorPartnerClientHashcode");
			}
		}

		[StorableProperty]
		public bool ServiceHasWarrantyPositions
		{
			get
			{
				// For a service process with at least one position, the flag is worked out again
				// on each read. It is true when any position has an article marked IsWarranty. The
				// result is written straight to the field, bypassing SetPropertyField, and the
				// value passed to the setter is then overwritten. For other process types, or when
				// there are no positions, the stored value is returned unchanged.
				if (ProcessType == ProcessType.ServiceProcess && Positions != null && Positions.Count > 0)
				{
					_serviceHasWarrantyPositions = Positions.Any((Position p) => p.Articles != null && p.Articles.Any((PositionArticle pa) => pa.IsWarranty));
				}
				return _serviceHasWarrantyPositions;
			}
			set
			{
				SetPropertyField(ref _serviceHasWarrantyPositions, value, "ServiceHasWarrantyPositions");
			}
		}

		[StorableProperty]
		public string CostCenterHashcode
		{
			get
			{
				return _costCenterHashcode;
			}
			set
			{
				SetPropertyField(ref _costCenterHashcode, value, "CostCenterHashcode");
			}
		}

		/// <summary>
		/// Stored both as an object and through CostCenterHashcode. A null cost center, or one with
		/// an empty Hashcode, clears the hashcode.
		/// </summary>
		[StorableProperty]
		public CostCenter CostCenter
		{
			get
			{
				return _costCenter;
			}
			set
			{
				SetPropertyField(ref _costCenter, value, "CostCenter");
				if (_costCenter != null && !string.IsNullOrEmpty(_costCenter.Hashcode))
				{
					CostCenterHashcode = _costCenter.Hashcode;
				}
				else
				{
					CostCenterHashcode = null;
				}
			}
		}

		[StorableProperty]
		public string CounterCostCenterHashcode
		{
			get
			{
				return _counterCostCenterHashcode;
			}
			set
			{
				SetPropertyField(ref _counterCostCenterHashcode, value, "CounterCostCenterHashcode");
			}
		}

		/// <summary>
		/// Uses the same mirroring as CostCenter, with CounterCostCenterHashcode as the target.
		/// </summary>
		[StorableProperty]
		public CostCenter CounterCostCenter
		{
			get
			{
				return _counterCostCenter;
			}
			set
			{
				SetPropertyField(ref _counterCostCenter, value, "CounterCostCenter");
				if (_counterCostCenter != null && !string.IsNullOrEmpty(_counterCostCenter.Hashcode))
				{
					CounterCostCenterHashcode = _counterCostCenter.Hashcode;
				}
				else
				{
					CounterCostCenterHashcode = null;
				}
			}
		}

		[StorableProperty]
		public DateTime? Date
		{
			get
			{
				return _date;
			}
			set
			{
				SetPropertyField(ref _date, value, "Date");
			}
		}

		/// <summary>
		/// Drops the time of day so that sorting groups processes by calendar day. A Date of 14:30
		/// on some day gives midnight of that day. A missing Date stays null.
		/// </summary>
		public DateTime? DateSort
		{
			get
			{
				if (!Date.HasValue)
				{
					return Date;
				}
				return Date.Value.Date;
			}
		}

		[StorableProperty]
		public DateTime? DeliveryDate
		{
			get
			{
				return _deliveryDate;
			}
			set
			{
				SetPropertyField(ref _deliveryDate, value, "DeliveryDate");
			}
		}

		[StorableProperty]
		public DateTime? PickupDate
		{
			get
			{
				return _pickupDate;
			}
			set
			{
				SetPropertyField(ref _pickupDate, value, "PickupDate");
			}
		}

		[StorableProperty]
		public bool DeliveryDateConfirmed
		{
			get
			{
				return _deliveryDateConfirmed;
			}
			set
			{
				SetPropertyField(ref _deliveryDateConfirmed, value, "DeliveryDateConfirmed");
			}
		}

		[StorableProperty]
		public bool DeliveryRelease
		{
			get
			{
				return _deliveryRelease;
			}
			set
			{
				SetPropertyField(ref _deliveryRelease, value, "DeliveryRelease");
			}
		}

		[StorableProperty]
		public DateTime? ExpectedInvoiceDate
		{
			get
			{
				return _expectedInvoiceDate;
			}
			set
			{
				SetPropertyField(ref _expectedInvoiceDate, value, "ExpectedInvoiceDate");
			}
		}

		[StorableProperty]
		public bool ExcludeFromBalanceCalculation
		{
			get
			{
				return _excludeFromBalanceCalculation;
			}
			set
			{
				SetPropertyField(ref _excludeFromBalanceCalculation, value, "ExcludeFromBalanceCalculation");
			}
		}

		[StorableProperty]
		public bool ValidationStatusPrecalculated
		{
			get
			{
				return _validationStatusPrecalculated;
			}
			set
			{
				SetPropertyField(ref _validationStatusPrecalculated, value, "ValidationStatusPrecalculated");
			}
		}

		[StorableProperty]
		public DateTime ValidationStatusPrecalculationDate
		{
			get
			{
				return _validationStatusPrecalculationDate;
			}
			set
			{
				SetPropertyField(ref _validationStatusPrecalculationDate, value, "ValidationStatusPrecalculationDate");
			}
		}

		/// <summary>
		/// ColumnOverrideName stores the value under the given column name instead of one derived
		/// by default.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "PriceGroup")]
		public PriceGroup PriceGroup
		{
			get
			{
				return _priceGroup;
			}
			set
			{
				SetPropertyField(ref _priceGroup, value, "PriceGroup");
			}
		}

		[StorableProperty]
		public bool IsGrossPrice
		{
			get
			{
				return _isGrossPrice;
			}
			set
			{
				SetPropertyField(ref _isGrossPrice, value, "IsGrossPrice");
			}
		}

		[StorableProperty(ColumnOverrideName = "Currency")]
		public Currency Currency
		{
			get
			{
				return _currency;
			}
			set
			{
				SetPropertyField(ref _currency, value, "Currency");
			}
		}

		/// <summary>
		/// Returns null when no currency is set; CurrencySymbol below works the same way.
		/// </summary>
		public string CurrencyShort => Currency?.IsoCode;

		public string CurrencySymbol => Currency?.Symbol;

		[StorableProperty]
		public decimal CurrencyExchangeFactor
		{
			get
			{
				return _currencyExchangeFactor;
			}
			set
			{
				SetPropertyField(ref _currencyExchangeFactor, value, "CurrencyExchangeFactor");
			}
		}

		[StorableProperty(ColumnOverrideName = "ProcessStatus")]
		public ProcessStatus ProcessStatus
		{
			get
			{
				return _processStatus;
			}
			set
			{
				SetPropertyField(ref _processStatus, value, "ProcessStatus");
			}
		}

		[StorableProperty(ColumnOverrideName = "DispositionStatusHashcode")]
		public StatusColor DispositionStatus
		{
			get
			{
				return _dispositionStatus;
			}
			set
			{
				// Checked before the field is written, so _dispositionStatus still holds the old
				// value here. The notification fires only on a change from Green to Red. Setting
				// Red again, or moving from any other colour to Red, sends nothing.
				if (_dispositionStatus == StatusColor.Green && value == StatusColor.Red)
				{
					try
					{
						ProcessController.SendDispositionErrorNotification(this);
					}
					catch (Exception ex)
					{
						ex.Log();
					}
				}
				SetPropertyField(ref _dispositionStatus, value, "DispositionStatus");
			}
		}

		[StorableProperty]
		public DateTime? DispositionStatusPrecalculationDate
		{
			get
			{
				return _dispositionStatusPrecalculationDate;
			}
			set
			{
				SetPropertyField(ref _dispositionStatusPrecalculationDate, value, "DispositionStatusPrecalculationDate");
			}
		}

		[StorableProperty(ColumnOverrideName = "ReservationStatusHashcode")]
		public StatusColor ReservationStatus
		{
			get
			{
				return _reservationStatus;
			}
			set
			{
				SetPropertyField(ref _reservationStatus, value, "ReservationStatus");
			}
		}

		[StorableProperty]
		public string Comment
		{
			get
			{
				return _comment;
			}
			set
			{
				SetPropertyField(ref _comment, value, "Comment");
			}
		}

		[StorableProperty]
		public string Comment2
		{
			get
			{
				return _comment2;
			}
			set
			{
				SetPropertyField(ref _comment2, value, "Comment2");
			}
		}

		[StorableProperty]
		public string Comment3
		{
			get
			{
				return _comment3;
			}
			set
			{
				SetPropertyField(ref _comment3, value, "Comment3");
			}
		}

		[StorableProperty]
		public string ReceiptDeliveryNoteNumber
		{
			get
			{
				return _receiptDeliveryNoteNumber;
			}
			set
			{
				SetPropertyField(ref _receiptDeliveryNoteNumber, value, "ReceiptDeliveryNoteNumber");
			}
		}

		[StorableProperty]
		public string ReceiptComment
		{
			get
			{
				return _receiptComment;
			}
			set
			{
				SetPropertyField(ref _receiptComment, value, "ReceiptComment");
			}
		}

		[StorableProperty]
		public string PreTextText
		{
			get
			{
				return _preTextText;
			}
			set
			{
				// When a PreText block exists, its Text is updated together with the stored string
				// so both show the same content. With no block, only the string is stored.
				if (_preText != null)
				{
					_preText.Text = value;
				}
				SetPropertyField(ref _preTextText, value, "PreTextText");
			}
		}

		[StorableProperty]
		public string PreTextDocument
		{
			get
			{
				return _preTextDocument;
			}
			set
			{
				// Pushes the value into the block's TextFormatted, which keeps the plain-text and
				// formatted forms separate.
				if (_preText != null)
				{
					_preText.TextFormatted = value;
				}
				SetPropertyField(ref _preTextDocument, value, "PreTextDocument");
			}
		}

		[StorableProperty]
		public string PostTextText
		{
			get
			{
				return _postTextText;
			}
			set
			{
				// Does the same for the post-text block as PreTextText does for the pre-text
				// block.
				if (_postText != null)
				{
					_postText.Text = value;
				}
				SetPropertyField(ref _postTextText, value, "PostTextText");
			}
		}

		[StorableProperty]
		public string PostTextDocument
		{
			get
			{
				return _postTextDocument;
			}
			set
			{
				if (_postText != null)
				{
					_postText.TextFormatted = value;
				}
				SetPropertyField(ref _postTextDocument, value, "PostTextDocument");
			}
		}

		/// <summary>
		/// Assigns the field directly, without SetPropertyField. A non-null block gets a Hashcode
		/// made from this process's Hashcode plus "PreText". That key is fixed at assignment time,
		/// so a later change to the process Hashcode does not reach the block.
		/// </summary>
		public TextBlock PreText
		{
			get
			{
				return _preText;
			}
			set
			{
				_preText = value;
				if (_preText != null)
				{
					_preText.Hashcode = Hashcode + "PreText";
				}
			}
		}

		public TextBlock PostText
		{
			get
			{
				return _postText;
			}
			set
			{
				// The block's key is built as the process Hashcode plus "PostText", so the two
				// text blocks of one process never share a key.
				_postText = value;
				if (_postText != null)
				{
					_postText.Hashcode = Hashcode + "PostText";
				}
			}
		}

		[StorableProperty(ColumnOverrideName = "ProductionTypeHashcode")]
		public string EventProductionTypeHashcode
		{
			get
			{
				return _eventProductionTypeHashcode;
			}
			set
			{
				SetPropertyField(ref _eventProductionTypeHashcode, value, "EventProductionTypeHashcode");
			}
		}

		/// <summary>
		/// The storage attribute names the same column, ProductionTypeHashcode, as
		/// EventProductionTypeHashcode. Any non-null type's Hashcode is copied even when empty;
		/// only a null type clears the string.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "ProductionTypeHashcode")]
		public ProductionType EventProductionType
		{
			get
			{
				return _eventProductionType;
			}
			set
			{
				SetPropertyField(ref _eventProductionType, value, "EventProductionType");
				if (_eventProductionType != null)
				{
					EventProductionTypeHashcode = _eventProductionType.Hashcode;
				}
				else
				{
					EventProductionTypeHashcode = null;
				}
			}
		}

		[StorableProperty(ColumnOverrideName = "ProductionTypePrecalculated")]
		public string EventProductionTypePrecalculated
		{
			get
			{
				// Never returns null. A set production type wins and its ToString() is used;
				// failing that, the stored text is used; otherwise an empty string is returned.
				string text = string.Empty;
				if (EventProductionType != null)
				{
					text = EventProductionType.ToString();
				}
				else if (!string.IsNullOrEmpty(_eventProductionTypePrecalculated))
				{
					text = _eventProductionTypePrecalculated;
				}
				return text;
			}
			set
			{
				SetPropertyField(ref _eventProductionTypePrecalculated, value, "EventProductionTypePrecalculated");
			}
		}

		[StorableProperty]
		public string EventName
		{
			get
			{
				return _eventName;
			}
			set
			{
				SetPropertyField(ref _eventName, value, "EventName");
			}
		}

		[StorableProperty]
		public string EventName2
		{
			get
			{
				return _eventName2;
			}
			set
			{
				SetPropertyField(ref _eventName2, value, "EventName2");
			}
		}

		[StorableProperty]
		public string EventStreet
		{
			get
			{
				return _eventStreet;
			}
			set
			{
				SetPropertyField(ref _eventStreet, value, "EventStreet");
			}
		}

		[StorableProperty]
		public string EventZipcode
		{
			get
			{
				return _eventZipcode;
			}
			set
			{
				SetPropertyField(ref _eventZipcode, value, "EventZipcode");
			}
		}

		[StorableProperty]
		public string EventCity
		{
			get
			{
				return _eventCity;
			}
			set
			{
				SetPropertyField(ref _eventCity, value, "EventCity");
			}
		}

		[StorableProperty(ColumnOverrideName = "EventCountry")]
		public Country EventCountry
		{
			get
			{
				return _eventCountry;
			}
			set
			{
				SetPropertyField(ref _eventCountry, value, "EventCountry");
			}
		}

		[StorableProperty]
		public string EventAddressAddition
		{
			get
			{
				return _eventAddressAddition;
			}
			set
			{
				SetPropertyField(ref _eventAddressAddition, value, "EventAddressAddition");
			}
		}

		[StorableProperty]
		public string EventAddressAddition2
		{
			get
			{
				return _eventAddressAddition2;
			}
			set
			{
				SetPropertyField(ref _eventAddressAddition2, value, "EventAddressAddition2");
			}
		}

		[StorableProperty]
		public string EventAddressAddition3
		{
			get
			{
				return _eventAddressAddition3;
			}
			set
			{
				SetPropertyField(ref _eventAddressAddition3, value, "EventAddressAddition3");
			}
		}

		[StorableProperty]
		public string EventDetails
		{
			get
			{
				return _eventDetails;
			}
			set
			{
				SetPropertyField(ref _eventDetails, value, "EventDetails");
			}
		}

		[StorableProperty]
		public string EventDetails2
		{
			get
			{
				return _eventDetails2;
			}
			set
			{
				SetPropertyField(ref _eventDetails2, value, "EventDetails2");
			}
		}

		[StorableProperty]
		public string EventDetails3
		{
			get
			{
				return _eventDetails3;
			}
			set
			{
				SetPropertyField(ref _eventDetails3, value, "EventDetails3");
			}
		}

		[StorableProperty]
		public string EventDetails4
		{
			get
			{
				return _eventDetails4;
			}
			set
			{
				SetPropertyField(ref _eventDetails4, value, "EventDetails4");
			}
		}

		[StorableProperty]
		public byte[] FormattedText
		{
			get
			{
				return _formattedText;
			}
			set
			{
				SetPropertyField(ref _formattedText, value, "FormattedText");
			}
		}

		[StorableProperty]
		public DateTime? FirstWorkingDay
		{
			get
			{
				// When there are working days, the earliest Date among them replaces the stored
				// value. Example: days dated the 3rd, 1st and 2nd give the 1st. The stored field
				// is used only when WorkingDays is null or empty.
				DateTime? fistWorkingDay = _fistWorkingDay;
				if (WorkingDays != null && WorkingDays.Count > 0)
				{
					fistWorkingDay = WorkingDays.OrderBy((WorkingDay w) => w.Date).ToList().First().Date;
				}
				return fistWorkingDay;
			}
			set
			{
				SetPropertyField(ref _fistWorkingDay, value, "FirstWorkingDay");
			}
		}

		[StorableProperty]
		public DateTime? LastWorkingDay
		{
			get
			{
				DateTime? lastWorkingDay = _lastWorkingDay;
				if (WorkingDays != null && WorkingDays.Count > 0)
				{
					// Sorts by EndDate, not Date, in descending order, so the result is the latest
					// end among all working days. It may therefore fall after the latest start
					// date.
					lastWorkingDay = WorkingDays.OrderByDescending((WorkingDay w) => w.EndDate).ToList().First().EndDate;
				}
				return lastWorkingDay;
			}
			set
			{
				SetPropertyField(ref _lastWorkingDay, value, "LastWorkingDay");
			}
		}

		[StorableProperty]
		public string WorkingDaysPrecalculated
		{
			get
			{
				string text = string.Empty;
				// With working days present, the text is always built live by
				// WorkingDay.GetWorkingDaysTimeSpanString over the full list. The stored text is a
				// fallback only when the list is null or empty, and an empty string is returned
				// when that is empty too.
				if (WorkingDays != null && WorkingDays.Count > 0)
				{
					text = WorkingDay.GetWorkingDaysTimeSpanString(WorkingDays, false);
				}
				else if (!string.IsNullOrEmpty(_workingDaysPrecalculated))
				{
					text = _workingDaysPrecalculated;
				}
				return text;
			}
			set
			{
				SetPropertyField(ref _workingDaysPrecalculated, value, "WorkingDaysPrecalculated");
			}
		}

		[StorableProperty]
		public string PaidWorkingDaysPrecalculated
		{
			get
			{
				string text = string.Empty;
				if (WorkingDays != null && WorkingDays.Count > 0)
				{
					// Only days of type Charged are passed to the helper. If working days exist
					// but none are charged, the helper gets an empty list and the stored value is
					// not consulted.
					text = WorkingDay.GetWorkingDaysTimeSpanString(WorkingDays.Where((WorkingDay wd) => wd.WorkingDayType == WorkingDayType.Charged).ToList(), false);
				}
				else if (!string.IsNullOrEmpty(_paidWorkingDaysPrecalculated))
				{
					text = _paidWorkingDaysPrecalculated;
				}
				return text;
			}
			set
			{
				SetPropertyField(ref _paidWorkingDaysPrecalculated, value, "PaidWorkingDaysPrecalculated");
			}
		}
	}
}
