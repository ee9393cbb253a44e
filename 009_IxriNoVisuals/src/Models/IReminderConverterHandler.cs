/*
 * Window contract that is initialized with a source process and then exposes the resulting target
 * process and Saved.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Models
{
    public interface IReminderConverterHandler : IWindow
    {
        Process TargetProcess { get; }
        bool Saved { get; }

        void Initialize(DataCollection dataCollection, Process sourceProcess);
    }
}
