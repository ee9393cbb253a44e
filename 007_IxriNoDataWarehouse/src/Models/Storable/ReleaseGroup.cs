/*
 * Defines a stored release group: a named pricing group with price per day, rent-free days,
 * abbreviation and a linked article summary. A non-empty PersonHashcode marks a person-specific
 * variant. GetReleaseGroupForPerson looks up such a variant by the same Name in DataCollection and
 * returns either this group or an adjusted copy of the variant. DeviceMovement uses that result to
 * price rent.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    using Core.Storing;
    using Core.Storing.Attributes;
    using IxriNo.DataWarehouse.Controller;

    [StorableClass(TableName = "releasegroups")]
    public class ReleaseGroup : StorableBase, IComparable, ICloneable<ReleaseGroup>
    {
        private string _name;
        private string _personHashcode;
        private ArticleSummary _articleSummary;
        private decimal _pricePerDay;
        private int _rentFreeDays;
        private string _abbreviation;

        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value); }
        }

        [StorableProperty]
        public string PersonHashcode
        {
            get { return _personHashcode; }
            set { SetPropertyField(ref _personHashcode, value); }
        }

        /// <summary>
        /// Stored as a single link in the column "ArticleHashcode", not under the property name.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.SingleLink, ColumnOverrideName = "ArticleHashcode")]
        public ArticleSummary ArticleSummary
        {
            get { return _articleSummary; }
            set { SetPropertyField(ref _articleSummary, value); }
        }

        [StorableProperty]
        public decimal PricePerDay
        {
            get
            {
                return _pricePerDay;
            }
            set { SetPropertyField(ref _pricePerDay, value); }
        }

        [StorableProperty]
        public int RentFreeDays
        {
            get
            {
                return _rentFreeDays;
            }
            set { SetPropertyField(ref _rentFreeDays, value); }
        }

        [StorableProperty]
        public string Abbreviation
        {
            get
            {
                return _abbreviation;
            }
            set { SetPropertyField(ref _abbreviation, value); }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Orders by Name. A null argument is compared as a null string.
        /// </summary>
        public int CompareTo(object obj)
        {
            return string.Compare(ToString(), obj?.ToString());
        }

        /// <summary>
        /// Copying is delegated entirely to GenericCloneController.
        /// </summary>
        public void Clone(ref ReleaseGroup clonedObject)
        {
            GenericCloneController.Clone(this, clonedObject);
        }

        /// <summary>
        /// A null or empty hashcode skips the search. Otherwise the first group in DataCollection
        /// with both the same PersonHashcode and the same Name is taken, so person variants must
        /// carry exactly the general group's Name.
        /// </summary>
        public ReleaseGroup GetReleaseGroupForPerson(string personHashcode)
        {
            ReleaseGroup releaseGroup = null;
            if (!String.IsNullOrEmpty(personHashcode))
                releaseGroup = DataCollection.CurrentInstance.ReleaseGroups.Where(r => r.PersonHashcode == personHashcode && r.Name == this.Name).FirstOrDefault();

            if (releaseGroup == null)
            {
                // With no match, this instance itself is returned rather than a copy, so changes
                // to the result affect this group.
                releaseGroup = this;
            }
            else
            {
                // Writes this group's ArticleSummary and Abbreviation onto a copy of the
                // customer-specific instance held in the collection.
                ReleaseGroup copy = new ReleaseGroup();
                // After this step releaseGroup refers to the fresh copy, not to the instance held
                // in the collection.
                releaseGroup.Clone(ref copy);
                releaseGroup = copy;
                releaseGroup.ArticleSummary = this.ArticleSummary;
                releaseGroup.Abbreviation = this.Abbreviation;
            }
            return releaseGroup;
        }

    }
}
