/*
 * Title holding just a Name on top of the EntityDto base.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class TitleDto : EntityDto
    {
        public string Name { get; set; }
    }
}
