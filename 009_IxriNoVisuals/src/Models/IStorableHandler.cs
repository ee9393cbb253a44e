using System;
using System.Windows;
using System.Windows.Controls;

using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Models
{
    /// <summary>
    /// Base editor contract: Validate checks input, Save writes the form into the data object.
    /// </summary>
    public interface IStorableHandlerUserControl
    {
        bool Saved { get; }
        bool IsReadOnly { get; }

        /// <summary>
        /// Tab to show and object to select when the editor opens.
        /// </summary>
        object TabToOpen { get; set; }
        object ObjectToSelect { get; set; }

        /// <summary>
        /// The message tells the user why editing is off.
        /// </summary>
        void EnableReadOnlyForm(bool readOnly, string message);

        /// <summary>
        /// Prüfung der Benutzereingaben für mögliche Parameter Fehler.
        /// </summary>
        bool Validate();
        /// <summary>
        /// Speichern des aktuellen Formular Zustands im übergebenen Datenobjekt.
        /// </summary>
        bool Save();
    }
    public interface IStorableHandlerUserControl<T>: IStorableHandlerUserControl
    {
        void AugmentForm(T storable);
        T CurrentStorable { get; }
    }

    /// <summary>
    /// Editor shown as its own window; Closed fires when it closes.
    /// </summary>
    public interface IStorableHandler<T> : IStorableHandlerUserControl<T>, IWindow
    {
        event EventHandler Closed;
    }
}
