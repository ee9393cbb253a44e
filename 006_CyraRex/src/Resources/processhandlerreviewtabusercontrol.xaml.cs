/*
 * Drives the review tab of a process editor, which summarises and validates a process and its
 * positions. Initialize must run first, since every later step reads the data collection and owner
 * window it stores. After the caller sets Process, Positions, Person and the related properties,
 * CheckReview fills the totals fields, runs validation into the grid, raises PositionsChanged and
 * recomputes which article instances are due for a device check. The Resolve command jumps to the
 * positions behind a selected booking error. The device check command walks the user through
 * choosing instances and templates, then re-runs CheckReview once the protocol is saved.
 */
namespace CyraRex.Resources
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.DataWarehouse.Models.Storable.Generator;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Handler;
    using IxriNo.Visuals.Resources;
    using CyraRex.Handler;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using static IxriNo.Visuals.Controller.Extensions;
    using ValidationError = IxriNo.DataWarehouse.Models.ValidationError;

    public partial class ProcessHandlerReviewTabUserControl : UserControl
    {
        /// <summary>
        /// Invoked by CheckReview whenever Positions is not null, passing this control and the
        /// current positions.
        /// </summary>
        public PositionsChangedEventHandler PositionsChanged;
        private ControlTranslator _controlTranslator;
        private DataCollection _dataCollection;
        private Window _owner;

        /// <summary>Gets or sets the process.</summary>
        /// <value>The process.</value>
        public Process Process { get; set; }

        /// <summary>Gets or sets the positions.</summary>
        /// <value>The positions.</value>
        public IndexedStorableDictionary<Position> Positions { get; set; }

        /// <summary>Gets or sets the person.</summary>
        /// <value>The person.</value>
        public Person Person { get; set; }

        /// <summary>Gets or sets the type of the process.</summary>
        /// <value>The type of the process.</value>
        public ProcessType ProcessType { get; set; }

        /// <summary>Gets or sets the process variation.</summary>
        /// <value>The process variation.</value>
        public ProcessVariation ProcessVariation { get; set; }

        /// <summary>Gets or sets the working days.</summary>
        /// <value>The working days.</value>
        public List<WorkingDay> WorkingDays { get; set; }

        /// <summary>Gets or sets the event country.</summary>
        /// <value>The event country.</value>
        public Country EventCountry { get; set; }

        /// <summary>
        /// Bound in HandleCommandBindings, so ButtonResolve is enabled and disabled through
        /// CanResolve rather than by hand.
        /// </summary>
        public RoutedCommand CommandResolve = new RoutedCommand();
        public RoutedCommand CommandNewDeviceCheckProtocol = new RoutedCommand();
        /// <summary>
        /// Filled by RefreshInstancesForDeviceCheckProtocol and offered as the preselection in the
        /// device check chooser. An instance listed more than once, in one or several positions,
        /// can appear here more than once.
        /// </summary>
        private List<ArticleInstance> _instancesToDeviceCheck = new List<ArticleInstance>();
        /// <summary>
        /// Latest validation result, used as the validation grid's ItemsSource.
        /// </summary>
        private List<ValidationError> _errors;

        /// <summary>Initializes a new instance of the <see cref="ProcessHandlerReviewTabUserControl"/> class.</summary>
        public ProcessHandlerReviewTabUserControl()
        {
            this.InitializeComponent();
        }

        /// <summary>Translates the controls.</summary>
        private void TranslateControls()
        {
            // Reads _dataCollection, so this only works after Initialize has stored it.
            this._controlTranslator = ControlTranslator.Instance(_dataCollection);
            this._controlTranslator.TranslateLabel(LabelReviewAmountTotalDays, "FormTotalDays");
            this._controlTranslator.TranslateLabel(LabelReviewAmountChargedDays, "FormChargedDays");
            this._controlTranslator.TranslateLabel(LabelReviewWeight, "FormGrossWeight");
            this._controlTranslator.TranslateLabel(LabelReviewSubtotal, "FormSubtotal");
            this._controlTranslator.TranslateLabel(LabelReviewVolume, "FormGrossVolume");
            this._controlTranslator.TranslateLabel(LabelReviewTax, "FormTax");
            this._controlTranslator.TranslateLabel(LabelReviewTotal, "FormTotal");
            this._controlTranslator.TranslateLabel(LabelReviewValidations, "Validations");
            this._controlTranslator.TranslateLabel(NoDataLabelValidations, "NoDataFound");

            // The unit labels show the configured default units instead of a translated text.
            LabelReviewWeightUnit.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;
            LabelReviewVolumeUnit.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.CubicUnit;
            _controlTranslator.TranslateButton(ButtonNewDeviceCheckProtocol, "ButtonNewDeviceCheckProtocol", "ToolTipDeviceCheckProtocolProcessMultiSelect");
			ButtonResolve.ToolTip = _controlTranslator.TranslateCode("ButtonResolveTooltip");

        }

        /// <summary>
        /// Clearing the columns before rendering stops repeated calls from stacking duplicate
        /// validation columns. Command bindings, translations and price visibility are applied in
        /// that order, after the fields they depend on are set.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._errors = new List<ValidationError>();
            this.DataGridValidations.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridValidations, dataCollection.Configuration.ValidationColumns, true);

            this.HandleCommandBindings();
            this.TranslateControls();
            this.HandlePricesVisibility();
        }

        public void HandleCommandBindings()
        {
            CommandBinding commandBindingResolve = new CommandBinding(CommandResolve, new ExecutedRoutedEventHandler(ButtonResolve_Click_1), new CanExecuteRoutedEventHandler(CanResolve));
            CommandBindings.Add(commandBindingResolve);
            ButtonResolve.Command = CommandResolve;

            CommandBinding commandBindingNewDeviceCheckProtocol = new CommandBinding(CommandNewDeviceCheckProtocol, new ExecutedRoutedEventHandler(ButtonNewDeviceCheckProtocol_Click), new CanExecuteRoutedEventHandler(CanNewDeviceCheckProtocol));
            CommandBindings.Add(commandBindingNewDeviceCheckProtocol);
            ButtonNewDeviceCheckProtocol.Command = CommandNewDeviceCheckProtocol;
        }

        private void CanResolve(object sender, CanExecuteRoutedEventArgs e)
        {
            // ButtonResolve_Click_1 checks the selection again, because the handler can still be
            // reached while nothing is selected.
            e.CanExecute = this.DataGridValidations.SelectedItem != null;
        }

        private void CanNewDeviceCheckProtocol(object sender, CanExecuteRoutedEventArgs e)
        {
            // Stays false until CheckReview or a direct refresh has found at least one instance
            // that is due.
            e.CanExecute = this._instancesToDeviceCheck != null && this._instancesToDeviceCheck.Count > 0;
        }
        /// <summary>
        /// When positions is null, every field keeps its previous text. "N2" formats with two
        /// decimals and group separators of the current culture, so 1234.5 shows as "1,234.50"
        /// under en-US.
        /// </summary>
        private void UpdatePositionsHeader(IEnumerable<Position> positions, decimal processDiscount)
        {
            if (positions != null)
            {
                TextBoxReviewSubtotal.Text = Process.CalculateSubtotalDiscounted(positions, processDiscount).ToString("N2");

                TextBoxReviewTax.Text = Process.CalculateTaxValue(positions, processDiscount).ToString("N2");

                TextBoxReviewTotal.Text = Process.CalculateTotalValue(positions, processDiscount).ToString("N2");

                decimal grossWeight = Process.CalculateTotalGrossWeight(positions);
                decimal grossVolume = Process.CalculateTotalGrossVolume(positions);

                TextBoxReviewWeight.Text = grossWeight.ToString("N2");
                TextBoxReviewVolume.Text = grossVolume.ToString("N2");
                WeightIconUserControl.SetIcon(_dataCollection, grossWeight);
            }

        }

        /// <summary>
        /// The total is charged days plus roll days, so 5 charged and 2 roll days show "5" and "7".
        /// A null list leaves both fields unchanged.
        /// </summary>
        private void UpdateWorkingDaysHeader(List<WorkingDay> workingDays)
        {
            if (workingDays != null)
            {
                decimal amountCharged = WorkingDay.GetAmountChargedDays(workingDays);
                TextBoxReviewAmountChargedDays.Text = amountCharged.ToString();
                TextBoxReviewAmountTotalDays.Text = (amountCharged + WorkingDay.GetAmountRollDays(workingDays)).ToString();
            }
        }

        /// <summary>
        /// Passed to the subtotal, tax and total calculations and to validation, so it must be set
        /// before CheckReview.
        /// </summary>
        public decimal ProcessDiscount
        {
            get;
            set;
        }

        /// <summary>
        /// Any exception is only logged, and the finally block closes the splash screen even after
        /// a failure. Person must be set, otherwise the lookup throws and the grid keeps its old
        /// rows.
        /// </summary>
        public void CheckReview()
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.SaveScreen);
                SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCheck"));

                this.UpdatePositionsHeader(this.Positions, this.ProcessDiscount);
                this.UpdateWorkingDaysHeader(this.WorkingDays);

                // For a ProcessPersonCopy, the person is fetched by its SourceHashcode, so
                // validation runs against the stored person rather than the copy.
                Person personToCheck = _dataCollection.GetPerson(this.Person is ProcessPersonCopy ? (this.Person as ProcessPersonCopy).SourceHashcode : this.Person.Hashcode);
                _errors = ValidationController.Validate(_dataCollection.Configuration, _dataCollection.Client, this.Process, this.ProcessType, this.ProcessVariation, this.Positions, personToCheck, _dataCollection.ArticleInstances, _dataCollection.TransportCollection, this.ProcessDiscount, this.EventCountry);
				// Clearing first makes the grid re-read the list even if Validate returned the
				// same list instance.
				this.DataGridValidations.ItemsSource = null;
                this.DataGridValidations.ItemsSource = _errors;

                if (Positions != null)
                {
                    PositionsChanged(this, Positions);
                }
				// Runs last, so the device check command reflects the positions that were just
				// validated.
				this.RefreshInstancesForDeviceCheckProtocol();
			}
			catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
		}

		/// <summary>
		/// Acts only on OVERBOOKING, UNDERBOOKING and MINIMUM_ORDER errors; every other type, or an
		/// empty Positions, does nothing. It collects the positions named by the error, selects
		/// them in the parent ProcessHandler and switches to its positions tab.
		/// </summary>
		private void ButtonResolve_Click_1(object sender, RoutedEventArgs e)
		{
			try
			{
				if (this.DataGridValidations.SelectedItem != null)
				{
					ValidationError valiError = (ValidationError)this.DataGridValidations.SelectedItem;
					if (valiError.ValidationErrorType.Value == "OVERBOOKING" || valiError.ValidationErrorType.Value == "UNDERBOOKING" || valiError.ValidationErrorType.Value == "MINIMUM_ORDER")
					{
						if (Positions != null && Positions.Count > 0)
						{
							// Keeps Positions order with no duplicates: hashcodes [A, C] over
							// positions A, B, C give [A, C].
							List<Position> errorPos = new List<Position>();
							foreach (Position pos in Positions)
							{
								for (int i = 0; i < valiError.ErrorSourcePositionHashcodes.Count; i++)
								{
									if (pos.Hashcode == valiError.ErrorSourcePositionHashcodes[i] && !errorPos.Contains(pos))
									{
										errorPos.Add(pos);
									}
								}
							}

							// If no ProcessHandler ancestor is found, the positions are collected
							// but nothing is selected.
							ProcessHandler processHandler = this.FindParent<ProcessHandler>();
							if (processHandler != null)
							{
								processHandler.SelectPositions(errorPos);
								processHandler.TabControl.SelectedItem = processHandler.TabItemPositions;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}
		/// <summary>
		/// An instance is due when any template in its summary has no check yet, or its newest
		/// check has expired before the position's last working day. Instances whose summary has no
		/// templates are never added. A failure in one position is logged and the remaining
		/// positions are still processed.
		/// </summary>
		public void RefreshInstancesForDeviceCheckProtocol()
		{
			this._instancesToDeviceCheck.Clear();

			if (this.Positions == null)
			{
				return;
			}

			foreach (Position position in this.Positions)
			{
				if (position.Articles != null && position.Articles.Count != 0)
				{
					try
					{
						List<ArticleInstance> articleInstances = position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article).ToList();
						// The lookup indexer returns an empty sequence for instances without
						// checks, so those count as never checked.
						ILookup<ArticleInstance, DeviceCheckArticle> deviceCheckLookup = DataCollection.CurrentInstance.GetDeviceCheckArticlesForArticles(articleInstances);
						
						foreach (ArticleInstance articleInst in articleInstances)
						{
							IEnumerable<DeviceCheckArticle> deviceChecksArt = deviceCheckLookup[articleInst];
							foreach (ArticleSummaryDeviceCheckTemplate template in articleInst.Summary.ArticleSummaryDeviceCheckTemplates)
							{
								IEnumerable<DeviceCheckArticle> checksForTemplate = deviceChecksArt.Where(dca => dca.ArticleSummaryDeviceCheckTemplates.Contains(template));
								DateTime? newestCheckDate = null;
								if (checksForTemplate.Any())
								{
									newestCheckDate = checksForTemplate.Max(dca => dca.Created);
								}
								// Not due only when the newest check plus IntervalDays reaches the
								// last working day. A check on day 10 with a 30-day interval
								// covers up to day 40, so a last working day of 45 makes the
								// instance due, while day 40 does not.
								if (newestCheckDate.HasValue && !(newestCheckDate.Value.AddDays(template.IntervalDays).Date < position.LastWorkingDay))
								{
									continue;
								}
								this._instancesToDeviceCheck.Add(articleInst);
								// One due template is enough, so the remaining templates of this
								// instance are skipped.
								break;
							}
						}
					}
					catch (Exception ex)
					{
						ex.Log();
					}
				}
			}
		}

		/// <summary>
		/// Cancelling the instance chooser ends the flow with no changes. Each chosen instance gets
		/// one new check, and only a saved protocol triggers CheckReview, which refreshes both
		/// validation and the due list.
		/// </summary>
		private void ButtonNewDeviceCheckProtocol_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				ArticleChooseHandler articleChooseHandler = new ArticleChooseHandler(this._dataCollection, ArticleType.GetTypes(false), false, null, true)
				{
					Owner = this._owner,
					SourceArticles = this._instancesToDeviceCheck,
					IsMultiselect = true
				};
				articleChooseHandler.Refresh();
				articleChooseHandler.ShowDialog();
				if (!articleChooseHandler.Saved)
				{
					return;
				}

				List<DeviceCheckArticle> deviceChecks = new List<DeviceCheckArticle>();
				foreach (ArticleInstance articleInst in articleChooseHandler.CurrentArticleInstances)
				{
					List<ArticleSummaryDeviceCheckTemplate> summaryTemplates = new List<ArticleSummaryDeviceCheckTemplate>();
					// Exactly one template is used without asking. A null, empty or larger
					// template list opens the template chooser instead.
					if (articleInst.Summary.ArticleSummaryDeviceCheckTemplates?.Count == 1)
					{
						summaryTemplates.AddRange(articleInst.Summary.ArticleSummaryDeviceCheckTemplates);
					}
					else
					{
						ArticleSummaryDeviceCheckTemplateChooseHandler tempChooseHandler = new ArticleSummaryDeviceCheckTemplateChooseHandler(this._dataCollection, articleInst.Summary.ArticleSummaryDeviceCheckTemplates)
						{
							Owner = this._owner
						};
						tempChooseHandler.ShowDialog();
						// If the template chooser is cancelled, the check is still created with an
						// empty template list.
						if (tempChooseHandler.Saved)
						{
							summaryTemplates.AddRange(tempChooseHandler.SelectedObjects);
						}
					}
					DeviceCheckArticle check = DeviceCheckController.CreateDeviceCheckArticle(this._dataCollection, articleInst, summaryTemplates);
					deviceChecks.Add(check);
				}

				// The protocol is tied to the current process through its Hashcode, so Process
				// must be set.
				DeviceCheckProtocolHandler deviceCheckProtocolHandler = new DeviceCheckProtocolHandler(this._dataCollection, deviceChecks, this.Process.Hashcode)
				{
					Owner = this._owner
				};
				deviceCheckProtocolHandler.ShowDialog();
				if (deviceCheckProtocolHandler.Saved)
				{
					this.CheckReview();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

        /// <summary>
        /// Only hides the subtotal, tax and total rows and never shows them again; weight and
        /// volume stay visible regardless of the READ_PRICES right.
        /// </summary>
        private void HandlePricesVisibility()
        {
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                GridSummaryReviewSubtotal.Visibility = Visibility.Collapsed;
                GridSummaryReviewTax.Visibility = Visibility.Collapsed;
                GridSummaryReviewTotal.Visibility = Visibility.Collapsed;
            }
        }
    }
}
