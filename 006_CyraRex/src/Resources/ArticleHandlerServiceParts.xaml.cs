/*
 * Shows the service parts of one article in a grid and opens a non-modal process window for the
 * selected row. Initialize must run first: it stores the data collection and owner window,
 * translates the labels, binds the edit command and builds the grid columns from configuration.
 * AugmentForm then fills the grid for an article. The edit button and a double-click on a row both
 * go through CommandEditProcess, whose CanExecute check reads IsReadOnly, the selection and the
 * user's rights.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using CyraRex.Handler;

namespace CyraRex.Resources
{
    /// <summary>
    /// Lists the service parts of an article and opens their processes.
    /// </summary>
    public partial class ArticleHandlerServiceParts : UserControl
    {
        /// <summary>
        /// Stays null until Initialize, which is why Initialize must come before AugmentForm.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Becomes the Owner of every process window opened from this control.
        /// </summary>
        private Window _owner;
        private string _readOnlyMessage;

        /// <summary>
        /// Each instance creates its own command, so bindings on one control never handle another's
        /// command.
        /// </summary>
        public RoutedCommand CommandEditProcess = new RoutedCommand();

        public bool IsReadOnly { get; private set; }

        public ArticleHandlerServiceParts()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            // Fields are assigned before the calls below because those calls read the
            // configuration through _dataCollection.
            _dataCollection = dataCollection;
            _owner = owner;
            TranslateControls();
            HandleCommandBindings();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ArticleServicePartHelperColumns, true, 0);
        }

        private void HandleCommandBindings()
        {
            CommandBinding commandBinding = new CommandBinding(CommandEditProcess, CommandEditProcessExecuted, CanEditProcess);
            CommandBindings.Add(commandBinding);
            // With the command attached, the button's enabled state follows CanEditProcess
            // whenever WPF requeries commands.
            ButtonEdit.Command = CommandEditProcess;
        }

        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // The edit button is enabled only when the form is not read-only, a row is selected and
            // the user holds the EDIT right on processes.
            e.CanExecute = !IsReadOnly && DataGrid.SelectedItem != null
                && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "EDIT");
        }

        private void TranslateControls()
        {
            LabelParts.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormServiceParts");
            ButtonEdit.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
        }

        /// <summary>
        /// Sets IsReadOnly, which CanEditProcess reads, and also disables the button directly.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            _readOnlyMessage = readOnlyMessage;
            ButtonEdit.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// A selected row whose Process is null does nothing. Exceptions are logged and not
        /// rethrown, so a failing open leaves the control usable.
        /// </summary>
        private void CommandEditProcessExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    ArticleServicePartHelper helper = (ArticleServicePartHelper)DataGrid.SelectedItem;
                    if (helper.Process != null)
                    {
                        new ProcessHandler(_dataCollection, helper.Process) { Owner = _owner }.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
            }
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement element = e.MouseDevice.DirectlyOver;
                // Double-clicks only count on elements inside a DataGridRow, so a click on the
                // header or on empty grid space is ignored.
                if (element is FrameworkElement frameworkElement && frameworkElement.FindAncestor<DataGridRow>() != null)
                {
                    // Execute with a null target routes from the element that has keyboard focus,
                    // so this binding is reached when focus is inside this control. The binding
                    // runs CanEditProcess before the handler, so its checks apply here too.
                    CommandEditProcess.Execute(null, null);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, null);
            }
        }

        /// <summary>
        /// A null article leaves the grid showing its current rows.
        /// </summary>
        public void AugmentForm(ArticleInstance article)
        {
            if (article != null)
            {
                List<ArticleServicePartHelper> helpers = ArticleServicePartHelper.GetArticleServicePartHelperForArticle(_dataCollection, article);
                // Clearing ItemsSource first drops the old binding before the new list is
                // assigned.
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = helpers;
            }
        }
    }
}
