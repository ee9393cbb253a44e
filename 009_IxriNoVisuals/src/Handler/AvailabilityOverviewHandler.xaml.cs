/*
 * A window that hosts the availability overview control, either for all articles or, through the
 * second constructor, for one article and an optional date range. Both constructors call
 * InitializeComponent and then Initialize, which stores the data collection before base
 * initialization and wires the control to the article chooser and tab manager. The control is
 * cleaned up before the base closing handling runs.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.ComponentModel;
using Di = IxriNo.DataWarehouse.Controller.Di;

namespace IxriNo.Visuals.Handler
{
    public partial class AvailabilityOverviewHandler : IxrinoWindow
    {
        #region field

        private DataCollection _dataCollection;
        #endregion field

        #region constructor

        public AvailabilityOverviewHandler(DataCollection dataCollection)
        {
            InitializeComponent();
            Initialize(dataCollection);
        }

        /// <summary>
        /// SingleArticleMode is switched on before AugmentForm loads the article and its start and
        /// end dates.
        /// </summary>
        public AvailabilityOverviewHandler(DataCollection dataCollection, ArticleSummary summary, DateTime? start, DateTime? end)
        {
            InitializeComponent();
            Initialize(dataCollection);
            AvailabilityOverviewUserControl.SingleArticleMode();
            AvailabilityOverviewUserControl.AugmentForm(summary, start, end);
        }

        #endregion constructor

        #region methodes

        /// <summary>
        /// _dataCollection is set before base.Initialize so that TranslateControls has it when the
        /// window is translated.
        /// </summary>
        protected void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;

            base.Initialize();
            AvailabilityOverviewUserControl.Initialize(dataCollection: _dataCollection, owner: this, articleChooseManager: Di.Get<Models.IArticleChooseManager>(), tabManager: Di.Get<Models.ITabManager>());
        }

        protected override void TranslateControls()
        {
            Controller.ControlTranslator.Instance(_dataCollection).TranslateWindow(this, "WindowAvailabilityOverviewTitle");
        }

        #endregion methodes

        #region events

        /// <summary>
        /// The control's cleanup runs before base.OnClosing, so it happens even if a later handler
        /// cancels the close.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            AvailabilityOverviewUserControl.CleanUpGarbage();

            base.OnClosing(e);
        }

        #endregion events
    }
}
