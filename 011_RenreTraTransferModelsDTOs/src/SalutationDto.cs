/*
 * A salutation entry holding only a name, without Import/Export attributes.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
	public class SalutationDto : EntityDto
    {
        public string Name { get; set; }
    }
}
