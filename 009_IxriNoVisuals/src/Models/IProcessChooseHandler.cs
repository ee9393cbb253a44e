using System;
using System.Windows.Controls;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Models
{
    /// <summary>
    /// Dialog contract for picking one process.
    /// </summary>
    public interface IProcessChooseHandler
    {
        bool Saved { get; }
        Process SelectedItem { get; }

        System.Windows.Window Owner { get; set; }
        Func<Process, bool> LambdaFilter { get; set; }
        /// <summary>
        /// The filter grid is exposed so callers can add their own filter controls.
        /// </summary>
        Grid FilterGridProperty { get; }

        /// <summary>
        /// Anwenden der eingegebenen Filter Kriterien und neu Befüllen der DataGrids.
        /// </summary>
        void Filter();
        bool? ShowDialog();
    }
}
