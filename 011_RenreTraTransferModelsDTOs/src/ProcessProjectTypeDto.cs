/*
 * A project type that holds only a name, marked for both import and export.
 */
using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
	public class ProcessProjectTypeDto : EntityDto
    {
        /// <summary>
        /// name of process title
        /// </summary>
        [Import]
        [Export]
        public string Name { get; set; }
    }
}
