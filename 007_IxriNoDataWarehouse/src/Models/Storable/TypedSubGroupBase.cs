/*
 * Adds a parent object of the same concrete type, enforced by the self-referencing constraint, and
 * keeps the inherited ParentPositionSubGroupHashcode matching that parent.
 */
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Xml.Serialization;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class TypedSubGroupBase<TSelf>: SubGroupBase where TSelf: TypedSubGroupBase<TSelf>
    {
        TSelf _parentPositionSubGroup;

        [StorableProperty]
        public TSelf ParentPositionSubGroup
        {
            get
            {
                return _parentPositionSubGroup;
            }

            set
            {
                SetPropertyField(ref _parentPositionSubGroup, value, "ParentPositionSubGroup");


                // Assigning parent P sets the hashcode to P.Hashcode; assigning null sets the
                // hashcode to null.
                if(_parentPositionSubGroup != null)
                {
                    ParentPositionSubGroupHashcode = _parentPositionSubGroup.Hashcode;
                }
                else
                {
                    ParentPositionSubGroupHashcode = null;
                }
            }
        }
    }
}
