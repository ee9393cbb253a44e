/*
 * Steps through a wizard's TabControl with Back and Forward buttons and shows the position in a
 * progress bar. The owning code sets TabControl, and Owner for popups, before calling Initialize.
 * Initialize binds the two routed commands, translates the buttons, subscribes to tab changes and
 * sets the progress maximum. Forward first validates the current tab's content when it implements
 * IValidatable, and shows an error popup instead of moving if validation fails. Both directions
 * skip tabs that are hidden, collapsed or disabled, and the progress bar counts only visible,
 * enabled tabs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for WizardNavigationUserControl.xaml
    /// </summary>
    public partial class WizardNavigationUserControl : UserControl
    {
        #region public Properties

        #region General

        /// <summary>
        /// Must be assigned before Initialize, which subscribes to its events and counts its tabs.
        /// </summary>
        public TabControl TabControl { get; set; }
        public Window Owner { get; set; }
        #endregion

        #endregion
        #region private Fields

        #region General

        private DataCollection _dataCollection;
        /// <summary>
        /// Set to true only for the duration of a command-driven tab move.
        /// </summary>
        private bool _canChangeTab;

        #endregion

        #endregion

        #region RoutedCommand

        public RoutedCommand CommandForward = new RoutedCommand();
        public RoutedCommand CommandBack = new RoutedCommand();

        #endregion

        #region Constructors

        public WizardNavigationUserControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Initializations

        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            HandleCommandBindings();
            TranslateControls();
            // Unsubscribing first keeps a repeated Initialize call from attaching the handler
            // twice.
            this.TabControl.SelectionChanged -= this.TabControl_SelectionChanged;
            this.TabControl.SelectionChanged += this.TabControl_SelectionChanged;
            // The bar runs from zero to the number of visible tabs minus one; for example, five
            // visible tabs give 0 to 4, matching the zero-based count in GetProgressBarValue.
            ProgressBar.Maximum = TabController.GetVisibleTabCount(this.TabControl) - 1;
        }

        /// <summary>
        /// Fills the bar completely, whatever tab is currently selected.
        /// </summary>
        public void FinishProgressBar()
        {
            this.ProgressBar.SetValueAnimated(ProgressBar.Maximum);
        }

        #region Translation

        private void TranslateControls()
        {
            var controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateButton(this.BackButton, "ButtonPrevious");
            controlTranslator.TranslateButton(this.ForwardButton, "ButtonNext");
        }

        #endregion

        #region ProgessBar

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ProgressBar.SetValueAnimated(GetProgressBarValue(this.TabControl.SelectedIndex));
        }

        /// <summary>
        /// Counts visible, enabled tabs before the selected index. For example, with tab 1
        /// collapsed and tabs 0 and 2 visible, selecting tab 3 gives 2. Returns 0 when the index
        /// matches no tab, for example -1.
        /// </summary>
        private double GetProgressBarValue(int selectedIndex)
        {
            var progressValue = 0;
            foreach (TabItem tabItem in TabControl.Items)
            {
                if (TabControl.Items.IndexOf(tabItem) == selectedIndex)
                {
                    return progressValue;
                } else if(tabItem.Visibility == Visibility.Visible && tabItem.IsEnabled)
                {
                    progressValue++;
                }
            }

            return 0;
        }

        #endregion

        #region TabSwitching

        public void HandleCommandBindings()
        {
            var cs_Back = new CommandBinding(CommandForward, CommandForward_Executed, CanMoveForward);

            this.CommandBindings.Add(cs_Back);
            this.ForwardButton.Command = CommandForward;

            var cs_Forward = new CommandBinding(CommandBack, CommandBack_Executed, CanMoveBackward);

            this.CommandBindings.Add(cs_Forward);
            this.BackButton.Command = CommandBack;
        }

        private void CanMoveBackward(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // If the check throws, the exception is logged and CanExecute keeps its default of
                // false, which disables the button.
                e.CanExecute = this.TabControl.SelectedIndex > TabController.GetFirstPossibleIndex(TabControl);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CanMoveForward(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                e.CanExecute = this.TabControl.SelectedIndex < TabController.GetLastPossibleIndex(TabControl);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _canChangeTab = true;

                var selectedIndex = this.TabControl.SelectedIndex;
                // Starts one position earlier, and CalculateSelectedIndexBack moves further back
                // past unusable tabs. For example, from tab 3 with tab 2 hidden, it lands on tab
                // 1.
                if (selectedIndex > 0)
                {
                    this.TabControl.SelectedIndex = this.CalculateSelectedIndexBack(selectedIndex - 1);
                }

                _canChangeTab = false;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns the first visible, enabled tab at or after the given index, or -1 when none
        /// remains.
        /// </summary>
        private int CalculateSelectedIndexForward(int input)
        {
            var index = 0;
            foreach (TabItem tabItem in TabControl.Items)
            {
                // Excluding Collapsed and Hidden leaves only tabs whose Visibility is Visible.
                if(index >= input && tabItem.Visibility != Visibility.Collapsed && tabItem.Visibility != Visibility.Hidden && tabItem.IsEnabled)
                {
                    return TabControl.Items.IndexOf(tabItem);
                }
                index++;
            }

            return -1;
        }

        /// <summary>
        /// Keeps overwriting returnIndex while scanning, so it ends with the last usable tab at or
        /// before the given index. It falls back to 0 when there is none.
        /// </summary>
        private int CalculateSelectedIndexBack(int input)
        {
            var index = 0;
            int returnIndex = 0;
            foreach (TabItem tabItem in TabControl.Items)
            {
                if (index <= input && tabItem.Visibility != Visibility.Collapsed && tabItem.Visibility != Visibility.Hidden && tabItem.IsEnabled)
                {
                    returnIndex = TabControl.Items.IndexOf(tabItem);
                }
                index++;
            }

            return returnIndex;
        }

        private void CommandForward_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selectedIndex = this.TabControl.SelectedIndex;
                var output = string.Empty;
                var validationResult = true;
                // Only tab content that implements IValidatable is checked. Any other content
                // always counts as valid, and Validate collects its messages into output.
                if (((TabItem)this.TabControl.SelectedItem).Content is IValidatable validatable)
                {
                    validationResult = validatable.Validate(ref output) && validationResult;
                }

                if (!validationResult)
                {
                    PopupControls.ShowValidationErrorPopup(this.Owner, _dataCollection, output);                
                } else
                {
                    _canChangeTab = true;

                    // On the last tab nothing moves, although the command still completes
                    // normally.
                    if (selectedIndex < this.TabControl.Items.Count - 1)
                    {
                        this.TabControl.SelectedIndex = this.CalculateSelectedIndexForward(selectedIndex + 1);
                    }

                    _canChangeTab = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #endregion

    }
}
