/*
 * Terms with a name and a text, identified by the inherited Hashcode.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class TermsDto : EntityDto
    {
        public string Name { get; set; }
        public string Text { get; set; }
    }
}
