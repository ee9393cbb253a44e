/*
 * Lets a handler adjust the menu items for the given tab control.
 */
using IxriNo.Visuals;

namespace IxriNo.Visuals
{
    public interface ITabUserControlMenuHandler
    {
        void HandleMenuItems(ITabUserControl userControl);
    }
}
