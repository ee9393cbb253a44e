/*
 * Tax with a name, key, description and decimal Value; because InternalValue is nullable, null and
 * 0 stay distinct.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class TaxDto : EntityDto
    {
        public string Name { get; set; }
        public string TaxKey { get; set; }
        public string Description { get; set; }
        public decimal Value { get; set; }
        public decimal? InternalValue { get; set; }
    }
}
