/*
 * Lets the positions tab change its shared _dataCollection by removing a position or adding an
 * article instance, and passes delivery-date changes and accepted date updates on to their
 * reminder methods.
 */
using IxriNo.Core;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controls;
using nGantt;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WinForms = System.Windows.Forms;

namespace CyraRex.Resources
{
    /// <summary>
    /// ProcessHandlerPositionsTabUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ProcessHandlerPositionsTabUserControl : UserControl, INotifyPropertyChanged, ICommandPostProcessor
    {

        /// <summary>
        /// Removes the position from _dataCollection.Positions, in the same _dataCollection that
        /// AddArticleInstance also changes.
        /// </summary>
        private void RemovePosition(Position p)

        {

            _dataCollection.Positions.Remove(p);

        }


        private void AddArticleInstance(ArticleInstance a)

        {

            _dataCollection.AddUnique(a);

        }

        #region 期望交货日期对话框

        /// <summary>
        /// Does nothing but hand the position to DeliveryDateChangedReminder.
        /// </summary>
        private void OnDeliveryDateChanged(Position pos)

        {

            DeliveryDateChangedReminder(pos);

        }



        /// <summary>
        /// Hands the accepted position to DeliveryDateUpdateAcceptedReminder and does nothing more.
        /// </summary>
        private void OnDeliveryDateUpdateAccepted(Position pos)

        {

            DeliveryDateUpdateAcceptedReminder(pos);

        }

        #endregion
    }
}
