/*
 * A window's size is loaded and saved through this pair of calls.
 */
namespace IxriNo.Visuals.Models
{
    public interface IResizableWindow
    {
        void LoadWindowSize();

        void SaveWindowSize();
    }
}
