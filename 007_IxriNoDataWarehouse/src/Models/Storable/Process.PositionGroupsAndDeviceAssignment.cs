/*
 * Adds read-only views, status flags and due dates to Process, for display and export. Every
 * position list is rebuilt from Positions on each read and sorted its own way: room and non-room
 * article positions, and crew, transport, schematic-image and service article entries. The room
 * and non-room price totals are recalculated from those lists when positions are available;
 * otherwise they return stored backing fields. Each total has a string column that is filled only
 * for users with the price-reading right. Device-assignment flags turn the rental, crew and
 * transport statuses into booleans, and the invoice members work out due dates from the payment
 * terms.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Process : StorableBase, IProcessTemplateList
    {
        public List<Position> SerialAddendum
        {
            get
            {
                // When the UseSerialAddendum setting is off, the filter rejects every position and
                // the list is empty. When it is on, a position is kept only if its
                // SerialsPrecalculated text is strictly longer than SerialAddendumMaxLength. With
                // a maximum of 40, a 41-character serial text is included and a 40-character one
                // is not.
                return Positions.Where(p => DataCollection.CurrentInstance.IxriNoSettings.UseSerialAddendum && p.SerialsPrecalculated.Length > DataCollection.CurrentInstance.IxriNoSettings.SerialAddendumMaxLength).ToList();
            }
        }

        public List<Position> RoomPositions
        {
            get
            {
                // Takes article positions flagged IsRoom and sorts them by FirstWorkingDay, then
                // by Name to break ties. A new list is built on every read, so callers get a
                // snapshot and can change it without touching Positions.
                var roomPositions = new List<Position>();
                foreach (var position in Positions.Where(p => p.PositionType.In(PositionType.Article) && p.IsRoom))
                {
                    roomPositions.Add(position);
                }
                roomPositions = roomPositions.OrderBy(p => p.FirstWorkingDay).ThenBy(p => p.Name).ToList();
                return roomPositions;
            }
        }

        public List<Position> NotRoomPositions
        {
            get
            {
                // The mirror of RoomPositions: article positions with IsRoom false, in the same
                // FirstWorkingDay-then-Name order. Together the two lists cover every article
                // position exactly once.
                var notRoomPositions = new List<Position>();
                foreach (var position in Positions.Where(p => p.PositionType.In(PositionType.Article) && !p.IsRoom))
                {
                    notRoomPositions.Add(position);
                }
                notRoomPositions = notRoomPositions.OrderBy(p => p.FirstWorkingDay).ThenBy(p => p.Name).ToList();
                return notRoomPositions;
            }
        }

        [StorableProperty]
        public decimal RoomPositionsNetPrecalculated
        {
            get
            {
                // The total is recalculated from RoomPositions when positions are marked loaded or
                // at least one room position exists. Otherwise the getter returns the stored
                // backing field, which only the setter fills. If positions are loaded but none are
                // rooms, the result comes from CalculateSubtotalDiscounted over an empty list, not
                // from the stored value. ProcessDiscount is applied in both the room and non-room
                // totals.
                if (RoomPositions != null)
                {
                    if (PositionsLoaded || RoomPositions.Count > 0)
                    {
                        return CalculateSubtotalDiscounted(RoomPositions, ProcessDiscount);
                    }
                }
                return this._roomPositionsNetPrecalculated;
            }
            set { this.SetPropertyField<decimal>(ref _roomPositionsNetPrecalculated, value, "RoomPositionsNetPrecalculated"); }
        }
        public string RoomPositionsNetPrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                // Returns an empty string unless the current user's combined rights allow
                // READ_PRICES on PROCESS, so a column never shows a price to users who may not see
                // one. "N2" formats with two decimals and group separators in the current culture.
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = RoomPositionsNetPrecalculated.ToString("N2");
                }
                return result ;
            }
        }

        [StorableProperty]
        public decimal NotRoomPositionsNetPrecalculated
        {
            get
            {
                // Follows the same rule as RoomPositionsNetPrecalculated, applied to the non-room
                // list: recalculate when positions are loaded or present, otherwise fall back to
                // the stored field.
                if (NotRoomPositions != null)
                {
                    if (PositionsLoaded || NotRoomPositions.Count > 0)
                    {
                        return CalculateSubtotalDiscounted(NotRoomPositions, ProcessDiscount);
                    }
                }
                return this._notRoomPositionsNetPrecalculated;
            }
            set { this.SetPropertyField<decimal>(ref _notRoomPositionsNetPrecalculated, value, "NotRoomPositionsNetPrecalculated"); }
        }
        public string NotRoomPositionsNetPrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                // Applies the same READ_PRICES check as the other price columns; without the right
                // the cell is empty rather than zero.
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = NotRoomPositionsNetPrecalculated.ToString("N2");
                }
                return result ;
            }
        }

        [StorableProperty]
        public decimal RoomPositionsTaxValuePrecalculated
        {
            get
            {
                // Tax for room positions comes from CalculateTaxValue with the process discount.
                // It uses the same loaded-or-present test, so the net and tax values switch
                // between calculated and stored together.
                if (RoomPositions != null)
                {
                    if (PositionsLoaded || RoomPositions.Count > 0)
                    {
                        return CalculateTaxValue(RoomPositions, ProcessDiscount);
                    }
                }
                return this._roomPositionsTaxValuePrecalculated;
            }
            set { this.SetPropertyField<decimal>(ref _roomPositionsTaxValuePrecalculated, value, "RoomPositionsTaxValuePrecalculated"); }
        }
        public string RoomPositionsTaxValuePrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                // Gated by READ_PRICES like every price column in this file.
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = RoomPositionsTaxValuePrecalculated.ToString("N2");
                }
                return result ;
            }
        }

        [StorableProperty]
        public decimal NotRoomPositionsTaxValuePrecalculated
        {
            get
            {
                // Calculated non-room tax when positions are loaded or present; otherwise the
                // stored field value.
                if (NotRoomPositions != null)
                {
                    if (PositionsLoaded || NotRoomPositions.Count > 0)
                    {
                        return CalculateTaxValue(NotRoomPositions, ProcessDiscount);
                    }
                }
                return this._notRoomPositionsTaxValuePrecalculated;
            }
            set { this.SetPropertyField<decimal>(ref _notRoomPositionsTaxValuePrecalculated, value, "NotRoomPositionsTaxValuePrecalculated"); }
        }
        public string NotRoomPositionsTaxValuePrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                // Gated by READ_PRICES like every price column in this file.
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = NotRoomPositionsTaxValuePrecalculated.ToString("N2");
                }
                return result ;
            }
        }

        [StorableProperty]
        public decimal RoomPositionsTotalPrecalculated
        {
            get
            {
                // The room total comes from CalculateTotalValue with the process discount. When
                // positions are neither loaded nor present, the stored field is returned.
                if (RoomPositions != null)
                {
                    if (PositionsLoaded || RoomPositions.Count > 0)
                    {
                        return CalculateTotalValue(RoomPositions, ProcessDiscount);
                    }
                }
                return this._roomPositionsTotalPrecalculated;
            }
            set { this.SetPropertyField<decimal>(ref _roomPositionsTotalPrecalculated, value, "RoomPositionsTotalPrecalculated"); }
        }
        public string RoomPositionsTotalPrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                // Gated by READ_PRICES like every price column in this file.
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = RoomPositionsTotalPrecalculated.ToString("N2");
                }
                return result ;
            }
        }

        [StorableProperty]
        public decimal NotRoomPositionsTotalPrecalculated
        {
            get
            {
                // Calculated non-room total when positions are loaded or present; otherwise the
                // stored field value.
                if (NotRoomPositions != null)
                {
                    if (PositionsLoaded || NotRoomPositions.Count > 0)
                    {
                        return CalculateTotalValue(NotRoomPositions, ProcessDiscount);
                    }
                }
                return this._notRoomPositionsTotalPrecalculated;
            }
            set { this.SetPropertyField<decimal>(ref _notRoomPositionsTotalPrecalculated, value, "NotRoomPositionsTotalPrecalculated"); }
        }
        public string NotRoomPositionsTotalPrecalculatedColumn
        {
            get
            {
                string result = string.Empty;
                // Gated by READ_PRICES like every price column in this file.
                if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    result = NotRoomPositionsTotalPrecalculated.ToString("N2");
                }
                return result ;
            }
        }
        public string RoomNamesColumn
        {
            get
            {
                // Joins room names with ", " in the RoomPositions sort order, so two rooms give
                // "A, B". The result is empty when there are no room positions or positions are
                // not available.
                string rooms = string.Empty;
                if (RoomPositions != null)
                {
                    if (PositionsLoaded || RoomPositions.Count > 0)
                    {
                        rooms = string.Join(", ", RoomPositions.Select(p => p.Name));
                    }
                }
                return rooms;
            }
        }
        public List<ArticlePosition> CrewPositions
        {
            get
            {
                // Yields one entry per crew article, not per position, so a position holding two
                // crew articles contributes two entries. Each entry keeps the article, its
                // position-article link and the owning position.
                List<ArticlePosition> crew = new List<ArticlePosition>();
                // The pre-filter and the inner check below both use null-safe access on Summary.
                foreach (var position in Positions.Where(p => p.PositionType.In(PositionType.Article) && p.Articles != null && p.Articles.Count(a => a.Article?.Summary?.ArticleType == ArticleType.Crew) > 0))
                {
                    foreach (var positionArticle in position.Articles)
                    {
                        if (positionArticle.Article?.Summary?.ArticleType == ArticleType.Crew)
                        {
                            crew.Add(new ArticlePosition() { Article = positionArticle.Article, PositionArticle = positionArticle, Position = position });
                        }
                    }
                }
                // Sorts by the person's LastnameFirstname. Entries without an article or person
                // sort on an empty string, which places them before every named entry.
                crew = crew.OrderBy(a => a.Article != null && a.Article.Person != null ? a.Article.Person.LastnameFirstname : string.Empty).ToList();
                return crew;
            }
        }

        public List<ArticlePosition> TransportPositions
        {
            get
            {
                // Built the same way as CrewPositions, but keeps articles whose summary type is
                // Transport: one entry per matching article, with the position-article link kept.
                List<ArticlePosition> transport = new List<ArticlePosition>();
                foreach (var position in Positions.Where(p => p.PositionType.In(PositionType.Article) && p.Articles != null && p.Articles.Count(a => a.Article?.Summary?.ArticleType == ArticleType.Transport) > 0))
                {
                    foreach (var positionArticle in position.Articles)

                    {
                        if (positionArticle.Article?.Summary?.ArticleType == ArticleType.Transport)
                        {
                            transport.Add(new ArticlePosition() { Article = positionArticle.Article, PositionArticle = positionArticle, Position = position });
                        }
                    }
                }
                // Sorts by transport name. Entries without a transport record sort first, on an
                // empty string.
                transport = transport.OrderBy(a => a.Article != null && a.Article.Transport != null ? a.Article.Transport.Name : string.Empty).ToList();
                return transport;
            }
        }

        public List<ArticlePosition> SchematicImagePositions
        {
            get
            {
                // Collects every article of an article position that has a schematic image, in any
                // number per position. These entries set only Article and Position;
                // PositionArticle stays unset.
                List<ArticlePosition> image = new List<ArticlePosition>();
                foreach (var position in Positions.Where(p => p.PositionType == PositionType.Article && p.Articles != null))
                {
                    foreach (var positionArticle in position.Articles)
                    {
                        if (positionArticle.Article?.SchematicImage != null)
                        {
                            image.Add(new ArticlePosition() { Article = positionArticle.Article, Position = position });
                        }
                    }
                }
                // Sorts by the article's NameAndNumber, with an empty string when there is no
                // article.
                image = image.OrderBy(a => a.Article != null ? a.Article.NameAndNumber : string.Empty).ToList();
                return image;
            }
        }
        public List<ArticlePosition> ServicePositions
        {
            get
            {
                // Takes all articles of service positions without checking article type. Entries
                // whose Article is null are kept too.
                List<ArticlePosition> service = new List<ArticlePosition>();
                foreach (var position in Positions.Where(p => p.PositionType.In(PositionType.Service) && p.Articles != null))
                {
                    foreach (var positionArticle in position.Articles)
                    {
                        service.Add(new ArticlePosition() { Article = positionArticle.Article, PositionArticle = positionArticle, Position = position });
                    }
                }
                // A null article or summary sorts as an empty string, so such entries come first.
                service = service.OrderBy(a => a.Article != null && a.Article.Summary != null ? a.Article.Summary.Name : string.Empty).ToList();
                return service;
            }
        }

        public bool RentalDeviceAssignmentIsZero
        {
            get
            {
                // Device-assignment flags apply only to Offer, Confirmation, Inquiry and Order
                // processes. ProcessVariation.Offer and the like refer to the type's static
                // values, even though a property shares the type's name. For any other variation,
                // or a null status, every flag in this group is false, so callers cannot treat
                // "not Zero" as meaning assigned.
                if (ProcessVariation != null)
                {
                    if (ProcessVariation == ProcessVariation.Offer
                    || ProcessVariation == ProcessVariation.Confirmation
                    || ProcessVariation == ProcessVariation.Inquiry
                    || ProcessVariation == ProcessVariation.Order)
                    {
                        if(RentalArticlesDeviceAssignmentStatus != null)
                        {
                            return RentalArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Zero;
                        }
                    }
                }
                return false;
            }
        }
        public bool RentalDeviceAssignmentIsPartial
        {
            get
            {
                // Same variation and null gate as RentalDeviceAssignmentIsZero; true only when the
                // rental status is Partial.
                if (ProcessVariation != null)
                {
                    if (ProcessVariation == ProcessVariation.Offer
                    || ProcessVariation == ProcessVariation.Confirmation
                    || ProcessVariation == ProcessVariation.Inquiry
                    || ProcessVariation == ProcessVariation.Order)
                    {
                        if (RentalArticlesDeviceAssignmentStatus != null)
                        {
                            return RentalArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Partial;
                        }
                    }
                }
                return false;
            }
        }
        public bool RentalDeviceAssignmentIsFull
        {
            get
            {
                // Same variation and null gate; true only when the rental status is Full. At most
                // one of the three rental flags can be true at a time.
                if (ProcessVariation != null)
                {
                    if (ProcessVariation == ProcessVariation.Offer
                    || ProcessVariation == ProcessVariation.Confirmation
                    || ProcessVariation == ProcessVariation.Inquiry
                    || ProcessVariation == ProcessVariation.Order)
                    {
                        if (RentalArticlesDeviceAssignmentStatus != null)
                        {
                            return RentalArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Full;
                        }
                    }
                }
                return false;
            }
        }

        public bool CrewDeviceAssignmentIsZero
        {
            get
            {
                // The crew flags follow the same rules as the rental ones, applied to
                // CrewArticlesDeviceAssignmentStatus.
                if (ProcessVariation != null)
                {
                    if (ProcessVariation == ProcessVariation.Offer
                    || ProcessVariation == ProcessVariation.Confirmation
                    || ProcessVariation == ProcessVariation.Inquiry
                    || ProcessVariation == ProcessVariation.Order)
                    {
                        if (CrewArticlesDeviceAssignmentStatus != null)
                        {
                            return CrewArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Zero;
                        }
                    }
                }
                return false;
            }
        }
        public bool CrewDeviceAssignmentIsPartial
        {
            get
            {
                // Same variation and null gate; true only for a Partial crew status.
                if (ProcessVariation != null)
                {
                    if (ProcessVariation == ProcessVariation.Offer
                    || ProcessVariation == ProcessVariation.Confirmation
                    || ProcessVariation == ProcessVariation.Inquiry
                    || ProcessVariation == ProcessVariation.Order)
                    {
                        if (CrewArticlesDeviceAssignmentStatus != null)
                        {
                            return CrewArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Partial;
                        }
                    }
                }
                return false;
            }
        }
        public bool CrewDeviceAssignmentIsFull
        {
            get
            {
                // Same variation and null gate; true only for a Full crew status.
                if (ProcessVariation != null)
                {
                    if (ProcessVariation == ProcessVariation.Offer
                    || ProcessVariation == ProcessVariation.Confirmation
                    || ProcessVariation == ProcessVariation.Inquiry
                    || ProcessVariation == ProcessVariation.Order)
                    {
                        if (CrewArticlesDeviceAssignmentStatus != null)
                        {
                            return CrewArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Full;
                        }
                    }
                }
                return false;
            }
        }

        public bool CrewDeviceAssignmentHasChanged
        {
            get
            {
                var result = false;
                // Returns false unless the CrewConfirmationStatusChanged setting is on. After
                // that, the same four process variations are required.
                if (DataCollection.CurrentInstance.IxriNoSettings.CrewConfirmationStatusChanged)
                {
                    if (ProcessVariation != null)
                    {
                        if (ProcessVariation == ProcessVariation.Offer
                        || ProcessVariation == ProcessVariation.Confirmation
                        || ProcessVariation == ProcessVariation.Inquiry
                        || ProcessVariation == ProcessVariation.Order)
                        {
                            // Searches this process's time requests in the index. The flag is set
                            // when any request was changed after this process's Changed stamp and
                            // has a crew confirmation of Confirmed or Declined. That request's
                            // booking confirmation must not yet be Confirmed, Declined or Revoked.
                            // Any stops at the first match.
                            if (DataCollection.CurrentInstance.TimeRequests.Index.GetIndexed<Process, Process>(tr => tr.Process, this).Any(t => t.Changed > Changed && t.CrewConfirmationStatus.In(BookingConfirmationStatus.Confirmed, BookingConfirmationStatus.Declined) && !t.BookingConfirmationStatus.In(BookingConfirmationStatus.Confirmed, BookingConfirmationStatus.Declined, BookingConfirmationStatus.Revoked)))
                            {
                                result = true;
                            }
                        }
                    }
                }
                return result;
            }
        }

        public bool TransportDeviceAssignmentIsZero
        {
            get
            {
                // The transport flags follow the same rules as the rental ones, applied to
                // TransportArticlesDeviceAssignmentStatus.
                if (ProcessVariation != null)
                {
                    if (ProcessVariation == ProcessVariation.Offer
                    || ProcessVariation == ProcessVariation.Confirmation
                    || ProcessVariation == ProcessVariation.Inquiry
                    || ProcessVariation == ProcessVariation.Order)
                    {
                        if (TransportArticlesDeviceAssignmentStatus != null)
                        {
                            return TransportArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Zero;
                        }
                    }
                }
                return false;
            }
        }

        public bool TransportDeviceAssignmentIsPartial
        {
            get
            {
                // Same variation and null gate; true only for a Partial transport status.
                if (ProcessVariation != null)
                {
                    if (ProcessVariation == ProcessVariation.Offer
                    || ProcessVariation == ProcessVariation.Confirmation
                    || ProcessVariation == ProcessVariation.Inquiry
                    || ProcessVariation == ProcessVariation.Order)
                    {
                        if (TransportArticlesDeviceAssignmentStatus != null)
                        {
                            return TransportArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Partial;
                        }
                    }
                }
                return false;
            }
        }
        public bool TransportDeviceAssignmentIsFull
        {
            get
            {
                // Same variation and null gate; true only for a Full transport status.
                if (ProcessVariation != null)
                {
                    if (ProcessVariation == ProcessVariation.Offer
                    || ProcessVariation == ProcessVariation.Confirmation
                    || ProcessVariation == ProcessVariation.Inquiry
                    || ProcessVariation == ProcessVariation.Order)
                    {
                        if (TransportArticlesDeviceAssignmentStatus != null)
                        {
                            return TransportArticlesDeviceAssignmentStatus == DeviceAssignmentStatus.Full;
                        }
                    }
                }
                return false;
            }
        }
        public string OfferReminderDateColumn
        {
            get
            {
                var result = string.Empty;
                // Uses the configured short date format. A process without a reminder date shows
                // an empty cell.
                if (OfferReminderDate.HasValue)
                {
                    result = OfferReminderDate.Value.ToString(Configuration.DateFormat.ShortDateFormat);
                }
                return result;
            }
        }

        public string OfferAvailabilityDateTimeColumn
        {
            get
            {
                var result = string.Empty;
                // Filled only when the variation's Value is "OFFER" and an availability date
                // exists; any other variation gets an empty string.
                if (this.ProcessVariation != null && this.ProcessVariation.Value == "OFFER")
                {
                    result = OfferAvailabilityDateTime.HasValue ? OfferAvailabilityDateTime.Value.ToString(Configuration.DateFormat.ShortDateFormat) : string.Empty;
                }
                return result;
            }
        }
        public DateTime? InvoiceDueDate
        {
            get
            {
                DateTime? dueDate = null;
                // With no payment there are no terms to add, so the due date stays null. This
                // check also means the static calculation is only reached with a non-null payment.
                if (this.Payment != null)
                {
                    dueDate = CalculateInvoiceDueDate(this.ProcessVariation, this.Date, this.ReceiptDate, this.InvoiceDueDateOverwritten, this.Payment, this.ValutaDate);
                }
                return dueDate;
            }
        }
        public DateTime? ExpectedInvoiceDueDate
        {
            get
            {
                var expectedDueDate = ExpectedInvoiceDate;
                // Requires both an expected invoice date and a payment. The valuta date, if set,
                // still takes over as the base date inside the calculation.
                if (expectedDueDate.HasValue && this.Payment != null)
                {
                    return CalculateExpectedInvoiceDueDate(this.ExpectedInvoiceDate, this.Payment, this.ValutaDate);
                }
                return null;
            }
        }
        public static DateTime? CalculateInvoiceDueDate(ProcessVariation processVariation, DateTime? date, DateTime? receiptDate, DateTime? invoiceDueDateOverwritten, Payment payment, DateTime? valutaDate)
        {
            DateTime? invoiceDueDate = null;
            // A manually overwritten due date wins outright, whatever the variation or payment.
            if (invoiceDueDateOverwritten != null)
            {
                invoiceDueDate = invoiceDueDateOverwritten;
            }
            else
            {
                if (date != null || valutaDate != null)
                {
                    // Outgoing invoices (Invoice, ReLi, CancelledInvoice) count from the valuta
                    // date when there is one and from the document date otherwise. An invoice
                    // dated day D with payment value 14 falls due on D+14, or on V+14 if it has a
                    // valuta date V.
                    if (processVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi, ProcessVariation.CancelledInvoice))
                    {
                        if (valutaDate == null)
                        {
                            // The payment value is read as a number of days.
                            invoiceDueDate = date.Value.AddDays(payment.Value);
                        }
                        else
                        {
                            invoiceDueDate = valutaDate.Value.AddDays(payment.Value);
                        }
                    }
                }
                // Incoming invoices count from the receipt date instead. Variations not named in
                // either branch get null. Payment must be non-null whenever one of these branches
                // runs.
                if (receiptDate != null && processVariation.In(ProcessVariation.IncomingInvoice, ProcessVariation.CancelledIncomingInvoice))
                {
                    invoiceDueDate = receiptDate.Value.AddDays(payment.Value);
                }
            }
            return invoiceDueDate;
        }

        public DateTime? CalculateExpectedInvoiceDueDate(DateTime? date, Payment payment, DateTime? valutaDate)
        {
            DateTime? invoiceDueDate = null;
            // Uses the same base rule as outgoing invoices, the valuta date first and the given
            // date otherwise, but does not look at the variation. A null payment or missing dates
            // give null.
            if (date != null || valutaDate != null)
            {
                if (payment != null)
                {
                    if (valutaDate == null)
                    {
                        invoiceDueDate = date.Value.AddDays(payment.Value);
                    }
                    else
                    {
                        invoiceDueDate = valutaDate.Value.AddDays(payment.Value);
                    }
                }
            }
            return invoiceDueDate;
        }

        public bool InvoiceIsDue
        {
            get
            {
                var isDue = false;
                if (InvoiceDueDate != null)
                {
                    // Today is taken at midnight and compared with the due date, so a due date
                    // without a time part counts as due on that day itself. No due date means not
                    // due.
                    if (DateTime.Now.Date >= InvoiceDueDate)
                    {
                        isDue = true;
                    }
                }
                return isDue;
            }
        }
        public string InvoiceDueDateColumn
        {
            get
            {
                string result = string.Empty;
                // Shown only for the five invoice-type variations. Other processes get an empty
                // cell even if an overwritten due date exists.
                if (InvoiceDueDate != null && ProcessVariation != null && ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi, ProcessVariation.IncomingInvoice, ProcessVariation.CancelledInvoice, ProcessVariation.CancelledIncomingInvoice))
                {
                    result = InvoiceDueDate.Value.ToString(Configuration.DateFormat.ShortDateFormat);
                }
                return result;
            }
        }

        public string InvoiceDueDateExportColumn
        {
            get
            {
                string result = InvoiceDueDateColumn;
                // For export, a non-empty date is prefixed with the "ExportDue" translation and a
                // space. An empty or whitespace column is passed on unchanged.
                if (!string.IsNullOrWhiteSpace(result))
                {
                    result = $"{DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ExportDue")} {result}";
                }
                return result;
            }
        }
    }
}
