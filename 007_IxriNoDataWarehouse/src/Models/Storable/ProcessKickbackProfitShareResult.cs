/*
 * Holds one kickback or profit-share result for a process and a partner person: the numeric type
 * and three net totals. Each of Process and Partner keeps an object reference next to its hashcode
 * string. Assigning the object through its setter rewrites the hashcode, while AugmentSubobjects
 * goes the other way and resolves the objects from stored hashcodes. The IExportable members
 * expose a translated export name and read properties by path for export.
 */
using System;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Models.Export;
using Attributes = IxriNo.Core.Storing.Attributes;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [Attributes.StorableClass (TableName = "processkickbackprofitshareresult")]
    public partial class ProcessKickbackProfitShareResult : Generator.StorableBase, ICloneable<ProcessKickbackProfitShareResult>, IExportable
    {
        /// <summary>
        /// Each of the two related objects has both a hashcode and an object field. The hashcode
        /// fields are what the setters below keep in step with the objects.
        /// </summary>
        private string _processHashcode;
        private Process _process;
        private int _kickbackProfitshareType;
        private string _partnerHashcode;
        private Person _partner;
        private decimal _totalNet;
        private decimal _totalKickbackableNet;
        private decimal _totalKickbackableNetContributionMargin;
        
        [Attributes.StorableProperty]
        public string ProcessHashcode
        {
            get { return _processHashcode; }
            set { this.SetPropertyField(ref _processHashcode, value); }
        }

        [Attributes.StorableProperty]
        public Process Process
        {
            get
            {
                return _process;
            }
            set
            {
                // The object field is assigned directly. Only the hashcode goes through
                // SetPropertyField, by way of the ProcessHashcode setter.
                _process = value;
                
                if (_process != null)
                {
                    ProcessHashcode = _process.Hashcode;
                }
                else
                {
                    // Assigning null clears the hashcode too, so a stale process reference cannot
                    // survive in storage.
                    ProcessHashcode = null;
                }
                
            }
        }

        [Attributes.StorableProperty]
        public int KickbackProfitshareType
        {
            get { return _kickbackProfitshareType; }
            set { this.SetPropertyField(ref _kickbackProfitshareType, value); }
        }

        [Attributes.StorableProperty]
        public string PartnerHashcode
        {
            get { return _partnerHashcode; }
            set { this.SetPropertyField(ref _partnerHashcode, value); }
        }

        [Attributes.StorableProperty]
        public Person Partner
        {
            get { return _partner; }
            set
            {
                
                // Same pattern as Process. A null partner sets PartnerHashcode to null, and
                // otherwise it copies the partner's Hashcode at the moment of assignment.
                _partner = value;

                if (_partner != null)
                {
                    PartnerHashcode = _partner.Hashcode;
                }
                else
                {
                    PartnerHashcode = null;
                }
                
                
            }
        }

        [Attributes.StorableProperty]
        public decimal TotalNet
        {
            get { return _totalNet; }
            set { this.SetPropertyField(ref _totalNet, value); }
        }

        [Attributes.StorableProperty]
        public decimal TotalKickbackableNet
        {
            get { return _totalKickbackableNet; }
            set { this.SetPropertyField(ref _totalKickbackableNet, value); }
        }

        [Attributes.StorableProperty]
        public decimal TotalKickbackableNetContributionMargin
        {
            get { return _totalKickbackableNetContributionMargin; }
            set { this.SetPropertyField(ref _totalKickbackableNetContributionMargin, value); }
        }

        public string TotalNetColumn
        {
            // Uses the "N2" format with the current culture. For example, 1234.5 prints as
            // "1,234.50" under an English culture.
            get { return TotalNet.ToString("N2"); }
        }
        
        /// <summary>
        /// Resolves the two objects from the stored hashcodes, so it must run after ProcessHashcode
        /// and PartnerHashcode are loaded.
        /// </summary>
        public void AugmentSubobjects(DataCollection dataCollection)
        {
            // Writes the fields directly and skips the setters, so the hashcodes already loaded
            // are not overwritten from the looked-up objects.
            _process = dataCollection.GetProcess(ProcessHashcode);
            _partner = dataCollection.GetPerson(PartnerHashcode, true);
        }

        /// <summary>
        /// Copies type, partner and totals; the target keeps its own hashcode and process.
        /// </summary>
        public void Clone(ref ProcessKickbackProfitShareResult clonedObject)
        {
            clonedObject.KickbackProfitshareType = KickbackProfitshareType;
            // Assigning through the Partner setter also sets the target's PartnerHashcode from the
            // partner.
            clonedObject.Partner = Partner;
            clonedObject.TotalNet = TotalNet;
            clonedObject.TotalKickbackableNet = TotalKickbackableNet;
            clonedObject.TotalKickbackableNetContributionMargin = TotalKickbackableNetContributionMargin;
        }

        #region IExportable

        /// <summary>
        /// Looks up the translation on every read, through the current DataCollection instance's
        /// configuration.
        /// </summary>
        public string ExportName => DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ProcessKickbackProfitShareResult");

        public object GetProperty(string key)
        {
            // The key is passed on as a property path and resolved against this object.
            return IxriNo.Core.Storing.Controller.Extensions.GetPropertyByPath(this, key);
        }

        public string GetUniqueListStringProperty(string key, System.Collections.Generic.List<IExportable> exportables)
        {
            return string.Empty;
        }

        #endregion
    }
}
