/*
 * Records, for each parent Person, which address relation and which contact relation apply to a
 * given pair of ProcessType and ProcessVariation. The records are stored in the
 * persondefaultaddresses table with mapped timestamp and deleted columns. An owner's entries are
 * read from the in-memory DataCollection.CurrentInstance list. GetForProcess then picks the best
 * entry from such a list for a requested process, falling back from an exact match to a type-only
 * entry and then to a variation-only entry.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using System;
using System.Linq;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(TableName = "persondefaultaddresses", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class PersonDefaultAddress : StorableBase
    {
		#region Properties

		private Person _parent;
        [StorableProperty]
        public Person Parent
        {
            get { return this._parent; }
            set { this.SetPropertyField<Person>(ref _parent, value, "Parent"); }
        }

        private ProcessType _processType;
        [StorableProperty(ColumnOverrideName = "ProcessType")]
        public ProcessType ProcessType
        {
            get { return this._processType; }
            set { this.SetPropertyField<ProcessType>(ref _processType, value, "ProcessType"); }
        }

        private ProcessVariation _processVariation;
        [StorableProperty(ColumnOverrideName = "ProcessVariation")]
        public ProcessVariation ProcessVariation
        {
            get { return this._processVariation; }
            set { this.SetPropertyField<ProcessVariation>(ref _processVariation, value, "ProcessVariation"); }
        }

        private PersonAddressRelation _address;
        [StorableProperty]
        public PersonAddressRelation Address
        {
            get { return this._address; }
            set { this.SetPropertyField<PersonAddressRelation>(ref _address, value, "Address"); }
        }

        private PersonContactRelation _contact;
        [StorableProperty]
        public PersonContactRelation Contact
        {
            get { return this._contact; }
            set { this.SetPropertyField<PersonContactRelation>(ref _contact, value, "Contact"); }
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created { get { return base.Created; } set { base.Created = value; } }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed { get { return base.Changed; } set { base.Changed = value; } }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted { get { return base.IsDeleted; } set { base.IsDeleted = value; } }

        #endregion

		#region Code
		/// <summary>
		/// Copies only the two process keys into the supplied instance; Parent, Address and Contact
		/// stay as they already are on the target.
		/// </summary>
		public void Clone(ref PersonDefaultAddress clonedSettings)
        {
            clonedSettings.ProcessType = ProcessType;
            clonedSettings.ProcessVariation = ProcessVariation;
        }

        public static List<PersonDefaultAddress> LoadPersonDefaultAddressesForOwner(string ownerHashcode)
        {
            // Matches on the parent's Hashcode in the cached collection and skips deleted entries.
            // An entry with no parent matches only when ownerHashcode is null.
            return DataCollection.CurrentInstance.PersonDefaultAddresses.Where(P => P.Parent?.Hashcode == ownerHashcode && !P.IsDeleted).ToList();
        }

        /// <summary>
        /// Searches in three steps and stops at the first hit. In each step the first matching
        /// entry wins, so duplicates are resolved by list order. Returns null when nothing matches.
        /// </summary>
        public static PersonDefaultAddress GetForProcess(List<PersonDefaultAddress> list, ProcessType processType, ProcessVariation processVariation)
        {
            PersonDefaultAddress result = null;
            // Step one needs both keys and looks for an entry with exactly that type and that
            // variation. For a request of type T with variation V, an entry (T, V) wins over (T,
            // null), which wins over (null, V).
            if (processVariation != null && processType != null)
                result = list.FirstOrDefault(pda => pda.ProcessType == processType && pda.ProcessVariation == processVariation);

            // Step two is skipped for an Undefined type. It accepts an entry with the same type
            // whose variation is unset.
            if (result == null && processType != null && processType != ProcessType.Undefined)
                result = list.FirstOrDefault(pda => pda.ProcessType == processType && pda.ProcessVariation == null);

            // Step three is skipped for an Undefined variation. It accepts an entry with the same
            // variation whose type is unset.
            if (result == null && processVariation != null && processVariation != ProcessVariation.Undefined)
                result = list.FirstOrDefault(pda => pda.ProcessVariation == processVariation && pda.ProcessType == null);
            
            return result;
        }

		#endregion
	}
}
