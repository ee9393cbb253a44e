/*
 * A project type as copied onto a project and referenced by ProcessProjectDto.ProcessProjectType,
 * keeping its name and its source's hashcode.
 */
using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class ProcessProjectTypeCopyDto : EntityDto
    {
        [Import]
        [Export]
        public string Name { get; set; }

        /// <summary>
        /// Hashcode source designation copy
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string SourceHashcode { get; set; }
    }
}
