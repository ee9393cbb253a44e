/*
 * Handles deletion and bulk saving of positions, builds their RTF export values, and computes
 * position prices. BulkSave and Delete both run the same relation helpers, which adjust the
 * article summary's booked or sold quantities and queue stored-procedure commands on the shared
 * client. GetProperty maps export keys to display strings. It first filters keys by position type,
 * then checks special keys, and finally falls back to a reflective property path. The static price
 * methods form a chain: exchange price, then day factor, then subtotal, then discounted subtotal,
 * then tax.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller.Export.RTF;
using System.IO;
using System.Drawing;
using System.Threading.Tasks;
using System.Text;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Diagnostics;
using DatabaseApi.Adapter;
using System.Data;
using System.Windows.Media;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Position : StorableBase, IStorable, IExportable, IOrderable, ISimpleHighlightable
    {
        #region Hilfsmethoden

        #region Article-PositionRelationHandling

        //Delete AnonymousSumArticle --> Side 2 Relations is Handled by Database Procedure
        private void DeletePositionArticleRelations()
        {
            // Only mass-managed article summaries are touched. The three blocks compare one
            // ProcessVariation value against different strings, so at most one of them applies per
            // call.
            try
            {
                //Wird ein Konfirmationsartikel gelöscht, so disponierte Artikel: Menge disponierte Mengen um Menge-disponierter Artikel ändern
                if (this.ArticleSummary != null && ArticleSummary.ManagementType == Enum.ArticleManagementType.MassArticle)
                {
                    // Confirmation: the previously reserved quantity is taken back out of
                    // BookedQuantity. The reservation is then reset to the charged amount,
                    // truncated to an int. Example: ReservedQuantity 5 and ChargedAmount 3.7 give
                    // BookedQuantity minus 5 and ReservedQuantity 3.
                    if (_process?.ProcessVariation != null && _process.ProcessVariation.Value == "CONFIRMATION")
                    {
                        this.ArticleSummary.BookedQuantity -= ReservedQuantity;
                        ReservedQuantity = (int)ChargedAmount;
                    }
                }

                //Wird ein Rechnung, so verkaufte Artikel: Menge verkaufter Mengen um Menge-verkaufter-Artikel ändern
                if (this.ArticleSummary != null && ArticleSummary.ManagementType == Enum.ArticleManagementType.MassArticle)
                {
                    // Invoices and proforma invoices reverse against SoldQuantity instead of
                    // BookedQuantity.
                    if (_process?.ProcessVariation != null)
                    {
                        if (_process.ProcessVariation.Value == "INVOICE" ||
                        _process.ProcessVariation.Value == "PROFORMAINVOICE")
                        {
                            this.ArticleSummary.SoldQuantity -= ReservedQuantity;
                            ReservedQuantity = (int)ChargedAmount;
                        }
                    }

                }

                //Wird ein Lieferschein, so disponierte Artikel: Menge disponierte Mengen um Menge-verkaufter-Artikel ändern
                if (this.ArticleSummary != null && ArticleSummary.ManagementType == Enum.ArticleManagementType.MassArticle)
                {
                    // Delivery note: the delivered quantity is returned to BookedQuantity and
                    // DeliveredQuantity is zeroed. A repeated call therefore adds nothing more.
                    if (_process?.ProcessVariation != null && _process.ProcessVariation.Value == "DELIVERYNOTE")
                    {
                        this.ArticleSummary.BookedQuantity += DeliveredQuantity;
                        ReservedQuantity = (int)ChargedAmount;
                        DeliveredQuantity = 0;
                    }
                }

            }
            catch (Exception ex)
            {
                // The error is logged with this position as context and rethrown, so Delete sees
                // the failure and BulkSave's outer handler logs it again.
                ex.Log(this);
                throw;
            }
        }

        //Delete Serial --> Side 2 Relations is Handled by Database Procedure
        private void DeletePositionSerialRelations()
        {
            try
            {
                // The method does nothing when no serials were removed since the last call.
                if (RemovedSerialHashcodes != null && RemovedSerialHashcodes.Count > 0)
                {
                    foreach (string serialHashcode in RemovedSerialHashcodes)
                    {
                        // Each removed serial gets its own queued command. The lambda captures
                        // that iteration's serialHashcode together with this position's hashcode.
                        _client.QueueDbStoredProcCommand("PUBLIC_POSITION_UPDATE_SERIAL_STATUS_HELPER_DELETED", command => {
                            command.Parameters.Add(_client.CreateParameter("@serialHashcode", serialHashcode));
                            command.Parameters.Add(_client.CreateParameter("@positionHashcode", Hashcode));
                            command.ExecuteNonQuery();
                        });

                        //Remove serial-statuses in DataCollection
                        DataCollection.CurrentInstance.SerialDeliveryStatusHelpers.Where(s => s.Serial != null && s.Serial.Hashcode == serialHashcode && s.Position != null && s.Position.Hashcode == this.Hashcode && s.Status.In(SerialDeliveryStatusHelper.ActionType.Offered, SerialDeliveryStatusHelper.ActionType.Reserved)).ToList().ForEach(s => DataCollection.CurrentInstance.SerialDeliveryStatusHelpers.Remove(s));
                    }

                    // The list is cleared right after queueing, so a later save or delete will not
                    // queue the same serials again.
                    RemovedSerialHashcodes.Clear();
                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        #endregion

        #endregion

        #region Storable-Methods

        //BulkSave Positions
        public static void BulkSave(Database client, IEnumerable<Position> positions)
        {
            // Exceptions here are logged with no position context and not rethrown, so callers of
            // BulkSave get no exception on failure.
            try
            {
                // Total net income is calculated over the whole set before any per-position
                // refresh or save.
                PositionController.CalculateTotalNetIncomeValue(positions);

                // Getter-backed properties are refreshed before the save tasks start, so the saved
                // values include them.
                foreach (var position in positions)
                {
                    position.RefreshPropertiesWithGetter();
                    TimeRequestsController.SendNotificationsForPosition(position);
                }

                //Save Files
                var bulkTask = new Task[4];

                // The four saves start together and are awaited only at the end. The in-memory
                // collection updates and relation handling below therefore overlap with them.
                // Account and account-tax entries are filtered for null, while Tax is passed
                // unfiltered.
                bulkTask[0] = DataCollection.CurrentInstance.GenericStorableController.SaveAsync(positions.ToList());
                bulkTask[1] = DataCollection.CurrentInstance.GenericStorableController.SaveAsync(positions.ToList().Select(p => p.Tax));
                bulkTask[2] = DataCollection.CurrentInstance.GenericStorableController.SaveAsync(positions.ToList().Select(p => p.Account).Where(a => a != null));
                bulkTask[3] = DataCollection.CurrentInstance.GenericStorableController.SaveAsync(positions.ToList().Select(p => p.Account?.Tax).Where(t => t != null));

                // Tax copies are added uniquely, and their translations are merged into TaxTexts
                // without duplicates.
                foreach (var taxCopy in positions.Select(p => p.Tax))
                {
                    DataCollection.CurrentInstance.PositionTaxCopies.AddUnique(taxCopy);
                    DataCollection.CurrentInstance.TaxTexts.AddUniqueRange(taxCopy.Translations);
                }

                // Account copies are added with plain Add rather than AddUnique.
                foreach (PositionAccountCopy accountCopy in positions.Select(p => p.Account).Where(a => a != null))
                {
                    DataCollection.CurrentInstance.PositionAccountCopies.Add(accountCopy);
                }

                // Account tax copies are read from Account.TaxCopy and null ones are skipped.
                // Their translations also go into TaxTexts.
                foreach (PositionAccountTaxCopy taxCopy in positions.Select(p => p.Account?.TaxCopy).Where(t => t != null))
                {
                    DataCollection.CurrentInstance.PositionAccountTaxCopies.Add(taxCopy);
                    DataCollection.CurrentInstance.TaxTexts.AddUniqueRange(taxCopy.Translations);
                }

                foreach (var position in positions)
                {
                    // Each article is stamped with its owning position's hashcode before the
                    // relation helpers run.
                    position.Articles.ForEach(pa => pa.PositionHashcode = position.Hashcode);
                    position.DeletePositionArticleRelations();
                    position.DeletePositionSerialRelations();

                    // Statistic quantities are updated with the position's IsNew flag, which tells
                    // them whether this is a first save.
                    position.UpdateStatisticQuantities(position.IsNew);

                    //Save ISyncableDocuments | Kein Problem
                    position.UpdateDocuments();
                }

                // This blocks until all four save tasks finish. A failing task surfaces here as an
                // exception that the catch logs.
                Task.WaitAll(bulkTask);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Removes a position and everything attached to it. The definition delete is queued first,
        /// and the dependent data is then cleaned up in order.
        /// </summary>
        public void Delete()
        {
            DeleteDefinition();

            // Working-day rows are deleted only when the position uses its own working days.
            // Shared working days are left alone.
            if (WorkingDaysUsageVariation == WorkingDaysUsageVariation.UseOwnWorkingDays)
            {
                WorkingDay.DeleteForPosition(_client, this.Hashcode);
            }

            //Lösche temporäre Artikel dieser Pos.
            StoringHelper.DeleteStorables(TemporaryArticles);
            // Temporary articles are removed from storage and also from the in-memory
            // DataCollection.
            TemporaryArticles.ForEach(a => DataCollection.CurrentInstance.Remove(a));

            //Lösche Artikelzuordnungen dieser Pos.
            DeletePositionArticleRelations();
            //Lösche Seriennummernzuordnungen dieser Pos.
            DeletePositionSerialRelations();

            //Lösche Dokumente
            StoringHelper.DeleteStorables(Documents);
        }

        //Position-Procedures
        private void DeleteDefinition()
        {
            // The delete procedure is queued on the client rather than run inline.
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_POSITION_DELETE_DEFINITION", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.ExecuteNonQuery();
                    // IsDeleted is set inside the queued callback, so it changes only once that
                    // callback runs after ExecuteNonQuery. It does not change when
                    // DeleteDefinition returns.
                    IsDeleted = true;
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        #endregion

        #region RTF Export

        /// <summary>
        /// Export label for positions, taken from the translation collection under the key
        /// "Position".
        /// </summary>
        public string ExportName
        {
            get
            {
                return Configuration.TranslationCollection.GetTranslation("Position");
            }
        }

        /// <summary>
        /// Builds a nested RTF table (itap2) with cells for the display index, the article number
        /// and an optional preview image.
        /// </summary>
        public string CombinedImageBox
        {
            get
            {
                StringBuilder returnValue = new StringBuilder(@"{\pard\intbl\margl0\margr0\margt0\margb0\itap2 ");

                // AppendLine adds a line break after each cell value inside the RTF.
                returnValue.AppendLine(DisplayIndexColumn);

                returnValue.Append(@" \nestcell{\nonesttables \par }\pard\widctlpar\intbl\itap2 ");

                returnValue.AppendLine(ArticleNumber);

                // This closes the first nested row, whose cell boundaries are set at 600 and 2000
                // twips.
                returnValue.Append(@" \nestcell{\nonesttables \par }\pard\widctlpar\intbl\itap2 {\*\nesttableprops\trowd\cellx600\cellx2000\trpaddb40\trpaddl40\trpaddr40\trpaddt40\nestrow}");

                // The image cell is added only when a preview byte array exists. Otherwise the
                // trailing cell stays empty.
                if (Image != null && Image.ImagePreview != null)
                {
                    // The image is drawn at width 2000 with fixed padding, decoded from the
                    // preview bytes.
                    RtfImage rtfImage = new RtfImage() { PaddingLeft = 20, PaddingTop = 100, PaddingRight = 20, PaddingBottom = 0, Image = System.Drawing.Image.FromStream(new MemoryStream(Image.ImagePreview)), Width = 2000 };
                    // The height keeps the aspect ratio. Example: a 400 by 300 preview gives
                    // 300/400 × 2000 = 1500.
                    rtfImage.Height = (rtfImage.Image.Height / (float)rtfImage.Image.Width) * 2000;
                    returnValue.Append(rtfImage.Render());
                }

                returnValue.Append(@" \nestcell{\nonesttables \par }\pard\widctlpar\intbl\itap2 {{\*\nesttableprops\trowdcellx2000\nestrow}{\nonesttables\par }}}");

                return returnValue.ToString();
            }
        }

        /// <summary>
        /// Resolves an export key to a display value. Empty strings are used in place of null,
        /// bools become check marks, and numbers are formatted N2.
        /// </summary>
        public object GetProperty(string key)
        {
            object ret = null;

            // Subtotal positions show only name, info and total-related keys. Any other key yields
            // an empty string before the lookups below run.
            if (PositionType != null && PositionType == PositionType.SubTotal)
            {
                if (!key.In("Name", "FormattedName", "InfoBlock", "FormattedInfoBlock", "Total", "TotalNet", "TotalColumn", "TotalNetColumn", "DayFactorDiscount", "SubtotalColumn", "SubtotalGrossFirstDay", "SubtotalFirstDay", "SubtotalGrossFirstDayColumn", "SubtotalFirstDayColumn", "SubTotalNetFirstDayDiscounted", "SubTotalGrossFirstDayDiscounted", "SubtotalNetFirstDayDiscountedColumn", "SubtotalGrossFirstDayDiscountedColumn", "SinglePrice", "DiscountExportColumn", "DiscountTotalExportColumn", "DayFactorExportColumn", "SinglePriceExportColumn", "TotalNetExportColumn"))
                    return string.Empty;
            }
            else if (PositionType != null && PositionType == PositionType.Text)
            {
                // Text positions show only name, position column, info and the subgroup hierarchy
                // names for levels 00 to 09.
                if (!key.In("Name", "PosColumn", "FormattedName", "InfoBlock", "FormattedInfoBlock", "SubGroupHierarchyLevel00.Name", "SubGroupHierarchyLevel01.Name", "SubGroupHierarchyLevel02.Name", "SubGroupHierarchyLevel03.Name", "SubGroupHierarchyLevel04.Name", "SubGroupHierarchyLevel05.Name", "SubGroupHierarchyLevel06.Name", "SubGroupHierarchyLevel07.Name", "SubGroupHierarchyLevel08.Name", "SubGroupHierarchyLevel09.Name"))
                    return string.Empty;
            }

            if (key == "Discount")
            {
                // The discount column is formatted as a percentage, e.g. a value of 10 becomes
                // "10%".
                return string.Format("{0}%", DiscountColumn);
            }
            else if (key == "DayFactorDiscount")
            {

                // When the column text is empty, an empty string is returned instead of a lone
                // "%".
                if (string.IsNullOrEmpty(this.DayFactorDiscountColumn.ToString()))
                {
                    return "";
                }
                return string.Format("{0}%", DayFactorDiscountColumn);

            }
            else if (key == "Skonto")
            {
                // Boolean flags are rendered as ✓ for true and ✗ for false.
                if (!Skonto) return "✗"; else return "✓";
            }
            else if (key == "HasForwardFollowUpConnection")
            {
                if (!HasForwardFollowUpConnection) return "✗"; else return "✓";
            }
            else if (key == "HasBackwardFollowUpConnection")
            {
                if (!HasBackwardFollowUpConnection) return "✗"; else return "✓";
            }
            else if (key == "SinglePrice")
            {
                return SinglePriceColumn;
            }
            else if (key == "SourceSinglePrice")
            {
                return SourceSinglePrice;
            }
            else if (key == "EffectiveSinglePrice")
            {
                return EffectiveSinglePrice;
            }
            else if (key == "ExchangePrice")
            {
                return ExchangePriceColumn;
            }
            else if (key == "SubtotalDiscount")
            {
                return SubtotalDiscountedColumn;
            }
            else if (key == "TargetWarehouse")
            {
                if (TargetWarehouse == null)
                {
                    return string.Empty;
                }
                // The warehouse is rendered as an RTF address, built from its name and the
                // warehouse itself.
                return RtfController.RtfAddress(TargetWarehouse.Name, TargetWarehouse);
            }
            else if (key == "Name")
            {
                return NameTranslated;
            }
            else if (key == "Info")
            {
                return InfoTranslated;
            }
            else if (key == "Info2")
            {
                return Info2Translated;
            }
            else if (key == "Info3")
            {
                return Info3Translated;
            }
            else if (key == "FormattedName")
            {
                return FormattedNameTranslated;
            }
            else if (key == "FormattedInfo")
            {
                return FormattedInfoTranslated;
            }
            else if (key == "FormattedInfo2")
            {
                return FormattedInfo2Translated;
            }
            else if (key == "FormattedInfo3")
            {
                return FormattedInfo3Translated;
            }
            else if (key == "Comment")
            {
                return Comment;
            }
            else if (key == "Comment2")
            {
                return Comment2;
            }
            else if (key == "Unit")
            {
                // Unit and secondary unit keys, with or without the Column suffix, return the
                // short translated name, or an empty string when the unit is missing.
                if (Unit == null)
                {
                    return string.Empty;
                }
                return Unit.ShortNameTranslated;
            }
            else if (key == "UnitColumn")
            {
                if (Unit == null)
                {
                    return string.Empty;
                }
                return Unit.ShortNameTranslated;
            }
            else if (key == "SecondaryUnit")
            {
                if (SecondaryUnit == null)
                {
                    return string.Empty;
                }
                return SecondaryUnit.ShortNameTranslated;
            }
            else if (key == "SecondaryUnitColumn")
            {
                if (SecondaryUnit == null)
                {
                    return string.Empty;
                }
                return SecondaryUnit.ShortNameTranslated;
            }
            else if (key == "TaxValue")
            {
                return TaxValueColumn;
            }
            else if (key == "Currency")
            {
                if (Currency == null)
                {
                    return string.Empty;
                }

                // The currency is exported as its ISO code, or as an empty string when there is
                // none.
                return Currency.IsoCode;
            }
            else if (key == "Image")
            {
                // This returns the image object itself, not a string. The caller must handle that
                // type.
                return this.Image;
            }
            else if (key == "CombinedImageBox")
            {
                return CombinedImageBox;
            }
            else if (key == "PlannedInstallationDateUnicode")
            {
                // The planned installation date uses ISO year-month-day order, or null when it is
                // not set.
                return PlannedInstallationDate?.ToString("yyyy-MM-dd");
            }
            else if (key == "SerialsPrecalculatedFull")
            {
                // The full key always returns the complete serial text, whatever the addendum
                // setting.
                return SerialsPrecalculated;
            }
            else if (key == "SerialsPrecalculated" && DataCollection.CurrentInstance.IxriNoSettings.UseSerialAddendum && SerialsPrecalculated.Length > DataCollection.CurrentInstance.IxriNoSettings.SerialAddendumMaxLength)
            {
                return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("SeeSerialAddendum");
            }
            else if (key == "DataWarehouseDocDate" && this.Process != null && this.Process.Date != null)
            {
                // The process date is fixed as day/month/year with the invariant culture. Without
                // a date, the key falls through.
                return this.Process.Date.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (key == "ChargedAmountSignless")
            {
                // N2 formatting followed by trimming the leading minus gives the absolute value,
                // e.g. -1234.5 becomes "1,234.50" under a culture with comma grouping.
                return ChargedAmount.ToString("N2").TrimStart('-');
            }
            else if (key == "TotalNetSignless")
            {
                return TotalNet.ToString("N2").TrimStart('-');
            }
            else if (key == "DataWarehouseSign" && this.Process != null)
            {
                // The sign starts as "+" and is flipped once for cancelled invoices or credit
                // notes, and once more for a negative total. A credit note with TotalNet -10 is
                // flipped twice and gives "+".
                bool show = true;
                if (this.Process.ProcessVariation.In(ProcessVariation.CancelledInvoice, ProcessVariation.CreditNote))
                {
                    show = !show;
                }

                if (this.TotalNet < 0)
                {
                    show = !show;
                }

                return show ? "+" : "-";
            }
            else if (string.Compare(key, "Process.Person.AccountNumber") == 0)
            {
                // The account number is looked up on the person in AllPersons via SourceHashcode.
                // With no person, execution falls through to the generic path lookup.
                if (this.Process?.Person != null)
                {
                    return DataCollection.CurrentInstance.AllPersons[this.Process.Person?.SourceHashcode]?.AccountNumber;
                }
            }
            else if (string.Compare(key, "DataWarehouseUm") == 0)
            {
                // Without a DataWarehouseUm value, the key falls through to the generic lookup.
                if (this.ArticleSummary?.DataWarehouseUm != null)
                {
                    return this.ArticleSummary.DataWarehouseUm.ExportValue;
                }
            }
            else if (key.In("TotalNet", "Total", "TotalNetColumn", "TotalColumn", "SubtotalFirstDay", "SubtotalGrossFirstDay", "SubtotalFirstDayColumn", "SubtotalGrossFirstDayColumn", "SubTotalNetFirstDayDiscounted", "SubTotalGrossFirstDayDiscounted", "SubtotalNetFirstDayDiscountedColumn", "SubtotalGrossFirstDayDiscountedColumn"))
            {
                // Several alias keys map onto the same column values. All the first-day subtotal
                // variants resolve to the discounted net or gross column.
                string val = string.Empty;

                if (key == "TotalNet")
                {
                    val = TotalNetColumn;
                }
                else if (key == "Total")
                {
                    val = TotalColumn;
                }
                else if (key == "TotalNetColumn")
                {
                    // Only this key turns CRLF line breaks into RTF \line control words.
                    val = TotalNetColumn.Replace("\r\n", " \\line ");
                }
                else if (key == "TotalColumn")
                {
                    val = TotalColumn;
                }
                else if (key.In("SubtotalFirstDay", "SubtotalNetFirstDayDiscounted", "SubTotalNetFirstDayDiscounted", "SubtotalFirstDayColumn", "SubtotalNetFirstDayDiscountedColumn"))
                {
                    val = SubtotalNetFirstDayDiscountedColumn;

                }
                else if (key.In("SubtotalGrossFirstDay", "SubtotalGrossFirstDayDiscounted", "SubTotalGrossFirstDayDiscounted", "SubtotalGrossFirstDayColumn", "SubtotalGrossFirstDayDiscountedColumn"))
                {
                    val = SubtotalGrossFirstDayDiscountedColumn;
                }

                // Subtotal positions get their value wrapped in RTF bold when the default-bold
                // setting is on.
                if (PositionType != null && PositionType == PositionType.SubTotal)
                {
                    if (DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.IxriNoSettings != null)
                    {
                        if (DataCollection.CurrentInstance.IxriNoSettings.DefaultSubtotalValueIsBold)
                        {
                            val = string.Format(@" \b {0} \b0 ", val);
                        }
                    }
                }

                return val;
            }
            else if (key.StartsWith("AnonymousSummaryArticle.["))
            {
                // The prefix is stripped and the rest is passed to the article summary. For
                // example, "AnonymousSummaryArticle.[X]" asks it for "[X]". With no summary the
                // result is null.
                return this.ArticleSummary?.GetProperty(key.Replace("AnonymousSummaryArticle.", ""));
            }
            else if (key == "ProcessBiasedArticleType")
            {
                // The article type is shown only when it differs from the process kind. Selling,
                // stockless or consumable articles show it in rental, installation, manufacturing
                // and service processes, and rental, transport or crew articles show it in selling
                // processes.
                if (this.Process != null && this.Process.ProcessType.In(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.ServiceProcess))
                {
                    if (this.ArticleSummary != null && this.ArticleSummary.ArticleType.In(ArticleType.Selling, ArticleType.Stockless, ArticleType.Consumable))
                    {
                        return this.ArticleSummary.ArticleType.ShortDisplayName;
                    }
                }

                if (this.Process != null && this.Process.ProcessType.In(ProcessType.SellingProcess))
                {
                    if (this.ArticleSummary != null && this.ArticleSummary.ArticleType.In(ArticleType.Rental, ArticleType.Transport, ArticleType.Crew))
                    {
                        return this.ArticleSummary.ArticleType.ShortDisplayName;
                    }
                }

                return string.Empty;
            }
            else if (key.StartsWith("WarehouseAvailability."))
            {
                // The text after the first dot is the lookup code, e.g.
                // "WarehouseAvailability.MAIN" looks up "MAIN". Missing entries give an empty
                // string.
                var shortCode = key.Substring(key.IndexOf('.') + 1);
                if (TemporaryWarehouseMinAvailabilities != null && TemporaryWarehouseMinAvailabilities.TryGetValue(shortCode, out var value))
                {
                    return value;
                }
                return string.Empty;
            }
            else if (ret == null && key.Contains("Translated"))
            {
				// Any remaining key containing "Translated" is resolved from the position's text
				// translations and never reaches the reflective lookup.
				return TranslationController.GetTranslatedPropertyValue<PositionText>(Translations, key);
			}

			try
            {
                // Generic fallback: the key is read as a property path on this position.
                ret = this.GetPropertyByPath(key);

                // Floats and decimals become N2 strings, bools become check marks, and a status
                // color becomes its numeric value.
                if (ret is float) ret = ((float)ret).ToString("N2");
                if (ret is decimal) ret = ((decimal)ret).ToString("N2");
                if (ret is bool) ret = ((bool)ret) ? "✓" : "✗";
                if (ret is StatusColor) ret = ((StatusColor)ret).NumericValue;

                if (ret != null)
                {
                    // Referenced entities such as group, currency, tax, supplier, account, cost
                    // center and depreciation are exported through their ToString.
                    if (ret is ArticleGroup || ret is Currency || ret is Tax || ret is Supplier || ret is Account || ret is CostCenter || ret is Depreciation)
                    {
                        ret = ret.ToString();
                    }
                }

                // An unresolved path returns an empty string, so null never reaches the exporter
                // from this fallback.
                if (ret == null)
                {
                    return string.Empty;
                }

                return ret;
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Always returns an empty string, whatever the key or list.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
        #endregion


        #region Static-Methods
        /// <summary>
        /// Decides which day factor applies, checking the rules in order. An explicit override
        /// wins. Fee-like, payment, insurance, discount and device-movement rental types are fixed
        /// at 1. IgnoreDayFactor with working days uses the count of charged days.
        /// </summary>
        public static decimal OverwriteDayFactor(decimal defaultDayFactor, List<WorkingDay> workingDays, PositionDayFactorType dayFactorType, decimal dayFactorOverrideValue, PositionType positionType)
        {
            decimal dayFactor = defaultDayFactor;

            if (dayFactorType == PositionDayFactorType.OverrideDayFactor)
            {
                dayFactor = dayFactorOverrideValue;
            }
            else if (positionType != null && positionType.In(PositionType.Fee, PositionType.FeePrePayment, PositionType.LatePaymentInterest, PositionType.ProjectFee, PositionType.Insurance, PositionType.DownPayment, PositionType.Discount, PositionType.DeviceMovementRental))
            {
                dayFactor = 1;
            }
            else if (dayFactorType == PositionDayFactorType.IgnoreDayFactor && workingDays != null && workingDays.Count > 0)
            {
                dayFactor = WorkingDay.GetAmountChargedDays(workingDays);
            }
            else if (workingDays == null || (workingDays.Count == 0 && positionType != PositionType.SubTotal))
            {
                dayFactor = 1;
            }

            return dayFactor;
        }

        /// <summary>
        /// Computes all price outputs in sequence. The out dayFactor is the rental-scale factor.
        /// CalculateSubtotal applies OverwriteDayFactor internally but does not return the
        /// overridden value, so that value is not reflected in this out parameter.
        /// </summary>
        public static void CalculatePrice(decimal singlePrice, decimal dailyFlatRate, BillingType billingType, decimal currencyExchangeFactor, decimal chargedAmount, decimal dynamicAmount, decimal discount, decimal discount2, RentalScale rentalScale, List<WorkingDay> workingDays, PositionDayFactorType dayFactorType, decimal dayFactorOverrideValue, bool isCharged, bool isOptional, Tax tax, PricePresentation pricePresentation, out decimal exchangePrice, out decimal exchangeDailyFlatRate, out decimal dayFactor, out decimal subtotal, out decimal subtotalDiscounted, out decimal taxValue, PositionType positionType = null)
        {
            //1. Price
            exchangePrice = CalculationController.CalculateExchangePrice(singlePrice, currencyExchangeFactor);
            // The daily flat rate is converted with the same currency exchange factor as the
            // single price.
            exchangeDailyFlatRate = CalculationController.CalculateExchangePrice(dailyFlatRate, currencyExchangeFactor);

            //2. Days
            dayFactor = RentalScale.CalculateFactor(rentalScale, workingDays);

            //3. Subtotal
            subtotal = CalculateSubtotal(exchangePrice, exchangeDailyFlatRate, billingType, chargedAmount, dynamicAmount, workingDays, dayFactor, dayFactorType, dayFactorOverrideValue, isCharged, isOptional, positionType);

            //4. Subtotal-Discounted
            subtotalDiscounted = CalculateSubtotalDiscounted(subtotal, discount, discount2, isCharged, isOptional, billingType);

            //5. Tax
            taxValue = CalculateTaxValue(subtotalDiscounted, pricePresentation, tax, isCharged, isOptional);
        }

        /// <summary>
        /// Returns 0 for free, uncharged or optional positions. Flat-rate billing multiplies the
        /// daily flat rate by the day factor and ignores the amounts. All other billing uses price
        /// × amount × dynamic amount × day factor, rounded to 2 places.
        /// </summary>
        public static Decimal CalculateSubtotal(Decimal exchangePrice, Decimal exchangeDailyFlatRate, BillingType billingType, Decimal amount, Decimal dynamicAmount, List<WorkingDay> workingDays, Decimal dayFactor, PositionDayFactorType dayFactorType, Decimal dayFactorOverrideValue, bool isCharged, bool isOptional, PositionType positionType = null)
        {
            decimal subtotal = new decimal();

            dayFactor = OverwriteDayFactor(dayFactor, workingDays, dayFactorType, dayFactorOverrideValue, positionType);

            if (isCharged && !isOptional && billingType != BillingType.Free)
            {
                if (billingType == BillingType.FlatRate)
                {
                    subtotal = exchangeDailyFlatRate * dayFactor;
                }
                else
                {
                    // Example: price 12.50, amount 2, dynamic amount 1 and day factor 3 give
                    // 75.00.
                    subtotal = exchangePrice * amount * dynamicAmount * dayFactor;
                }
            }

            return Decimal.Round(subtotal, 2);
        }

        /// <summary>
        /// Uncharged or optional positions give 0. Flat-rate subtotals are rounded but not
        /// discounted.
        /// </summary>
        public static Decimal CalculateSubtotalDiscounted(Decimal subtotal, Decimal discount, Decimal discount2, bool isCharged, bool isOptional, BillingType billingType)
        {
            decimal subtotalDiscounted = new decimal();

            if (isCharged && !isOptional)
            {
                subtotalDiscounted = Decimal.Round(subtotal, 2);
                if (billingType != BillingType.FlatRate)
                {
                    // The two discounts compound rather than add. Subtotal 100 with discounts of
                    // 10 and 5 gives 100 × 0.90 = 90, then 90 × 0.95 = 85.50.
                    subtotalDiscounted *= (100 - discount) / 100;
                    subtotalDiscounted *= (100 - discount2) / 100;
                }
            }

            return Decimal.Round(subtotalDiscounted, 2);
        }


        /// <summary>
        /// Converts a single price to the other tax presentation, using the tax value as a
        /// percentage.
        /// </summary>
        public static decimal CalculateSinglePriceTaxOpposite(decimal singlePrice, PricePresentation pricePresentation, Tax tax)
        {
            decimal result = new decimal();

            if (pricePresentation != null && pricePresentation.Value == "NET")
            {
                // A net price is grossed up: 100 at 19 becomes 119.00.
                result = Decimal.Round(singlePrice, 2) * (1 + tax.Value / 100);
            }
            else
            {
                // Any presentation other than "NET", including a null one, is treated as gross and
                // has the tax taken out: 100 at 19 becomes 84.03.
                result = Decimal.Round(singlePrice, 2) / (1 + tax.Value / 100);
            }

            return Decimal.Round(result, 2);
        }

        #endregion
    }
}
