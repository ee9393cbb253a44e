/*
 * Mirrors the WPF Window members that handlers use, so a Window subclass can satisfy it entirely
 * with inherited members.
 */
using IxriNo.DataWarehouse;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Models
{
    public interface IWindow
    {
        Window Owner { get; set; }

        bool IsVisible { get; }

        WindowState WindowState { get; set; }

        void Show();
        bool? ShowDialog();

        bool Activate();

        bool Focus();

        void Close();
    }
}
