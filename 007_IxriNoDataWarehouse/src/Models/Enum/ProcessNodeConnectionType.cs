/*
 * Lists the kinds of connection a process node can have, as shared instances numbered 0 to 9 with
 * Undefined at 0.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ProcessNodeConnectionType : TranslatableEnum
    {
        public static ProcessNodeConnectionType Undefined = new ProcessNodeConnectionType { NumericValue = 0, TranslationKey = "ProcessNodeConnectionTypeUndefined"};
        /// <summary>
        /// Revision comes first here at 1, whereas PositionNodeConnectionType gives it 3. Map
        /// between the two types by member, not by number.
        /// </summary>
        public static ProcessNodeConnectionType Revision = new ProcessNodeConnectionType { NumericValue = 1, TranslationKey = "ProcessNodeConnectionTypeRevision"};
        public static ProcessNodeConnectionType Order = new ProcessNodeConnectionType { NumericValue = 2, TranslationKey = "ProcessNodeConnectionTypeOrder"};
        public static ProcessNodeConnectionType FollowUp = new ProcessNodeConnectionType { NumericValue = 3, TranslationKey = "ProcessNodeConnectionTypeFollowUp"};
        public static ProcessNodeConnectionType WarrantyServiceForSupplier = new ProcessNodeConnectionType { NumericValue = 4, TranslationKey = "ProcessNodeConnectionTypeWarrantyServiceForSupplier" };
        /// <summary>
        /// From Invoice on, translation keys drop the ProcessNodeConnectionType prefix.
        /// ProcurementList, DispatchList and PlanningStatus share their keys with the same-named
        /// PositionNodeConnectionType members, but sit at 6 to 8 here versus 4 to 6 there.
        /// </summary>
        public static ProcessNodeConnectionType Invoice = new ProcessNodeConnectionType { NumericValue = 5, TranslationKey = "Invoice" };
        public static ProcessNodeConnectionType ProcurementList = new ProcessNodeConnectionType { NumericValue = 6, TranslationKey = "ProcurementList" };
        public static ProcessNodeConnectionType DispatchList = new ProcessNodeConnectionType { NumericValue = 7, TranslationKey = "DispatchList" };
        public static ProcessNodeConnectionType PlanningStatus = new ProcessNodeConnectionType { NumericValue = 8, TranslationKey = "PlanningStatus" };
        /// <summary>
        /// ConnectedByUser, at 9, has no counterpart in PositionNodeConnectionType.
        /// </summary>
        public static ProcessNodeConnectionType ConnectedByUser = new ProcessNodeConnectionType { NumericValue = 9, TranslationKey = "ConnectedByUser" };
    }
}
