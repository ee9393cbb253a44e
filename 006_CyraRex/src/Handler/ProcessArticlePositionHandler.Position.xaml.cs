/*
 * Part of a window class that exposes its current position read-only, tests other positions
 * against it, and nests a small view model pairing an article with its delivery state.
 */
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using CyraRex.Models;
using System.Windows;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ProcessArticlePositionHandler.xaml
    /// </summary>
    public partial class ProcessArticlePositionHandler : Window, INotificationWindow, IResizableWindow
    {
        public Position Position
        {
            get => _position;
        }

        /// <summary>
        /// True when the given position differs from the stored one under Position's != operator.
        /// </summary>
        private bool IsOtherPosition(Position position)
        {
            return (position != _position);
        }
        /// <summary>
        /// Row data pairing one article instance with whether it is delivered and its last delivery
        /// status helper.
        /// </summary>
        public class PositionArticleViewModel
        {
            public ArticleInstance Article { get; set; }
            public bool ArticleIsDelivered { get; set; }
            public ArticleDeliveryStatusHelper LastDeliveryADSH { get; set; }
        }
    }
}
