/*
 * Serializable value pair that maps an owner type value to a template name, both kept as strings.
 */
using System;

namespace IxriNo.DataWarehouse.Models
{
    [Serializable]
    public struct OwnerTypeExportableTemplateName
    {
        public string OwnerTypeValue
        {
            get;
            set;
        }
        public string TemplateName
        {
            get;
            set;
        }
    }
}
