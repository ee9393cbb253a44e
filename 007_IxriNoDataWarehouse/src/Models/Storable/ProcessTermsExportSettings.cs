/*
 * Stores rules that redirect a process from one owner to another: for a given owner type, a source
 * owner hashcode is mapped to a target owner hashcode, optionally narrowed by target process type
 * and variation. DefinitionReadDataReader fills an instance from one row, setting OwnerType before
 * it resolves owner objects through DataCollection.CurrentInstance, and it resolves them only for
 * payments. GetObjectForType looks up the rule for a process's payment, falling back through three
 * match levels, and returns either the target payment or the process's own payment. The
 * SourceOwner and TargetOwner setters keep the persisted hashcode columns in step with the owner
 * objects.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "sys_processtermsexportsettings", DeletedFlag = "Deleted")]
    public class ProcessTermsExportSettings : StorableBase
    {
        private OwnerType _ownerType;
        private string _sourceOwnerHashcode;
        /// <summary>
        /// Not persisted; only SourceOwnerHashcode is stored. The field holds whatever object was
        /// last assigned, including non-storable ones.
        /// </summary>
        private object _sourceOwner;
        private string _targetOwnerHashcode;
        private object _targetOwner;
        private ProcessType _targetProcessType;
        private ProcessVariation _targetProcessVariation;

        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType { get { return _ownerType; } set { SetPropertyField(ref _ownerType, value); } }

        [StorableProperty]
        public string SourceOwnerHashcode { get { return _sourceOwnerHashcode; } set { SetPropertyField(ref _sourceOwnerHashcode, value); } }

        /// <summary>
        /// Assigning an owner also rewrites SourceOwnerHashcode. It takes the owner's Hashcode when
        /// the owner is an IStorableBase with a non-empty Hashcode, and null otherwise. So an
        /// unsaved or non-storable owner clears the stored link.
        /// </summary>
        public object SourceOwner
        {
            get { return _sourceOwner; }
            set
            {
                _sourceOwner = value;

                if (_sourceOwner != null && _sourceOwner is IStorableBase && (!string.IsNullOrEmpty(((IStorableBase)_sourceOwner).Hashcode)))
                    SourceOwnerHashcode = ((IStorableBase)_sourceOwner).Hashcode;
                else
                    SourceOwnerHashcode = null;
            }
        }

        [StorableProperty]
        public string TargetOwnerHashcode { get { return _targetOwnerHashcode; } set { SetPropertyField(ref _targetOwnerHashcode, value); } }

        /// <summary>
        /// Keeps TargetOwnerHashcode in step with the assigned object, using the same rules as
        /// SourceOwner.
        /// </summary>
        public object TargetOwner
        {
            get { return _targetOwner; }
            set
            {
                _targetOwner = value;

                if (_targetOwner != null && _targetOwner is IStorableBase && (!string.IsNullOrEmpty(((IStorableBase)_targetOwner).Hashcode)))
                    TargetOwnerHashcode = ((IStorableBase)_targetOwner).Hashcode;
                else
                    TargetOwnerHashcode = null;
            }
        }

        [StorableProperty(ColumnOverrideName = "TargetProcessType")]
        public ProcessType TargetProcessType { get { return _targetProcessType; } set { SetPropertyField(ref _targetProcessType, value); } }

        [StorableProperty(ColumnOverrideName = "TargetProcessVariation")]
        public ProcessVariation TargetProcessVariation { get { return _targetProcessVariation; } set { SetPropertyField(ref _targetProcessVariation, value); } }


        /// <summary>
        /// Exposes the base IsDeleted flag with a mapping to the Deleted column, which is the
        /// DeletedFlag of the class attribute.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }


        /// <summary>
        /// Copies the rule fields but not Hashcode, audit fields or IsDeleted, so the clone is a
        /// new record. Owners are assigned last, then both hashcodes are copied so the links
        /// are kept even when an owner object was not resolved.
        /// </summary>
        public void Clone(ref ProcessTermsExportSettings clonedSettings)
        {
            clonedSettings.OwnerType = OwnerType;
            clonedSettings.TargetProcessType = TargetProcessType;
            clonedSettings.TargetProcessVariation = TargetProcessVariation;
            clonedSettings.SourceOwner = SourceOwner;
            clonedSettings.SourceOwnerHashcode = SourceOwnerHashcode;
            clonedSettings.TargetOwner = TargetOwner;
            clonedSettings.TargetOwnerHashcode = TargetOwnerHashcode;
        }


        /// <summary>
        /// Reads in a fixed order. OwnerType must be set before the owner lookups, because both
        /// lookups test it.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, Database client, ProcessTermsExportSettings processTermsExportSettings,  IDataReader reader)
        {
            processTermsExportSettings.Hashcode = ReaderConversion.ToString(reader, "Hashcode");

            var ownerType = ReaderConversion.ToInt32(reader, "OwnerType");
            // A value of zero or below leaves OwnerType as it was on the instance passed in; the
            // same applies to the two process fields below.
            if (ownerType > 0)
                processTermsExportSettings.OwnerType = OwnerType.GetType(ownerType);


            var targetProcessType = ReaderConversion.ToInt32(reader, "TargetProcessType");
            if (targetProcessType > 0)
                processTermsExportSettings.TargetProcessType = Enum.ProcessType.GetObject(targetProcessType);

            var targetProcessVariation = ReaderConversion.ToInt32(reader, "TargetProcessVariation");
            if (targetProcessVariation > 0)
                processTermsExportSettings.TargetProcessVariation = Enum.ProcessVariation.GetObject(targetProcessVariation);

            // The hashcode is assigned before the lookup so that it is kept when no owner object
            // is found.
            processTermsExportSettings.SourceOwnerHashcode = ReaderConversion.ToString(reader, "SourceOwnerHashcode");
            if (!string.IsNullOrEmpty(processTermsExportSettings.SourceOwnerHashcode) && processTermsExportSettings.OwnerType != null
                && DataCollection.CurrentInstance != null)
            {
                object ownerSource = null;

                // Only payment owners are resolved. For any other owner type, only the hashcode is
                // kept.
                if (processTermsExportSettings.OwnerType == OwnerType.Payment)
                    ownerSource = DataCollection.CurrentInstance.GetPayment(processTermsExportSettings.SourceOwnerHashcode);

                // Assigning only a non-null owner matters here: assigning null through the setter
                // would wipe the hashcode read just above.
                if (ownerSource != null)
                    processTermsExportSettings.SourceOwner = ownerSource;
            }

            processTermsExportSettings.TargetOwnerHashcode = ReaderConversion.ToString(reader, "TargetOwnerHashcode");
            if (!string.IsNullOrEmpty(processTermsExportSettings.TargetOwnerHashcode) && processTermsExportSettings.OwnerType != null
                && DataCollection.CurrentInstance != null)
            {
                object ownerTarget = null;

                if (processTermsExportSettings.OwnerType == OwnerType.Payment)
                    ownerTarget = DataCollection.CurrentInstance.GetPayment(processTermsExportSettings.TargetOwnerHashcode);

                if (ownerTarget != null)
                    processTermsExportSettings.TargetOwner = ownerTarget;
            }

            // Audit and deletion fields come last. They do not depend on the owner resolution.
            processTermsExportSettings.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            processTermsExportSettings.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            processTermsExportSettings.Created = ReaderConversion.ToDateTime(reader, "Created");
            processTermsExportSettings.Changed = ReaderConversion.ToDateTime(reader, "Changed");
            processTermsExportSettings.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
        }

        /// <summary>
        /// Returns null for any owner type other than Payment.
        /// </summary>
        public static object GetObjectForType(DataCollection dataCollection, OwnerType ownerType, Process process)
        {
            object objectToReturn = null;

            if (ownerType == OwnerType.Payment)
            {
                // Rules are narrowed to the requested owner type first. Each fallback below then
                // searches only this list.
                var processTermsExportSettings = dataCollection.ProcessTermsExportSettings.Where(ptes => ptes.OwnerType == ownerType).ToList();

                var ownerSourceHashcode = process.Payment.SourceHashcode;

                // Three passes in decreasing precision: type plus variation, then type only, then
                // variation only. Each pass also requires the rule's source hashcode to equal the
                // payment's SourceHashcode. For a process of type A, variation V and source S,
                // with rules {A, W, S} and {B, V, S}, the first pass finds nothing and the second
                // pass picks {A, W, S}. Within a pass, the first rule in collection order wins.
                var settings = processTermsExportSettings.FirstOrDefault(ptes => ptes.TargetProcessType == process.ProcessType && ptes.TargetProcessVariation == process.ProcessVariation
                && ptes.SourceOwnerHashcode == ownerSourceHashcode);

                if (settings == null)  
                    settings = processTermsExportSettings.FirstOrDefault(ptes => ptes.TargetProcessType == process.ProcessType && ptes.SourceOwnerHashcode == ownerSourceHashcode);

                if (settings == null) 
                    settings = processTermsExportSettings.FirstOrDefault(ptes => ptes.TargetProcessVariation == process.ProcessVariation && ptes.SourceOwnerHashcode == ownerSourceHashcode);

                // With no matching rule, the process's own payment is returned unchanged.
                if (settings != null)
                    objectToReturn = dataCollection.GetPayment(settings.TargetOwnerHashcode);
                else
                    objectToReturn = process.Payment;
            }

            return objectToReturn;
        }
    }
}
