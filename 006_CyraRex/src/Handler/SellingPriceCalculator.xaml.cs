/*
 * Shows a read-only breakdown of a proposed selling price for a rental article instance. The
 * constructor loads translations and the close binding. AugmentForm then fetches the article's
 * income and service cost from ArticleController and combines them with its normalized purchasing
 * price. All four amounts are written to the form as text with two decimals, each beside the
 * default currency's ISO code, and the only action offered is closing the window.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Windows.Input;

namespace CyraRex.Handler {

	/// <summary>
	/// Interaction logic for SellingPriceCalculator.xaml
	/// </summary>
	public partial class SellingPriceCalculator : System.Windows.Window {

		#region Instance Member Variables

			private DataCollection _dataCollection;
			private ControlTranslator _controlTranslator;
			private bool _saved;

		#endregion

		#region Instance Properties

			public bool Saved {
				get { return this._saved; }
			}

		#endregion 
 	 
		#region Constructors

			/// <summary>
			/// Initialize must run before AugmentForm, which writes into controls and reads
			/// _dataCollection, both of which Initialize sets up.
			/// </summary>
			public SellingPriceCalculator(DataCollection dataCollection, ArticleInstance currentArticle) {
				this.Initialize(dataCollection);
				this.AugmentForm(currentArticle);
			}
		
		#endregion

		#region Instance Methods

			public RoutedCommand CommandSave = new RoutedCommand();
			public RoutedCommand CommandCancel = new RoutedCommand();
			public RoutedCommand CommandApply = new RoutedCommand();
		

			/// <summary>
			/// Only the close button is bound: it and the Escape key both run CommandCancel.
			/// </summary>
			public void HandleCommandBindings() {

				//Handle ButtonClose
				CommandBinding commandClose = new CommandBinding(this.CommandCancel, this.ButtonClose_Click);
				this.CommandBindings.Add(commandClose);
				this.ButtonClose.Command = this.CommandCancel;
				Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);

			}

			private void Initialize(DataCollection dataCollection) {
				this.InitializeComponent();
				this._dataCollection = dataCollection;
				this._controlTranslator = ControlTranslator.Instance(dataCollection);
				this.TranslateControls();
				this.HandleCommandBindings();
			}

            /// <summary>
            /// The proposal is purchasing price minus income plus service cost. For example, 1000 -
            /// 300 + 50 gives 750, shown as 750.00. Income larger than purchasing price plus
            /// service cost yields a negative proposal, which is shown as it is.
            /// </summary>
            private void AugmentForm(ArticleInstance currentArticle)
            {
                decimal income =
                    ArticleController.GetInstanceIncomeForRentalArticle(_dataCollection, currentArticle);
                decimal serviceCost =
                    ArticleController.GetServiceCostForRentalArticle(_dataCollection, currentArticle);
                decimal proposedPrice = currentArticle.PurchasingPriceNormalized - income + serviceCost;

                // N2 formatting follows the current culture, so 1234.5 may appear as 1,234.50 or
                // 1.234,50 depending on the machine's settings.
                this.TextBoxIncomeValue.Content = income.ToString("N2");
                this.TextBoxProposedPrice.Content = proposedPrice.ToString("N2");
                this.TextBoxPurchasingPrice.Content = currentArticle.PurchasingPriceNormalized.ToString("N2");
                this.TextBoxServiceCost.Content = serviceCost.ToString("N2");
                
            }

		#endregion

		#region Ui Region

			private void TranslateControls() {

                this.Title = this._controlTranslator.TranslateCode("TitleSellingPriceCalculator");
                this._controlTranslator.TranslateLabel(this.LabelIncomeValue, "FormRevenueNet");
                this._controlTranslator.TranslateLabel(this.LabelProposedPrice, "FormProposedPrice");
                this._controlTranslator.TranslateLabel(this.LabelPurchasingPrice, "FormPurchasingPrice");
                this._controlTranslator.TranslateLabel(this.LabelServiceCost, "FormServiceCost");

                // The ISO code is passed in as the translation code, so the same currency text
                // labels all four amounts.
                this._controlTranslator.TranslateLabel(this.LabelRevenueCurrency, this._dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
                this._controlTranslator.TranslateLabel(this.LabelProposedPriceCurrency, this._dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
                this._controlTranslator.TranslateLabel(this.LabelPurchasingPriceCurrency, this._dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
                this._controlTranslator.TranslateLabel(this.LabelServiceCostCurrency, this._dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
                


                this._controlTranslator.TranslateButton(this.ButtonClose, "ButtonClose");
			}

		#endregion

		#region EventHandlers
		 
			private void ButtonClose_Click(object sender, System.Windows.RoutedEventArgs e) {
				try {
					this.Close();
				} catch(Exception ex) {
					ex.Log();
				}
			}

			private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {
				try {
					SplashScreenFactory.StopSplashScreen(true);
					this.Activate();
				} catch(Exception ex) {
					ex.Log();
				}
			}

			/// <summary>
			/// Returns focus to the owner window, if any, once this window closes.
			/// </summary>
			private void Window_Closed(object sender, EventArgs e) {
				try {
					if(this.Owner != null) {
						this.Owner.Activate();
					}
				} catch(Exception ex) {
					ex.Log();
				}
			}

		#endregion

	}

}
