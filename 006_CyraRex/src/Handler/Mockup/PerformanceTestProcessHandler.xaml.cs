/*
 * Shows a window that, when given a Process, loads that process's data and then puts its
 * identifier into the Identifier label.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Handler.Mockup
{
    /// <summary>
    /// Interaktionslogik für PerformanceTestProcessHandler.xaml
    /// </summary>
    public partial class PerformanceTestProcessHandler : Window
    {
        public PerformanceTestProcessHandler()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The process is not checked, so a null argument throws at the Load call before any label
        /// is set.
        /// </summary>
        public PerformanceTestProcessHandler(Process process)
        {
            this.InitializeComponent();
            process.Load(true, true, true, true, true, true, true, true, true, false, true);
            this.Identifier.Content = process.Identifier;
        }
    }
}
