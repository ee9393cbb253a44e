/*
 * Wraps the AvalonDock DockingManager declared in the XAML and adds lookups over its layout tree.
 * GetLayoutDocumentPanes collects every document pane under the layout root. GetChildFromPanel
 * finds a document in one pane by its content id. Initialize stores the data collection handed in
 * by the owner.
 */
using AvalonDock;
using AvalonDock.Layout;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für DockingUserControl.xaml
    /// </summary>
    public partial class DockingUserControl : UserControl
    {

        #region Properties

        /// <summary>
        /// Gives callers the XAML-named DockManager, so they can work on its layout directly.
        /// </summary>
        public DockingManager DockingManager
        {
            get
            {
                return DockManager;
            }
        }

        #endregion

        #region Fields
        private DataWarehouse.DataCollection _dataCollection;
        #endregion

        #region Constructor
        public DockingUserControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Initialization
        public void Initialize(DataWarehouse.DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
        }

        /// <summary>
        /// Walks all descendants of the layout root and keeps the LayoutDocumentPane ones. If the
        /// walk throws, the exception is logged and null is returned rather than an empty list, so
        /// callers must check for null.
        /// </summary>
        public List<LayoutDocumentPane> GetLayoutDocumentPanes()
        {
            List<LayoutDocumentPane> layoutDocumentPanes = null;
            try
            {
                layoutDocumentPanes = DockManager.Layout.Descendents().OfType<LayoutDocumentPane>().ToList();
            }
            catch (Exception ex)
            {

                ex.Log();
            }
            return layoutDocumentPanes;
        }

        /// <summary>
        /// Scans the pane's children in order and returns the first whose ContentId equals uid by
        /// ordinal string comparison, or null if none matches. A matching child that is not a
        /// LayoutDocument makes the cast throw.
        /// </summary>
        public LayoutDocument GetChildFromPanel(LayoutDocumentPane layoutDocumentPane, string uid)
        {
            LayoutDocument layoutDocument = null;
            for (int i = 0; i < layoutDocumentPane.Children.Count; i++)
            {
                if (layoutDocumentPane.Children[i].ContentId == uid)
                {
                    layoutDocument = (LayoutDocument)layoutDocumentPane.Children[i];
                    break;
                }
            }
            return layoutDocument;
        }
        #endregion
    }
}
