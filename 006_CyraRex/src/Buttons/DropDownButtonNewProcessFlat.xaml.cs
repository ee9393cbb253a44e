using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Buttons
{
    /// <summary>
    /// The new-process drop-down of the person and reminder windows: 009's small drop-down,
    /// opening the editor beside its owner.
    /// </summary>
    public partial class DropDownButtonNewProcessFlat : UserControl
    {
        public DropDownButtonNewProcessFlat()
        {
            InitializeComponent();
        }

        public RoutedEventHandler OnProcessCreated { get => Button.OnProcessCreated; set => Button.OnProcessCreated = value; }

        public void Initialize(Window owner, ThreadUtilities threadUtilities, DataCollection dataCollection)
        {
            Button.Initialize(owner, dataCollection);
        }

        public void Augment(Person person)
        {
            Button.Augment(person);
        }
    }
}
