/*
 * Lists the kinds of connection a position node can have, as shared instances numbered 0 to 6 with
 * Undefined at 0.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class PositionNodeConnectionType : TranslatableEnum
    {
        public static PositionNodeConnectionType Undefined = new PositionNodeConnectionType { NumericValue = 0, TranslationKey = "PositionNodeConnectionTypeUndefined"};
        /// <summary>
        /// These numbers differ from ProcessNodeConnectionType for members of the same name: Order
        /// is 1 here but 2 there, FollowUp is 2 versus 3, and Revision is 3 versus 1. Values
        /// therefore can't be carried across by number.
        /// </summary>
        public static PositionNodeConnectionType Order = new PositionNodeConnectionType { NumericValue = 1, TranslationKey = "PositionNodeConnectionTypeOrder"};
        public static PositionNodeConnectionType FollowUp = new PositionNodeConnectionType { NumericValue = 2, TranslationKey = "PositionNodeConnectionTypeFollowUp"};
		public static PositionNodeConnectionType Revision = new PositionNodeConnectionType { NumericValue = 3, TranslationKey = "PositionNodeConnectionTypeRevision"};
        /// <summary>
        /// The last three members use translation keys without the type prefix.
        /// ProcessNodeConnectionType uses the same keys for its members of these names.
        /// </summary>
        public static PositionNodeConnectionType ProcurementList = new PositionNodeConnectionType { NumericValue = 4, TranslationKey = "ProcurementList"};
        public static PositionNodeConnectionType DispatchList = new PositionNodeConnectionType { NumericValue = 5, TranslationKey = "DispatchList" };
        public static PositionNodeConnectionType PlanningStatus = new PositionNodeConnectionType { NumericValue = 6, TranslationKey = "PlanningStatus" };
    }
}
