/*
 * Same tax fields as TaxDto but without Description, plus SourceHashcode naming another record;
 * because InternalValue is nullable, "not set" stays distinct from zero.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class TaxCopyDto : EntityDto
    {
        public string SourceHashcode { get; set; }
        public string Name { get; set; }
        public string TaxKey { get; set; }
        public decimal Value { get; set; }
        public decimal? InternalValue { get; set; }
    }
}
