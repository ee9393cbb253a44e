using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// One finding of the process validation: its type, the message shown to the user, a hint how
    /// to solve it, and the positions and processes that caused it.
    /// </summary>
    public class ValidationError
    {
        public ValidationErrorType ValidationErrorType { get; set; }

        public string Description { get; set; }

        public string Help { get; set; }

        /// <summary>
        /// Starts empty, so validators can add the hashcodes of the offending positions one by one.
        /// </summary>
        public List<string> ErrorSourcePositionHashcodes { get; set; } = new List<string>();

        public List<string> ErrorSourceProcessHashcodes { get; set; } = new List<string>();
    }
}
