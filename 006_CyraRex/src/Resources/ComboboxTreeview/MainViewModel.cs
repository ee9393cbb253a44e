using System.Collections.ObjectModel;

namespace CyraRex.Resources.ComboboxTreeview
{
    /// <summary>
    /// DataContext of the tree combo box: the top items of the hierarchy it shows.
    /// </summary>
    public class MainViewModel
    {
        #region Properties

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        #endregion
    }
}
