/*
 * Returns a new DeviceCheckProtocolHandler for a list of articles to validate and an optional
 * process hashcode. The private constructor leaves SingletonBase as the only way to get the
 * manager.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System.Collections.Generic;

namespace CyraRex.Handler
{
    public class DeviceCheckProtocolManager : SingletonBase<DeviceCheckProtocolManager>, IDeviceCheckProtocolManager
    {
        private DeviceCheckProtocolManager()
        {
        }

        public IStorableHandler<DeviceCheckProtocol> GetDeviceCheckHandler(DataCollection dataCollection, List<DeviceCheckArticle> articlesToValidate, string processHashcode = null)
        {
            return new DeviceCheckProtocolHandler(dataCollection, articlesToValidate, processHashcode);
        }
    }
}
