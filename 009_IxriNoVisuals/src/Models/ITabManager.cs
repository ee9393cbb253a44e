/*
 * Coordinates the main tabs: refreshing grids and filters, editing or selecting objects in an
 * owner window, renaming and closing layout documents, and re-rendering the main menu items. Most
 * operations address a tab either by TabManagerTabs value or by string id.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Models
{
    public interface ITabManager
    {
        void RefreshDataGrid(TabManagerTabs tab);
        void RefreshDataGrid(string tabId);

        /// <summary>
        /// Only the filter source also has a string-id overload, while RefreshFilter takes the enum
        /// value alone.
        /// </summary>
        void RefreshFilterSource(TabManagerTabs tab);

        void RefreshFilter(TabManagerTabs tab);
        void RefreshFilterSource(string tabId);

        void EditObject(Window owner, DataCollection dataCollection, object target);

        void EditObjectShowDialog(Window owner, DataCollection dataCollection, object target);

        void SelectObject(Window owner, DataCollection dataCollection, object target);

        void RenameLayoutDocument(TabManagerTabs tab, string title, bool rerenderMenuItems);
        void RenameLayoutDocument(string uid, string title, bool rerenderMenuItems);

        void CloseLayoutDocument(TabManagerTabs tab);

        void CloseLayoutDocument(string uid);

        void RerenderMainMenuItems();
    }
}
