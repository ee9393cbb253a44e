/*
 * Defines the stored article group record. It adds a maximum discount, a transfer flag, four
 * income accounts and two cost centers to its base group. Each account and cost center setter
 * stores the object through SetPropertyField and keeps a matching hashcode string in step with it.
 * Clone copies these values into another group and creates fresh required-document-group links for
 * it, which it registers in the current DataCollection. Groups sort by SortNumber and then by
 * Name.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Core.Storing.Attributes;
using System.Linq;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Storable {
    /// <summary>
    /// This stands for the artikel group table to store in database. It is based on the <code>BaseArticleGroup</code>
    /// </summary>
    [StorableClass(
        TableName = "articlegroups", 
        CreatedDateFlag = "DateCreated", 
        ChangedDateFlag = "DateChanged", 
        DeletedFlag = "Deleted"
    )]
    public class ArticleGroup : BaseArticleGroup, IComparable {
        /// <summary>
        /// Repeats the table name given in the StorableClass attribute. It is a public static field
        /// that is not readonly, so code can reassign it.
        /// </summary>
        public static string TABLE_NAME = "articlegroups";

        private decimal _maximumDiscount = 0m;
        private bool _transferToBelvidorOthers = false;
        private Account _nationalIncomeAccount;
        private Account _internationalIncomeAccount;
        private Account _fiscalUnityIncomeAccount;
        private Account _economicUnionIncomeAccount;
        private CostCenter _costCenter;
        private CostCenter _counterCostCenter;

        /// <summary>
        /// Gives all the unfiltered article groups
        /// </summary>
        public static List<BaseArticleGroup> AllGroups {
            get {
                // ToList builds a new list on each call, so adding to or removing from the result
                // leaves DataCollection's ArticleGroups unchanged.
                return DataCollection.CurrentInstance.ArticleGroups.ToList<BaseArticleGroup>();
            }
        }

        [StorableProperty]
        public decimal MaximumDiscount {
            get {
                return _maximumDiscount;
            }
            set {
                SetPropertyField(ref _maximumDiscount, value, "MaximumDiscount");
            }
        }

        [StorableProperty]
        public bool TransferToBelvidorOthers {
            get {
                return _transferToBelvidorOthers;
            }
            set {
                SetPropertyField(ref _transferToBelvidorOthers, value, "TransferToBelvidorOthers");
            }
        }

        /// <summary>
        /// Set by the NationalIncomeAccount setter and never read there. It can also be set on its
        /// own, so it can drift from the account until that setter runs again.
        /// </summary>
        public string NationalIncomeAccountHashcode { get; set; }

        [StorableProperty]
        public Account NationalIncomeAccount {
            get {
                return _nationalIncomeAccount;
            }
            set {
                SetPropertyField(ref _nationalIncomeAccount, value, "NationalIncomeAccount");

                // An account that is null or has a null or empty Hashcode clears the mirror to
                // null, so the mirror never holds an empty string.
                if (_nationalIncomeAccount != null && !string.IsNullOrEmpty(_nationalIncomeAccount.Hashcode)) {
                    NationalIncomeAccountHashcode = _nationalIncomeAccount.Hashcode;
                } else {
                    NationalIncomeAccountHashcode = null;
                }
            }
        }

        /// <summary>
        /// Gives the account's ToString text for display, or an empty string when no account is
        /// set, so callers never get null.
        /// </summary>
        public string NationalIncomeAccountColumn {
            get {
                if (_nationalIncomeAccount != null) {
                    return _nationalIncomeAccount.ToString();
                }

                return string.Empty;
            }
        }

        public string InternationalIncomeAccountHashcode { get; set; }

        [StorableProperty]
        public Account InternationalIncomeAccount {
            get {
                return _internationalIncomeAccount;
            }
            set {
                SetPropertyField(ref _internationalIncomeAccount, value, "InternationalIncomeAccount");

                // Same rule as the national account: a missing account or an empty Hashcode stores
                // null.
                if (_internationalIncomeAccount != null && !string.IsNullOrEmpty(_internationalIncomeAccount.Hashcode)) {
                    InternationalIncomeAccountHashcode = _internationalIncomeAccount.Hashcode;
                } else {
                    InternationalIncomeAccountHashcode = null;
                }
            }
        }

        public string InternationalIncomeAccountColumn {
            get {
                if (_internationalIncomeAccount != null) {
                    return _internationalIncomeAccount.ToString();
                }

                return string.Empty;
            }
        }

        public string FiscalUnityIncomeAccountHashcode { get; set; }

        [StorableProperty]
        public Account FiscalUnityIncomeAccount {
            get {
                return _fiscalUnityIncomeAccount;
            }
            set {
                SetPropertyField(ref _fiscalUnityIncomeAccount, value, "FiscalUnityIncomeAccount");

                // A null account or an empty Hashcode gives null, as for the other income
                // accounts.
                if (_fiscalUnityIncomeAccount != null && !string.IsNullOrEmpty(_fiscalUnityIncomeAccount.Hashcode)) {
                    FiscalUnityIncomeAccountHashcode = _fiscalUnityIncomeAccount.Hashcode;
                } else {
                    FiscalUnityIncomeAccountHashcode = null;
                }
            }
        }

        public string FiscalUnityIncomeAccountColumn {
            get {
                if (_fiscalUnityIncomeAccount != null) {
                    return _fiscalUnityIncomeAccount.ToString();
                }

                return string.Empty;
            }
        }

        public string EconomicUnionIncomeAccountHashcode { get; set; }

        [StorableProperty]
        public Account EconomicUnionIncomeAccount {
            get {
                return _economicUnionIncomeAccount;
            }
            set {
                SetPropertyField(ref _economicUnionIncomeAccount, value, "EconomicUnionIncomeAccount");

                // A null account or an empty Hashcode gives null, as for the other income
                // accounts.
                if (_economicUnionIncomeAccount != null && !string.IsNullOrEmpty(_economicUnionIncomeAccount.Hashcode)) {
                    EconomicUnionIncomeAccountHashcode = _economicUnionIncomeAccount.Hashcode;
                } else {
                    EconomicUnionIncomeAccountHashcode = null;
                }
            }
        }

        public string EconomicUnionIncomeAccountColumn {
            get {
                if (_economicUnionIncomeAccount != null) {
                    return _economicUnionIncomeAccount.ToString();
                }

                return string.Empty;
            }
        }

        public string CostCenterHashcode { get; set; }

        [StorableProperty]
        public CostCenter CostCenter {
            get {
                return _costCenter;
            }
            set {
                SetPropertyField(ref _costCenter, value, "CostCenter");

                // Unlike the account setters, this checks only for null, so a cost center with an
                // empty Hashcode copies that empty string into CostCenterHashcode.
                if (_costCenter != null) {
                    CostCenterHashcode = _costCenter.Hashcode;
                } else {
                    CostCenterHashcode = null;
                }
            }
        }

        public string CounterCostCenterHashcode { get; set; }

        [StorableProperty]
        public CostCenter CounterCostCenter {
            get {
                return _counterCostCenter;
            }
            set {
                SetPropertyField(ref _counterCostCenter, value, "CounterCostCenter");

                // Only null is checked here too, so an empty Hashcode on the counter cost center
                // is copied as it is.
                if (_counterCostCenter != null) {
                    CounterCostCenterHashcode = _counterCostCenter.Hashcode;
                } else {
                    CounterCostCenterHashcode = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the collection of assigned required document definition groups
        /// </summary>
        [StorableProperty(
            Type = StorableProperty.StorableType.Collection,
            CollectionType = StorableProperty.CollectionDataType.ManyToMany,
            TableName = "articlegrouprequireddocumentdefinitiongroup",
            ChildColumnOverrideName = "RequiredDocumentDefinitionGroupHashcode")]
        public List<ArticleGroupRequiredDocumentDefinitionGroup> ArticleGroupRequiredDocumentDefinitionGroups { get; set; } = new List<ArticleGroupRequiredDocumentDefinitionGroup>();

        /// <summary>
        /// Has no StorableProperty attribute, unlike the link list above.
        /// </summary>
        public List<Generic.PropertyGroup> AssignedGenericPropertyGroups { get; set; } = new List<Generic.PropertyGroup>();

        public ArticleGroup()
        {
            // Tags new instances as article groups for both history tracking and ownership.
            HistoryParticipatorType = HistoryParticipatorType.ArticleGroup;
            OwnerType = OwnerType.ArticleGroup;
        }

        /// <summary>
        /// Clones this instance into the given <code>ArticleGroup</code>
        /// </summary>
        public void Clone(ref ArticleGroup clonedGroup) {
            // Hashcode is not copied, so clonedGroup must already have its own Hashcode before
            // this call. The new links below read clonedGroup.Hashcode. Account and cost center
            // objects are shared by reference, not copied, and each assignment runs the target's
            // setter, so its hashcode mirrors update too.
            clonedGroup.ArticleType = ArticleType;
            clonedGroup.Parent = Parent;
            clonedGroup.ParentHashcode = ParentHashcode;
            clonedGroup.Name = Name;
            clonedGroup.MaximumDiscount = MaximumDiscount;
            clonedGroup.TransferToBelvidorOthers = TransferToBelvidorOthers;
            clonedGroup.NationalIncomeAccount = NationalIncomeAccount;
            clonedGroup.InternationalIncomeAccount = InternationalIncomeAccount;
            clonedGroup.EconomicUnionIncomeAccount = EconomicUnionIncomeAccount;
            clonedGroup.FiscalUnityIncomeAccount = FiscalUnityIncomeAccount;
            clonedGroup.CostCenter = CostCenter;
            clonedGroup.CounterCostCenter = CounterCostCenter;

            // An empty source list leaves the target's required document definition group links
            // untouched.
            if (ArticleGroupRequiredDocumentDefinitionGroups.Count > 0)
            {
                List<ArticleGroupRequiredDocumentDefinitionGroup> list = new List<ArticleGroupRequiredDocumentDefinitionGroup>();

                // Each source link gives one new link that keeps the source's
                // RequiredDocumentDefinitionGroupHashcode but points at the clone. For example,
                // three source links make three new links, each handed to
                // StoringProcessor.HandleStorable and added to the global collection in that
                // order.
                for (int i = 0; i < ArticleGroupRequiredDocumentDefinitionGroups.Count; i++)
                {
                    ArticleGroupRequiredDocumentDefinitionGroup artGrpReqDefGrp = new ArticleGroupRequiredDocumentDefinitionGroup
                        {
                            RequiredDocumentDefinitionGroupHashcode = ArticleGroupRequiredDocumentDefinitionGroups[i]
                                .RequiredDocumentDefinitionGroupHashcode,
                        ArticleGroupHashcode = clonedGroup.Hashcode,
                        IsLoaded = true,
                        IsStored = false,
                        HasChanged = false
                    };
                    list.Add(artGrpReqDefGrp);
                    StoringProcessor.HandleStorable(artGrpReqDefGrp);

                    DataCollection.CurrentInstance.ArticleGroupRequiredDocumentDefinitionGroups.Add(artGrpReqDefGrp);
                }

                // The clone's old link list is replaced as a whole, not merged, whenever the
                // source has at least one link.
                clonedGroup.ArticleGroupRequiredDocumentDefinitionGroups = list;
            }
            // Assigns the same list instance, so later changes to either group's
            // AssignedGenericPropertyGroups show up in both.
            clonedGroup.AssignedGenericPropertyGroups = AssignedGenericPropertyGroups;
        }

        override public string ToString() {
            // Returns Name as it is, so a group with no name gives null.
            return Name;
        }

        int IComparable.CompareTo(object obj) {
            // A non-ArticleGroup argument throws InvalidCastException. A null argument fails with
            // NullReferenceException when SortNumber is read.
            ArticleGroup group = ((ArticleGroup)obj);

            // SortNumber decides first. For example, 2 against 5 gives a negative result and the
            // name is never checked.
            int result = SortNumber.CompareTo(group.SortNumber);

            if (result != 0) {
                return result;
            }

            // Reached only on equal sort numbers. It uses string.Compare with no options, so the
            // comparison is culture-sensitive and case-sensitive.
            return string.Compare(Name, group.Name);
        }
    }
}
