/*
 * Extends Position with ordering, availability-status, export and search helpers.
 * RepairPositionOrderRecursion renumbers a position's sub-tree depth first.
 * UpdateTemporaryArticles copies a position's working days onto its temporary articles, and
 * UpdateDocuments persists attached documents. The source-warehouse status getters combine
 * TemporaryWarehouseMinAvailabilities, which is assigned from outside, with ArticleSummary counts.
 * StatusSourceWarehouseOK also writes count key dates onto ArticleSummary as a side effect.
 * GetExportablePropertiesIncludingTranslatables builds export columns from configured properties,
 * per-language PositionText columns and per-warehouse availability columns, and
 * PositionContainValue does wildcard text search.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Translation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Position : StorableBase, IStorable, IStorableBase, IExportable, IOrderable, ISimpleHighlightable
    {
        /// <summary>
        /// Depth-first renumbering: each child takes the next posCounter value, then its own
        /// children are numbered right after it, so a parent comes before its whole subtree.
        /// Because posCounter is passed by ref, the numbering continues across recursion levels.
        /// Example: the counter is 1 and the children are B (Pos 1) and A (Pos 2), where A has
        /// child C. The result is B=1, A=2 and C=3.
        /// </summary>
        private static void RepairPositionOrderRecursion(IndexedStorableDictionary<Position> inputPositions, Position position, ref int posCounter)
        {
            var splittedPositions = PositionController.GetSubPositionsSplitted(inputPositions, position);

            // Container and Reference sub-positions are merged into one list, so they are sorted
            // and numbered together ahead of the Alternative and Planning groups.
            StorableDictionary<Position> withPosAndActive = new StorableDictionary<Position>();
            withPosAndActive.AddRange(splittedPositions.Container);
            withPosAndActive.AddUniqueRange(splittedPositions.Reference);

            // Within each group the order follows the existing Pos, with ties broken by ForcePos
            // descending. The sorted list is snapshotted with ToList before the loop overwrites
            // Pos.
            foreach (var withPos in withPosAndActive.OrderBy(p => p.Pos).ThenByDescending(p => p.ForcePos).ToList())
            {
                withPos.Pos = posCounter;
                posCounter++;
                RepairPositionOrderRecursion(inputPositions, withPos, ref posCounter);
            }

            // Alternative sub-positions are numbered after all Container and Reference entries and
            // their subtrees.
            foreach (var withoutPosActive in splittedPositions.Alternative.OrderBy(p => p.Pos).ThenByDescending(p => p.ForcePos).ToList())
            {
                withoutPosActive.Pos = posCounter;
                posCounter++;
                RepairPositionOrderRecursion(inputPositions, withoutPosActive, ref posCounter);
            }
            // Planning sub-positions come last.
            foreach (var withoutPosMixed in splittedPositions.Planning.OrderBy(p => p.Pos).ThenByDescending(p => p.ForcePos).ToList())
            {
                withoutPosMixed.Pos = posCounter;
                posCounter++;
                RepairPositionOrderRecursion(inputPositions, withoutPosMixed, ref posCounter);
            }
        }

        public decimal CountedAmount
        {
            get => _countedAmount;
            set
            {
                SetPropertyField(ref _countedAmount, value);
            }
        }


        /// <summary>
        /// Applies the single-position overload to each item in the list.
        /// </summary>
        internal static void UpdateTemporaryArticles(IEnumerable<Position> list)
        {
            foreach (var reservation in list)
                UpdateTemporaryArticles(reservation);
        }

        /// <summary>
        /// Copies the position's FirstWorkingDay and LastWorkingDay onto each temporary article's
        /// availability window.
        /// </summary>
        internal static void UpdateTemporaryArticles(Position position)
        {
            foreach (var tempArticle in position.TemporaryArticles)
            {
                // When both working days are null the articles are left untouched. If only one is
                // null, that null is still copied.
                if (position.FirstWorkingDay == null
                    && position.LastWorkingDay == null)
                    continue;

                if (tempArticle.FirstAvailableDay != position.FirstWorkingDay
                    || tempArticle.LastAvailableDay != position.LastWorkingDay)
                {
                    // Only articles that are already stored are flagged as changed. Unstored ones
                    // just take the new dates.
                    if (tempArticle.IsStored)
                        tempArticle.HasChanged = true;

                    tempArticle.FirstAvailableDay = position.FirstWorkingDay;
                    tempArticle.LastAvailableDay = position.LastWorkingDay;
                }
            }
        }

        /// <summary>
        /// Owner fields are stamped onto every document before storing, so they are included in
        /// what is written. Documents are passed to StoreStorables and then to UpdateStorables.
        /// Removed documents are deleted, and the list is cleared so a later call does not delete
        /// them again.
        /// </summary>
        public void UpdateDocuments()
        {
            foreach (var doc in Documents)
            {
                doc.OwnerHashcode = Hashcode;
                doc.OwnerType = OwnerType.Position;
            }
            StoringHelper.StoreStorables(Documents);

            StoringHelper.UpdateStorables(Documents);
            StoringHelper.DeleteStorables(RemovedDocuments);
            RemovedDocuments.Clear();
        }

        /// <summary>
        /// The getter reports true regardless of the stored flag for helper positions, for
        /// positions ignored for disposition, and when cached availabilities are in use but were
        /// never calculated or were calculated more than three hours ago. Example: last calculated
        /// at 09:00 and now 12:30 gives 12:00 &lt; 12:30, so the result is true. The setter only
        /// writes the stored flag.
        /// </summary>
        public bool StatusSourceWarehouseNotCalculated
        {
            get
            {
                if (IsHelperPosition)
                    return true;
                if (IgnoreForDispo)
                    return true;
                if (DataCollection.CurrentInstance.Configuration.UseCachedAvailabilityValues)
                {
                    if (TemporaryWarehouseAvailabilityController.DateLastAvailabilitiesCalculated == null || TemporaryWarehouseAvailabilityController.DateLastAvailabilitiesCalculated.Value.AddHours(3) < DateTime.Now)
                        return true;
                }

                return _statusSourceWarehouseNotCalculated;
            }
            set
            {
                _statusSourceWarehouseNotCalculated = value;
            }
        }

        /// <summary>
        /// The result is true only if the minimum availability for the process's source warehouse
        /// is present and is 0 or more. A missing dictionary, Process, SourceWarehouse or key gives
        /// false. When ArticleSummary and both working days are set, CountNotBroken must also be at
        /// least ChargedAmount. For example, a count of 4 against a charged amount of 5 gives
        /// false.
        /// </summary>
        public bool StatusSourceWarehouseOK
        {
            get
            {
                bool ret = false;

                if (TemporaryWarehouseMinAvailabilities != null)
                {
                    if (Process != null)
                    {
                        if (Process.SourceWarehouse != null)
                        {
                            if (TemporaryWarehouseMinAvailabilities.ContainsKey(Process.SourceWarehouse.Hashcode))
                            {
                                decimal min = TemporaryWarehouseMinAvailabilities[Process.SourceWarehouse.Hashcode];

                                ret = min >= 0;
                            }
                        }
                    }
                }

                if (ret)
                {
                    if (ArticleSummary != null)
                    {
                        if (FirstWorkingDay != null)
                        {
                            if (LastWorkingDay != null)
                            {
                                if (ArticleSummary != null)
                                {
                                    // Reading this getter changes ArticleSummary: it sets the
                                    // count key dates to the position's working period before
                                    // CountNotBroken is read.
                                    ArticleSummary.CountKeyDateStart = (DateTime)FirstWorkingDay;
                                    ArticleSummary.CountKeyDateEnd = (DateTime)LastWorkingDay;

                                    if (ArticleSummary.CountNotBroken < ChargedAmount)
                                        ret = false;
                                }
                            }
                        }
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// This is always false for positions that are not of type Article.
        /// </summary>
        public bool StatusSourceWarehouseNotOK
        {
            get
            {
                return PositionType == PositionType.Article && !StatusSourceWarehouseOK;
            }
        }

        /// <summary>
        /// This is additionally limited to processes whose variation is Offer. A null Process
        /// yields false.
        /// </summary>
        public bool StatusSourceWarehouseNotOKOffer
        {
            get
            {
                return PositionType == PositionType.Article && Process?.ProcessVariation == ProcessVariation.Offer && !StatusSourceWarehouseOK;
            }
        }

        public string StatusSourceWarehouseToolTip
        {
            get
            {
                return _statusSourceWarehouseToolTip;
            }
            set
            {
                _statusSourceWarehouseToolTip = value;
            }
        }

        /// <summary>
        /// Keyed by warehouse Hashcode and read by StatusSourceWarehouseOK, where a value below
        /// zero makes the status not OK.
        /// </summary>
        public Dictionary<string, decimal> TemporaryWarehouseMinAvailabilities { get; set; }

        public IPositionExportSettings PositionExportSettings
        {
            get
            {
                return _positionExportSettings;
            }
            set
            {
                SetPropertyField(ref _positionExportSettings, value);
            }
        }

        public bool IsCrewPosition
        {
            get
            {
                return ArticleSummary != null && ArticleSummary.ArticleType == ArticleType.Crew;
            }
        }
        public bool IsTransportPosition
        {
            get
            {
                return ArticleSummary != null && ArticleSummary.ArticleType == ArticleType.Transport;
            }
        }
        /// <summary>
        /// Anything that is not crew, transport or helper counts as material, including positions
        /// without an ArticleSummary.
        /// </summary>
        public bool IsMaterialPosition
        {
            get
            {
                return !IsCrewPosition && !IsTransportPosition && !IsHelperPosition;
            }
        }

        /// <summary>
        /// Ermittelt alle exportierbaren Eigenschaften der Position und deren sprachspezifischen Übersetzungen.
        /// </summary>
        public static List<Property> GetExportablePropertiesIncludingTranslatables()
        {
            DataCollection dataCollection = DataCollection.CurrentInstance;
            // Without a current DataCollection no columns can be resolved, so an empty list is
            // returned.
            if (dataCollection == null)
                return new List<Property>();

            List<Property> result = ExportableController.GetExportablePropertiesForOwnerType(dataCollection.Configuration, OwnerType.Position, dataCollection.ExportableProperties);

            // PositionText's public properties are read by reflection, excluding the listed
            // storage bookkeeping properties. Each remaining property yields one string column per
            // language. For example, 3 properties and 2 languages give 6 columns.
            var translatableProperties = typeof(PositionText).GetProperties().Where(tp => tp.Name != "IsDeleted" &&
                                                                                          tp.Name != "IsLoaded" &&
                                                                                          tp.Name != "IsStored" &&
                                                                                          tp.Name != "HasChanged" &&
                                                                                          tp.Name != "TrackPropertyChanged" &&
                                                                                          tp.Name != "LastModifiedByHashcode" &&
                                                                                          tp.Name != "CreatedByHashcode" &&
                                                                                          tp.Name != "Created" &&
                                                                                          tp.Name != "Changed" &&
                                                                                          tp.Name != "OwnerHashcode" &&
                                                                                          tp.Name != "Hashcode");

            foreach (PropertyInfo translatableProperty in translatableProperties)
            {
                foreach (TranslationCollection translation in dataCollection.Languages)
                {
                    // The generated identifier serves as both Hashcode and PropertyName of the
                    // column.
                    string propertyHashCode = TranslationController.GenerateTranslatedPropertyIdentifier(translatableProperty.Name, translation.Name);
                    string translatablePropertyName = TranslationController.GenerateTranslateablePropertyDisplayName(dataCollection, translatableProperty.Name, translation.Name);

                    var useProperty = new Property()
                    {
                        ContentType = Property.PropertyContentType.String,
                        Hashcode = propertyHashCode,
                        PropertyName = propertyHashCode,
                        PropertyTranslationCode = translatablePropertyName,
                        TranslatedName = translatablePropertyName,
                    };

                    result.Add(useProperty);
                }
            }

            // Adds one availability column per warehouse, keyed "WarehouseAvailability." plus the
            // warehouse Hashcode and labelled through the GridAvailableIn format with the
            // warehouse name.
            foreach (Warehouse warehouse in dataCollection.Warehouse)
            {
                Property usePropertyAvailable = new Property()
                {
                    ContentType = Property.PropertyContentType.String,
                    Hashcode = "WarehouseAvailability." + warehouse.Hashcode,
                    PropertyName = "WarehouseAvailability." + warehouse.Hashcode,
                    PropertyTranslationCode = string.Format(dataCollection.GetTranslation(nameof(TranslationConstants.GridAvailableIn)), warehouse.Name),
                    TranslatedName = string.Format(dataCollection.GetTranslation(nameof(TranslationConstants.GridAvailableIn)), warehouse.Name),
                };
                result.Add(usePropertyAvailable);
            }

            // Adds one more availability column with an empty warehouse suffix, labelled with the
            // translated unknown-warehouse name.
            Property usePropertyAvailableResult = new Property()
            {
                ContentType = Property.PropertyContentType.String,
                Hashcode = "WarehouseAvailability.",
                PropertyName = "WarehouseAvailability.",
                PropertyTranslationCode = string.Format(dataCollection.GetTranslation(nameof(TranslationConstants.GridAvailableIn)), dataCollection.GetTranslation("UnknownWarehouseName")),
                TranslatedName = string.Format(dataCollection.GetTranslation(nameof(TranslationConstants.GridAvailableIn)), dataCollection.GetTranslation("UnknownWarehouseName")),
            };
            result.Add(usePropertyAvailableResult);

            return result;
        }

        /// <summary>
        /// Checks the text fields in a fixed order, skips null ones, and returns true at the first
        /// wildcard match. If none match, it falls back to ArticleSummary's own search. A null
        /// summary yields false.
        /// </summary>
        public bool PositionContainValue(Controller.Wildcard wildcard)
        {
            if (this.Name != null && wildcard.IsMatch(this.Name))
                return true;
            if (this.Manufacturer != null && wildcard.IsMatch(this.Manufacturer))
                return true;
            if (this.ManufacturerName != null && wildcard.IsMatch(this.ManufacturerName))
                return true;
            if (this.ArticleNumber != null && wildcard.IsMatch(this.ArticleNumber))
                return true;
            if (this.Comment != null && wildcard.IsMatch(this.Comment))
                return true;
            if (this.Comment2 != null && wildcard.IsMatch(this.Comment2))
                return true;
            if (this.Info != null && wildcard.IsMatch(this.Info))
                return true;
            if (this.Info2 != null && wildcard.IsMatch(this.Info2))
                return true;
            if (this.Info3 != null && wildcard.IsMatch(this.Info3))
                return true;
            if (this.PerformancePeriod != null && wildcard.IsMatch(this.PerformancePeriod))
                return true;
            if (this.ProjectNumber != null && wildcard.IsMatch(this.ProjectNumber))
                return true;
            if (this.Taric != null && wildcard.IsMatch(this.Taric))
                return true;
            
            if (this.PositionSubGroupPath != null && wildcard.IsMatch(this.PositionSubGroupPath))
                return true;
            if (this.ArticleSummary?.ArticleSummaryContainValue(wildcard) ?? false)
                return true;
            return false;
        }
        /// <summary>
        /// Produces "PosColumn: Name", for example "3: Speaker".
        /// </summary>
        public override string ToString()
        {
            return $"{PosColumn}: {Name}";
        }
    }
}
