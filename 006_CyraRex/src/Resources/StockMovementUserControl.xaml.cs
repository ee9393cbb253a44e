using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// The stock movements of one order line: every delivery status entry booked along the line's
    /// chain, that is on the line itself and on the lines that stem from it, shown in the article
    /// delivery status grid.
    /// </summary>
    public partial class StockMovementUserControl : UserControl
    {
        private DataCollection _dataCollection;

        public StockMovementUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection, Window owner, ITabManager tabManager)
        {
            _dataCollection = dataCollection;
            ArticleDeliveryStatusHelperTabUserControl.Initialize(owner, dataCollection, tabManager);
        }

        public void Augment(Position position)
        {
            // A line that stems from no other line is the root of its own chain.
            string rootPositionHashcode = string.IsNullOrEmpty(position.RootPositionHashcode) ? position.Hashcode : position.RootPositionHashcode;
            List<ArticleDeliveryStatusHelper> helpers = ArticleDeliveryStatusHelper.LoadHelperRecursiveForRootPositions(_dataCollection.Configuration, _dataCollection.Client, rootPositionHashcode);

            // The loader leaves processes and positions unresolved; the grid shows them.
            ArticleDeliveryStatusHelper.PreloadDataForAugment(helpers);
            foreach (ArticleDeliveryStatusHelper helper in helpers)
            {
                helper.AugmentData(_dataCollection);
            }

            ArticleDeliveryStatusHelperTabUserControl.AugmentForm(helpers);
        }
    }
}
