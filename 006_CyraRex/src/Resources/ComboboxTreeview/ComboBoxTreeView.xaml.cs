using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources.ComboboxTreeview
{
    /// <summary>
    /// A combo box whose drop-down shows its items as a tree; a click on an item of any level
    /// selects it and closes the drop-down.
    /// </summary>
    public partial class ComboBoxTreeView
        : ComboBox
    {
        #region Fields

        private ExtendedTreeView _tree;

        #endregion

        #region Constructors

        public ComboBoxTreeView()
        {
            InitializeComponent();
        }

        #endregion

        #region Overriden methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (this._tree != null)
            {
                this._tree.OnHierarchyMouseUp -= new MouseEventHandler(this.OnTreeHierarchyMouseUp);
            }

            this._tree = this.GetTemplateChild("PART_Tree") as ExtendedTreeView;

            if (this._tree != null)
            {
                this._tree.OnHierarchyMouseUp += new MouseEventHandler(this.OnTreeHierarchyMouseUp);
            }
        }

        #endregion

        #region Auxiliary methods

        private void OnTreeHierarchyMouseUp(object sender, MouseEventArgs e)
        {
            this.IsDropDownOpen = false;
        }

        #endregion
    }
}
