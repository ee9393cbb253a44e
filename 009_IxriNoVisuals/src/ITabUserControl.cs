/*
 * Tab content controls expose an Identification string that tells them apart.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals
{
    public interface ITabUserControl
    {
        string Identification { get; set; }
    }
}
