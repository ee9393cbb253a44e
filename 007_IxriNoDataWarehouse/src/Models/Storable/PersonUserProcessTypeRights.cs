/*
 * Serializable set of per-user flags, one for each kind of process, that are turned into a list of
 * ProcessType values. Setting All to true switches every individual flag on, while setting it to
 * false only clears All. GetAllowedProcessTypes checks each flag against a candidate list, either
 * passed in or taken from every ProcessType. It returns the matches in a fixed order.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [Serializable]
    public class PersonUserProcessTypeRights
    {
        private bool _all = false;

        /// <summary>
        /// All is stored separately and never recomputed. After All = true followed by Rental =
        /// false, All still reads true. Setting All to false leaves the individual flags as they
        /// were.
        /// </summary>
        public bool All { get => _all; set 
            { 
                if(value)
                    SetAll();

                _all = value;
            } }
        public bool Rental { get; set; }
        public bool Installation { get; set; }
        public bool Manufacturing { get; set; }
        public bool Selling { get; set; }
        public bool ShortSelling { get; set; }
        public bool RentFromSupplier { get; set; }
        public bool PurchaseFromSupplier { get; set; }
        public bool Service { get; set; }
        public bool Absence { get; set; }
        public bool Letter { get; set; }

        /// <summary>
        /// Sets the ten individual flags only; _all is not touched.
        /// </summary>
        public void SetAll()
        {
            Rental = true;
            Installation = true;
            Manufacturing = true;
            Selling = true;
            ShortSelling = true;
            RentFromSupplier = true;
            PurchaseFromSupplier = true;
            Service = true;
            Absence = true;
            Letter = true;
        }

        /// <summary>
        /// Example: with Rental and Service true, preFiltered = [RentalProcess, PurchaseProcess]
        /// and includeUndefined true, the result is [Undefined, RentalProcess]. Service is dropped
        /// because ServiceProcess is not in preFiltered. The passed list is only read.
        /// </summary>
        public List<ProcessType> GetAllowedProcessTypes(bool includeUndefined = true, List<ProcessType> preFiltered = null)
        {
            // A null candidate list means every ProcessType known to
            // StaticTranslatableEnumCollection.
            if(preFiltered == null)
                preFiltered = StaticTranslatableEnumCollection<ProcessType>.GetObjects();

            List<ProcessType> processTypes = new List<ProcessType>();

            // Undefined is added regardless of flags and of preFiltered.
            if(includeUndefined)
                processTypes.Add(ProcessType.Undefined);

            if (preFiltered.Contains(ProcessType.RentalProcess) && Rental)
                processTypes.Add(ProcessType.RentalProcess);
            if (preFiltered.Contains(ProcessType.InstallationProcess) && Installation)
                processTypes.Add(ProcessType.InstallationProcess);
            if (preFiltered.Contains(ProcessType.ManufacturingProcess) && Manufacturing)
                processTypes.Add(ProcessType.ManufacturingProcess);
            if (preFiltered.Contains(ProcessType.SellingProcess) && Selling)
                processTypes.Add(ProcessType.SellingProcess);
            // The flag names differ from the enum here: RentFromSupplier maps to CharterProcess
            // and PurchaseFromSupplier to PurchaseProcess.
            if (preFiltered.Contains(ProcessType.CharterProcess) && RentFromSupplier)
                processTypes.Add(ProcessType.CharterProcess);
            if (preFiltered.Contains(ProcessType.PurchaseProcess) && PurchaseFromSupplier)
                processTypes.Add(ProcessType.PurchaseProcess);
            if (preFiltered.Contains(ProcessType.ServiceProcess) && Service)
                processTypes.Add(ProcessType.ServiceProcess);
            if (preFiltered.Contains(ProcessType.AbsenceProcess) && Absence)
                processTypes.Add(ProcessType.AbsenceProcess);
            if (preFiltered.Contains(ProcessType.LetterProcess) && Letter)
                processTypes.Add(ProcessType.LetterProcess);

            return processTypes;
        }
    }
}
