/*
 * Wraps a transport object as a selectable hierarchical item and reads its Identifier and Name
 * from whichever transport type the content is. Only IsSelected raises change notification.
 */
using System.ComponentModel;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Wpf.Task.Position
{
    public class CloneUserControlEntry : HierarchicalContentItem<object>, ISelectable, INotifyPropertyChanged
    {
        #region Field
        private bool _isSelected;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Always the class name, whatever the content.
        /// </summary>
        public string ExportName => nameof(CloneUserControlEntry);
        /// <summary>
        /// Content types are checked in order; positions use the barcode of their article summary,
        /// or null when there is no summary. Any other content gives an empty string, and the
        /// setter discards values.
        /// </summary>
        public string Identifier
        {
            get
            {
                if (Content is TransportProcess) return (Content as TransportProcess).Identifier;
                if (Content is TransportShipment) return (Content as TransportShipment).Identifier;
                if (Content is TransportPackage) return (Content as TransportPackage).Identifier;
                if (Content is TransportPosition) return (Content as TransportPosition).ArticleSummary?.GetBarcode();
                return string.Empty;
            }
            set { /* Nothing to do*/ }
        }

        /// <summary>
        /// Processes have no branch here, so they get an empty name; the setter discards values.
        /// </summary>
        public string Name
        {
            get
            {
                if (Content is TransportShipment) return (Content as TransportShipment).Name;
                if (Content is TransportPackage) return (Content as TransportPackageTemplate).Name;
                if (Content is TransportPosition) return (Content as TransportPosition).ArticleSummary?.Name;
                return string.Empty;
            }
            set { /*Nothing to do*/ }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            // Notifies only when the value actually changes.
            set { if (_isSelected != value) { _isSelected = value; NotifyPropertyChanged(nameof(IsSelected)); } }
        }

        public bool IsSelectable { get; set; }
    }
}
