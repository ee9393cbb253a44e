/*
 * Terms entry with SourceHashcode, Name and TaxKey; unlike TermsDto it has no Text property.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class TermsCopyDto : EntityDto
    {
        public string SourceHashcode { get; set; }
        public string Name { get; set; }
        public string TaxKey { get; set; }
    }
}
