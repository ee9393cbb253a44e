/*
 * Link row in processuser that ties a process and a process project, both given by hashcode, to a
 * PersonUser and an additional PersonUserGroup. The user and the group are held as objects tagged
 * for storage. The instance can copy its values into another instance through the generic clone
 * controller.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "processuser")]
    public class ProcessUser : StorableBase, ICloneable<ProcessUser>
    {
        private string _processHashcode;
        private string _processProjectHashcode;

        private PersonUser _user;

        private PersonUserGroup _additionalUserGroup;

        [StorableProperty]
        public string ProcessHashcode
        {
            get => _processHashcode;
            set => SetPropertyField(ref _processHashcode, value);
        }

        [StorableProperty]
        public string ProcessProjectHashcode
        {
            get => _processProjectHashcode;
            set => SetPropertyField(ref _processProjectHashcode, value);
        }

        [StorableProperty]
        public PersonUser User
        {
            get => _user;
            set => SetPropertyField(ref _user, value);
        }

        [StorableProperty]
        public PersonUserGroup AdditionalUserGroup
        {
            get => _additionalUserGroup;
            set => SetPropertyField(ref _additionalUserGroup, value);
        }

        /// <summary>
        /// The target must already exist. This method passes clonedObject to
        /// GenericCloneController.Clone and never reassigns it, so the ref parameter comes back as
        /// the same instance.
        /// </summary>
        public void Clone(ref ProcessUser clonedObject)
        {
            GenericCloneController.Clone(this, clonedObject);
        }
    }
}
