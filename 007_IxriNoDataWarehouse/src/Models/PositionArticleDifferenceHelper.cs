/*
 * Collects, for one position, the list of property values that differ between that position and an
 * article. The list is created empty so values can be added at once.
 */
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class PositionArticleDifferenceHelper
    {
        public PositionArticleDifferenceHelper()
        {
            PositionArticleDifferenceHelperValues = new List<PositionArticleDifferenceHelperValue>();
        }
        public Position Position { get; set; }
        public List<PositionArticleDifferenceHelperValue> PositionArticleDifferenceHelperValues { get; set; }
    }
}
