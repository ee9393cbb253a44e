/*
 * Two combo-box property attributes fix their owner type and supply, on demand, the current data
 * collection's bank accounts or dunning settings, sorted by name and typed as IStorableBase.
 */
using System.Linq;

using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.STM.DynamicConfiguration
{
    public class BankAccountPropertyAttribute : ComboBoxPropertyAttribute
    {
        public BankAccountPropertyAttribute(string label) : base(label)
        {
            OwnerType = OwnerType.BankAccount;
            // The lambda runs each time the options are requested, so it lists the collection as
            // it is at that moment.
            GetStorables = () => DataCollection.CurrentInstance.BankAccounts.OrderBy(ba => ba.Name).Cast<IStorableBase>().ToList();
        }
    }

    public class DunningSettingPropertyAttribute : ComboBoxPropertyAttribute
    {
        public DunningSettingPropertyAttribute(string label) : base(label)
        {
            OwnerType = OwnerType.DunningSetting;
            GetStorables = () => DataCollection.CurrentInstance.DunningSettings.OrderBy(d => d.Name).Cast<IStorableBase>().ToList();
        }
    }
}
