/*
 * Turns a transport package's delivery note into a receipt note from a single typed package
 * identifier. Saving looks the package up among the loaded packages and asks the data collection
 * to append the processes filtered on that package's hashcode. It then picks the package's
 * delivery note from them. Each missing step shows an error and keeps the dialog open. Otherwise
 * the note is fully converted, the package is marked Shipped and stored, Saved becomes true and
 * the window closes. The parameterless constructor takes its data from
 * DataCollection.CurrentInstance.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler {
	/// <summary>
	/// Interaction logic for TransportPackageFastReceiptNoteHandler.xaml
	/// </summary>
	public partial class TransportPackageFastReceiptNoteHandler : Window, IFastReceiptNoteHandler, IWindow {

		#region Instance Member Variables

			private DataCollection _dataCollection;
			private ControlTranslator _controlTranslator;
			/// <summary>
			/// Set only after the package has been stored, so a caller reading Saved after the
			/// dialog closes learns whether the whole save went through.
			/// </summary>
			private bool _saved;

		#endregion

		#region Instance Properties

			public bool Saved { get { return this._saved; } }

		#endregion 
 	 
		#region Constructors

			/// <summary>
			/// No arguments are taken, so the data comes from the shared current DataCollection.
			/// </summary>
			public TransportPackageFastReceiptNoteHandler() {
				this.Initialize(DataCollection.CurrentInstance);
			}

		#endregion

		#region Instance Methods

			#region Public

                public RoutedCommand CommandSave = new RoutedCommand();
                public RoutedCommand CommandCancel = new RoutedCommand();
				public RoutedCommand CommandApply = new RoutedCommand();

			/// <summary>
			/// Ctrl+S and Ctrl+Enter both run Save, and Escape runs Cancel.
			/// </summary>
			public void HandleCommandBindings() {

				// Handle Save
				CommandBinding commandSave = new CommandBinding(this.CommandSave, this.ButtonSave_Click);
				this.CommandBindings.Add(commandSave);
				this.ButtonSave.Command = this.CommandSave;



				// Handle Cancel
				CommandBinding commandCancel = new CommandBinding(this.CommandCancel, this.ButtonCancel_Click);
				this.CommandBindings.Add(commandCancel);
				this.ButtonCancel.Command = this.CommandCancel;

				// Add keyboard commands
				Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandSave);
				Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, this.CommandSave);
				Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);

			}

			#endregion

			#region Private

			private void Initialize(DataCollection dataCollection) {
				this.InitializeComponent();
				this._dataCollection = dataCollection;
                this._controlTranslator = ControlTranslator.Instance(dataCollection);
				this.TranslateControls();
				this.HandleCommandBindings();
				
			}
			
			#endregion

		#endregion

		#region Ui Region

			private void TranslateControls() {
				this.Title = this._controlTranslator.TranslateCode("TransportPackageFastReceiptNoteHandler");
				this._controlTranslator.TranslateLabel(this.LabelName, "FormTransportPackageNumber");
				this._controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
				this._controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
			}

		#endregion

		#region EventHandlers

			private void ButtonSave_Click( object sender, RoutedEventArgs e ) {
				try {
                    // The match is exact and case-sensitive on the raw text, so surrounding spaces
                    // prevent a match. If several packages share the identifier, the first one
                    // wins.
                    TransportPackage package = this._dataCollection.TransportPackages.FirstOrDefault(p => p.Identifier == this.TextBoxName.Text);
                    if (package == null) {
                        PopupControls.ErrorDialogue(this, this._dataCollection.Configuration,
                            this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                                "ErrorMessageTransportPackageNotFound"),
                            this._dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
                        return;
                    }

                    // Single quotes in the hashcode are doubled so the value stays inside its
                    // quoted literal; for example, a'b becomes a''b. A null hashcode is
                    // interpolated as an empty value.
                    this._dataCollection.AppendProcesses($"ParentTransportPackageHashcode='{package.Hashcode?.Replace("'", "''")}'");

                    // Only a DeliveryNote process belonging to this package qualifies. The search
                    // runs over the whole Processes list after the append.
                    Process deliverNote = this._dataCollection.Processes.FirstOrDefault(p =>
                        p.ParentTransportPackageHashcode == package.Hashcode &&
                        p.ProcessVariation == ProcessVariation.DeliveryNote );

                    if (deliverNote == null) {
                        PopupControls.ErrorDialogue(this, this._dataCollection.Configuration,
                            this._dataCollection.Configuration.TranslationCollection.GetTranslation(
                                "ErrorMessageDeliveryNoteNotFound"),
                            this._dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
                        return;
                    }

                    // A full conversion is requested, and the converted process returned through
                    // the out parameter is discarded.
                    ConvertProcessOptions options = new ConvertProcessOptions();
                    options.FullConversion = true;
                    // The status change and the store only happen after the conversion stored a
                    // receipt note. If it failed or was cancelled, the dialog stays open.
                    if (!ProcessUIController.ConvertProcess(this, this._dataCollection, deliverNote, ProcessVariation.ReceiptNote, out _, options)) {
                        return;
                    }

                    package.Status = TransportPackageStatus.Shipped;
                    package.HasChanged = true;
                    // If storing throws, the exception is logged, Saved stays false and the dialog
                    // remains open.
                    StoringProcessor.HandleStorable(package);
                    this._saved = true;

                    this.Close();
				} catch(Exception ex) {
					ex.Log();
				}
			}

			private void ButtonCancel_Click( object sender, RoutedEventArgs e ) {
				try {
					this.Close();
				} catch( Exception ex ) {
					ex.Log();
				}
			}

			private void Window_Loaded( object sender, RoutedEventArgs e ) {
				try {
					SplashScreenFactory.StopSplashScreen(true);
					this.Activate();
				} catch( Exception ex ) {
					ex.Log();
				}
			}

			/// <summary>
			/// Returns focus to the owner window, if any, once this dialog closes.
			/// </summary>
			private void Window_Closed( object sender, EventArgs e ) {
				try {
					if(this.Owner != null) {
						this.Owner.Activate();
					}
				} catch( Exception ex ) {
					ex.Log();
				}
			}

		#endregion

	}

}
