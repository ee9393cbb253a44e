/*
 * A stored project record whose fields map to columns of the projects table. Every setter goes
 * through SetPropertyField, and the base timestamps and deleted flag are re-exposed under the
 * column names declared on the class.
 */
using System;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// The flag names must match the ColumnOverrideName values on Created, Changed and IsDeleted
    /// below.
    /// </summary>
    [StorableClass(
        TableName = "projects",
        CreatedDateFlag = "DateCreated",
        ChangedDateFlag = "DateChanged",
        DeletedFlag = "Deleted"
    )]
    public class Project : StorableBaseNamed
	{
		#region INDIVIDUAL FIELDS
		private string _projectNumber;
		[StorableProperty]
		public string ProjectNumber
		{
			get { return _projectNumber; }
			set
			{
				SetPropertyField(ref _projectNumber, value, nameof(ProjectNumber));
			}
		}
		
		private string _description;
		[StorableProperty]
		public string Description
		{
			get { return _description; }
			set
			{
				SetPropertyField(ref _description, value, nameof(Description));
			}
		}
		
		private ProjectType _projectType;
        /// <summary>
        /// The override pins the column name to "ProjectType" regardless of how the property is
        /// mapped.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ProjectType")]
		public ProjectType ProjectType
		{
			get { return _projectType; }
			set
			{
				SetPropertyField(ref _projectType, value, nameof(ProjectType));
			}
		}
		
		private bool _activateReleaseWorkflowForStorageMonitors;
        [StorableProperty]
		public bool ActivateReleaseWorkflowForStorageMonitors
		{
			get { return _activateReleaseWorkflowForStorageMonitors; }
			set
			{
				SetPropertyField(ref _activateReleaseWorkflowForStorageMonitors, value, nameof(ActivateReleaseWorkflowForStorageMonitors));
			}
		}

        private string _popUp;
        [StorableProperty]
        public string PopUp
        {
            get { return _popUp; }
            set
            {
                SetPropertyField(ref _popUp, value, nameof(PopUp));
            }
        }

        /// <summary>
        /// `new` hides the base members so that a StorableProperty attribute with an explicit
        /// column can be attached. Reads and writes pass straight through to the base value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }
        #endregion

        /// <summary>
        /// Copies name, type, workflow flag, description and popup text into an existing instance.
        /// ProjectNumber and the timestamps are left untouched, so the copy keeps its own number
        /// and dates.
        /// </summary>
        public void Clone(ref Project clonedProject)
		{
			clonedProject.Name = Name;
			clonedProject.ProjectType = ProjectType;
			clonedProject.ActivateReleaseWorkflowForStorageMonitors = ActivateReleaseWorkflowForStorageMonitors;
			clonedProject.Description = Description;
            clonedProject.PopUp = PopUp;

		}
		
		
		
		/// <summary>
		/// Returns an unsaved project whose only value is a translated placeholder name.
		/// </summary>
		public static Project GetDummyProject(Configuration configuration)
		{
			return new Project
			{
				Name = configuration.TranslationCollection.GetTranslation("DummyProjectName")
			};
		}
	}
}
