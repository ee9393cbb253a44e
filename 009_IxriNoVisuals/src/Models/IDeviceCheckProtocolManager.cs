/*
 * Creates an editor for a device check protocol over the given articles, tied to a process by its
 * hash code string.
 */
using System.Collections.Generic;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Models
{
    public interface IDeviceCheckProtocolManager
    {
        IStorableHandler<DeviceCheckProtocol> GetDeviceCheckHandler(DataCollection dataCollection, List<DeviceCheckArticle> articlesToValidate, string processHashcode);
    }
}
