/*
 * Lets the user swap one article instance on a process position for another in-stock instance of
 * the same article summary. Initialize stores the context, loads the candidates and wraps them in
 * selection helpers that fill the grid. A scan or a row tick selects one candidate, and
 * Sh_PropertyChanged clears all the others. Save checks for a selection and then deals with the
 * old article: a receipt note if it was delivered, a service process if it is only marked defect.
 * It then swaps the position article, converts the process to a delivery note for the new article,
 * stamps the reason on its delivery status and opens the new process. The save button sets Saved
 * and closes the window only when Save returns true.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für PositionDeviceReplacementHandler.xaml
    /// </summary>
    public partial class PositionDeviceReplacementHandler : IxrinoWindow
    {
        private DataCollection _dataCollection;
        private Process _process;
        private Position _position;
        private ArticleInstance _article;
        private ArticleSummary _articleSummary;
        /// <summary>
        /// Candidate devices wrapped for selection; the same list is the grid's ItemsSource and the
        /// list Save reads the chosen article from.
        /// </summary>
        private List<SelectionHelper<ArticleInstance>> _availableDevices;
        /// <summary>
        /// Set only by a successful Save, to the handler of the delivery process opened for the new
        /// article.
        /// </summary>
        public IStorableHandler<Process> NewDeliveryProcessHandler { get; private set; }
        /// <summary>
        /// True only after Save succeeded and the window closed; a cancelled or failed dialog
        /// leaves it false.
        /// </summary>
        public bool Saved;

        /// <summary>
        /// Reentrancy guard that makes Sh_PropertyChanged ignore the IsSelected changes it raises
        /// itself while it resets the selection.
        /// </summary>
        private bool _preventSelectionHelperChangedEvent;


        public PositionDeviceReplacementHandler(DataCollection dataCollection, Process process, Position position, ArticleInstance article)
        {
            this.InitializeComponent();
            this.Initialize(dataCollection, process, position, article);
        }

        public void Initialize(DataCollection dataCollection, Process process, Position position, ArticleInstance article)
        {
            // The fields are assigned before any setup call because the steps below read them.
            this._dataCollection = dataCollection;
            this._process = process;
            this._position = position;
            this._article = article;
            this._articleSummary = position.ArticleSummary;

            this.Initialize();

            this.BarcodeInputUserControl.Initialize(this._dataCollection);
            // A replacement concerns a single device; the quantity passed to EnterText is never
            // read.
            this.BarcodeInputUserControl.DisableQuantityInput();
            this.BarcodeInputUserControl.EnterText += this.BarcodeInputUserControl_EnterText;

            this.InitializeDataGridDevices();

            this.LabelDeviceToReplaceName.Content = this._article.NameAndSerialNumber;
            // Fills the translated reason template with the serial number, or with the article
            // number when the serial is null or empty; e.g. serial "" and article number "A-1"
            // give the template with "A-1".
            this.TextBoxReason.Text = string.Format(this._dataCollection.GetTranslation("DeviceReplacementReason"), (!string.IsNullOrEmpty(this._article.SerialNumber) ? this._article.SerialNumber : this._article.ArticleNumber));

            List<ArticleInstance> availableArticles = this.GetAvailableArticles();
            this._availableDevices = availableArticles.CreateSelectableObjectList();
            // Each helper is subscribed so that selecting it through the grid or a scan clears the
            // other selections.
            this._availableDevices.ForEach(sh => sh.PropertyChanged += this.Sh_PropertyChanged);

            // The columns were rendered before this by InitializeDataGridDevices, so the grid
            // shows the configured columns for these items.
            this.DataGridDevices.ItemsSource = this._availableDevices;
        }

        private void BarcodeInputUserControl_EnterText(BarcodeInputUserControl sender, string scanCode, decimal quantity)
        {
            try
            {
                // An empty scan is ignored, and so is a scan when there are no candidates.
                if (!string.IsNullOrEmpty(scanCode))
                {
                    if (this._availableDevices.Count > 0)
                    {
                        // Compares the scan, ignoring case, with the article number, each scan
                        // code, the summary barcode and the serial number; the first candidate in
                        // list order that matches wins.
                        SelectionHelper<ArticleInstance> ai = this._availableDevices
                            .FirstOrDefault(a => string.Equals(a.Content.ArticleNumber, scanCode, StringComparison.InvariantCultureIgnoreCase)
                                                 || a.Content.ScanCodes.Any(sc => string.Equals(sc.Code, scanCode, StringComparison.InvariantCultureIgnoreCase))
                                                 || string.Equals(a.Content.Summary.Barcode, scanCode, StringComparison.InvariantCultureIgnoreCase)
                                                 || string.Equals(a.Content.SerialNumber, scanCode, StringComparison.InvariantCultureIgnoreCase));

                        // Selecting the helper fires Sh_PropertyChanged, which deselects the rest;
                        // when nothing matches, the current selection stays.
                        if (ai != null)
                            ai.IsSelected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; the user sees no message.
                ex.Log();
            }
        }

        private void Sh_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // Skips changes raised while the loop below is resetting selections, so it does
                // not recurse.
                if (!this._preventSelectionHelperChangedEvent)
                {
                    // Fires for any property change, but acts only when a helper has become
                    // selected; deselection needs no action.
                    if (sender is SelectionHelper<ArticleInstance> sh && sh.IsSelected)
                    {
                        this._preventSelectionHelperChangedEvent = true;
                        // The loop also clears sh, so it is selected again right after.
                        this._availableDevices.ForEach(helper => helper.IsSelected = false);
                        sh.IsSelected = true;
                        this._preventSelectionHelperChangedEvent = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                // Resets the guard on failure; otherwise every later selection change would be
                // ignored.
                this._preventSelectionHelperChangedEvent = false;
            }
        }

        public void InitializeDataGridDevices()
        {
            // Clears the columns first so that calling this again does not add them twice.
            this.DataGridDevices.Columns.Clear();
            DataGridControls.RenderDataGridColumns(this.DataGridDevices, this._dataCollection.Configuration.PositionDeviceReplacementArticleColumns, true, 0);
        }

        protected override void TranslateControls()
        {
            ControlTranslator ct = ControlTranslator.Instance(this._dataCollection);
            ct.TranslateWindow(this, "WindowPositionDeviceReplacementTitle");
            ct.TranslateLabel(this.LabelDeviceToReplace, "FormArticle", null);
            ct.TranslateLabel(this.LabelReason, "FormReason", null);
            ct.TranslateLabel(this.LabelMarkAsDefect, "FormMarkAsDefect", "ToolTipMarkReplacedArticleAsDefect");
            ct.TranslateLabel(this.LabelNewDevice, "FormReplacementArticle", null);
            ct.TranslateButton(this.ButtonSave, "ButtonSave");
            ct.TranslateButton(this.ButtonCancel, "ButtonCancel");
            this.InfoNotice.SetInfoNotice(ct.TranslateCode("InfoNoticePositionDeviceReplacement"));
        }

        private List<ArticleInstance> GetAvailableArticles()
        {
            ProcessProject processProject = this._dataCollection.ProcessProjects[this._process.ProcessProjectHashcode];
            // Candidates are limited by the process project, the position's working days, the
            // source warehouse and the instances of the position's article summary; only pieces\n            // physically in stock can replace a device.
            return DisposalController.GetAvailableArticles(this._dataCollection, processProject, this._process, this._process.Positions, this._position, this._position.WorkingDays, this._process.SourceWarehouse, this._articleSummary.ArticleInstances, true);
        }

        private bool FormIsValid(ref string errorMessage)
        {
            bool result = true;
            // Starts from the incoming message, so errors are appended to any text the caller
            // already had.
            StringBuilder sb = new StringBuilder(errorMessage);

            // The only rule is that exactly one candidate must be chosen; with no selection the
            // form is invalid.
            if (this._availableDevices.FirstOrDefault(sh => sh.IsSelected) == null)
            {
                result = false;
                sb.AppendLine(this._dataCollection.GetTranslation("InvalidReplacementArticle"));
            }

            errorMessage = sb.ToString();

            return result;
        }

        /// <summary>
        /// Returns false on validation failure (after a popup), on a failed receipt note, on a
        /// failed conversion or when no delivery status comes back. The position is stored before
        /// the conversion, so a failure after that point returns false with the swap already
        /// stored.
        /// </summary>
        private bool Save()
        {
            bool result = false;

            string errorMessage = string.Empty;
            if (this.FormIsValid(ref errorMessage))
            {
                // FormIsValid has confirmed a selected helper, so this lookup finds one.
                ArticleInstance newArticle = this._availableDevices.FirstOrDefault(sh => sh.IsSelected).Content;
                // An unchecked or indeterminate box counts as not defect.
                bool markAsDefect = this.CheckBoxMarkAsDefect.IsChecked.GetValueOrDefault(false);

                // A delivered old article goes back through a receipt note, which also carries the
                // defect flag; an undelivered one goes to service only when marked defect.
                if (ArticleDeliveryController.PositionArticleIsDelivered(this._dataCollection, this._process, this._position.Hashcode, this._article.Hashcode))
                {
                    // article was delivered to position --> create receipt note
                    if (!ArticleUIController.FreeArticleReceival(this, this._dataCollection, this._article, markAsDefect: markAsDefect))
                    {
                        ExceptionLog.Log("Device Replacement - Couldn't convert to receipt note", this._position);
                        // Leaving here returns false before the position is changed.
                        return result;
                    }
                }
                else if (markAsDefect)
                {
                    // defect articles should go to service
                    ArticleUIController.CreateArticleServiceProcess(this, this._dataCollection, new List<ArticleInstance> { this._article }, false, this._process.ProcessProjectHashcode);
                }

                // If no entry of the position matches the old article, nothing is removed, but the
                // new article is still added below.
                PositionArticle oldPositionArticle = this._position.Articles.FirstOrDefault(pa => pa.Article == this._article);
                if (oldPositionArticle != null)
                {
                    // The entry is flagged deleted before it is handed to the storing processor,
                    // and it is dropped from the list as well.
                    oldPositionArticle.IsDeleted = true;
                    this._position.Articles.Remove(oldPositionArticle);
                    StoringProcessor.HandleStorable(oldPositionArticle);
                }

                this._position.Articles.Add(new PositionArticle(newArticle));
                this._position.HasChanged = true;
                StoringProcessor.HandleStorable(this._position);

                // The conversion runs silently, opens nothing itself, ignores an already open
                // process handler and preselects only the new article.
                ConvertProcessOptions options = new ConvertProcessOptions()
                {
                    SilentConversion = true,
                    OpenAfterConversion = false,
                    IgnoreOpenProcessHandler = true,
                    PreSelectedArticles = new List<ArticleInstance>()
                    {
                        newArticle
                    }
                };

                if (ProcessUIController.ConvertProcess(this, this._dataCollection, this._process, ProcessVariation.DeliveryNote, out Process newProcess, options))
                {
                    // After the conversion the new article should no longer be available; that
                    // check also returns the status helper that receives the reason. If the
                    // article is still available or no helper comes back, the failure is logged
                    // and Save returns false.
                    if (!ArticleDeliveryController.ArticleIsAvailable(this._dataCollection, newArticle, out ArticleDeliveryStatusHelper adsh) && adsh != null)
                    {
                        // mark new automatically created delivery note as replacement
                        adsh.Comment = this.TextBoxReason.Text;
                        adsh.HasChanged = true;
                        StoringProcessor.HandleStorable(adsh);

                        // Opens the converted delivery process over the main window and keeps its
                        // handler for the caller.
                        this.NewDeliveryProcessHandler = Di.Get<IProcessHandlerManager>().OpenProcess(Application.Current.MainWindow, this._dataCollection, newProcess, false, false, false);

                        result = true;
                    }
                    else
                        ExceptionLog.Log("Device Replacement - Couldn't load latest delivery ADSH", newArticle);
                }
                else
                    ExceptionLog.Log("Device Replacement - Couldn't convert to DeliveryNote", this._process);
            }
            else
                PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);

            return result;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window stays open when Save fails, so the user can correct the input or
                // cancel.
                if (this.Save())
                {
                    this.Saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
