/*
 * Connects the window's lifecycle events and its controls' events to their handler methods once
 * the window is initialized. Every subscription happens in one place after the base
 * initialization, and the handler bodies belong to the same partial class. The list, filter and
 * grid selection changes, the check boxes and the two retrieval buttons each get their own
 * handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ProcessSupplyArticleReceiptReturnHandler.xaml
    /// </summary>
    public partial class ProcessSupplyArticleReceiptReturnHandler : Window
    {
        #region Methods

        /// <summary>
        /// Verbindet die Ereignisse des Fensters und der Steuerelemente mit ihren Behandlungsmethoden.
        /// </summary>
        /// <param name="e">Die Parameter des Events.</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Loaded, Closed and Closing are subscribed here rather than in the markup, so they
            // are attached once per window instance when initialization runs.
            Loaded += Window_Loaded;
            Closed += Window_Closed;
            Closing += Window_Closing;

            ListViewProcesses.SelectionChanged += ListViewProcesses_SelectionChanged;
            ListViewProcesses.MouseDoubleClick += ListViewProcesses_MouseDoubleClick;

            FilterComboBoxTrade.SelectionChanged += FilterComboBoxTrade_SelectionChanged;

            // Checked and Unchecked go to the same method, so that handler runs on either change
            // and must read the box's current state itself.
            CheckBoxHideFullyReceived.Checked += CheckBoxHideFullyDisposed_Checked;
            CheckBoxHideFullyReceived.Unchecked += CheckBoxHideFullyDisposed_Checked;

            CheckBoxHideHelperPositions.Checked += CheckBoxHideHelperPositions_Checked;
            CheckBoxHideHelperPositions.Unchecked += CheckBoxHideHelperPositions_Checked;

            DataGridPositions.SelectionChanged += DataGridArticles_SelectionChanged;

            DataGridWarehouseStoragePlaceArticles.SelectionChanged += DataGridWarehouseStoragePlaceArticles_SelectionChanged;

            // Both state changes again share one handler, so selecting and deselecting all serials
            // go through the same code path.
            CheckBoxSelectAllSerials.Checked += CheckBoxSelectAllSerials_Checked;
            CheckBoxSelectAllSerials.Unchecked += CheckBoxSelectAllSerials_Checked;

            // Unlike the other check boxes, the sound option uses separate methods for its two
            // states.
            CheckBoxPlaySounds.Checked += CheckBoxPlaySounds_Checked;
            CheckBoxPlaySounds.Unchecked += CheckBoxPlaySounds_Unchecked;

            AutomaticRetreivalButton.Click += ButtonAutomaticRetreival_Click;
            QuantityRetreivalButton.Click += QuantityRetreivalButton_Click;

            // Both state changes share one handler, which matches the CheckedChanged in its name.
            CheckBoxReleaseAcceptance.Checked += CheckBoxReleaseAcceptance_CheckedChanged;
            CheckBoxReleaseAcceptance.Unchecked += CheckBoxReleaseAcceptance_CheckedChanged;
        }

        #endregion Methods
    }
}
