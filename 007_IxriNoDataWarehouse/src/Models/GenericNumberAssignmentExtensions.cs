/*
 * Lets a set of number assignments be queried with extension-method syntax; both overloads pass
 * their arguments on unchanged to the static lookups of GenericNumberAssignment and return their
 * result as is.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// The number sequence lookups of GenericNumberAssignment, called on a set of assignments
    /// such as DataCollection.GenericNumberAssignments.
    /// </summary>
    public static class GenericNumberAssignmentExtensions
    {
        /// <summary>
        /// Forwards target type and client; a call that leaves out the client passes null on.
        /// </summary>
        public static GenericNumber GetGenericNumber(this IEnumerable<GenericNumberAssignment> genericNumberAssignments, GenericNumberTargetType targetType, Client client = null)
        {
            return GenericNumberAssignment.GetGenericNumber(genericNumberAssignments, targetType, client);
        }

        /// <summary>
        /// Forwards client, process type and variation, in a different order.
        /// </summary>
        public static GenericNumber GetGenericNumber(this IEnumerable<GenericNumberAssignment> genericNumberAssignments, Client client, ProcessType processType, ProcessVariation processVariation)
        {
            return GenericNumberAssignment.GetGenericNumber(genericNumberAssignments, client, processType, processVariation);
        }
    }
}
