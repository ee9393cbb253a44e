using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
	/// <summary>
	/// Interaction logic for PersonVehicleSelectHandler.xaml
	/// </summary>
	public partial class PersonVehicleSelectHandler : Window
	{
		#region Propertys

		private DataCollection _dataCollection;

		private PersonVehicle _currentStorable;
		public PersonVehicle CurrentStorable
		{
			get { return this._currentStorable; }
			set { this._currentStorable = value; }
		}

		public bool Saved { get; set; }

        public bool IsReadOnly { get; set; }

        public EditMode EditMode { get; private set; }

        public RoutedCommand CommandSave = new RoutedCommand();
		public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        private Person _person;

        #endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="PersonVehicleSelectHandler"/> class.
		/// </summary>
		public PersonVehicleSelectHandler(DataCollection dataCollection, Person person)
		{
            // The person is stored before Initialize runs, because Initialize passes it to the
            // user control.
            _person = person;
			this.InitializeComponent();
			this.Initialize(dataCollection);
		}

		#region Methodes

		/// <summary>
		/// Initializes the window.
		/// </summary>
		/// <param name="dataCollection">Datacollection</param>
		public void Initialize(DataCollection dataCollection)
		{
			this._dataCollection = dataCollection;

			// HandleCommandBindings
			this.HandleCommandBindings();

			// Translate
			this.HandleTranslation();

			//Initialize User Control
			this.PersonVehicleUserControl.Initialize(dataCollection, this);
            // Loads the vehicles of this person into the grid the user selects from.
            this.PersonVehicleUserControl.AugmentForm(this._person,true);

        }

		/// <summary>
		/// Handles translation of controls in window
		/// </summary>
		private void HandleTranslation()
		{
			var controlTranslator = ControlTranslator.Instance(this._dataCollection);
			controlTranslator.TranslateWindow(this, "PersonVehicleHandler");
			controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
			controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
		}

		/// <summary>
		/// Handles all command bindings for this window
		/// </summary>
		private void HandleCommandBindings()
		{
			// Save
			CommandBinding commandBindingSave = new CommandBinding(this.CommandSave, CommandSave_Executed, CanSave);
			this.CommandBindings.Add(commandBindingSave);
			this.ButtonSave.Command = this.CommandSave;

			//Cancel
			CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
			this.CommandBindings.Add(commandBindingCancel);
			this.ButtonCancel.Command = CommandCancel;

			Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
		}

		/// <summary>
		/// Checks if Save Command is enabled
		/// </summary>
		private void CanSave(object sender, CanExecuteRoutedEventArgs e)
		{
			// Saving is allowed only while the form is editable and exactly one row is selected;
			// with zero or several rows, both the button and Ctrl+Return are disabled.
			e.CanExecute = this.ButtonSave.IsEnabled && this.PersonVehicleUserControl.DataGrid.SelectedItems.Count == 1;
		}

		/// <summary>
		/// Execute Save and close window
		/// </summary>
		private void CommandSave_Executed(object sender, RoutedEventArgs e)
		{
			try
			{
				string errorMessage = string.Empty;
				if (this.Validate(ref errorMessage))
				{
					this.Save();
                    // Saved must be true before Close so that Window_Closing does not ask the save
                    // question again.
                    this.Saved = true;
                    this.Close();
				}
				else
				{
					PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage, false);
				}
			}
			catch (Exception ex)
			{
				ex.Log(this.CurrentStorable);
			}
		}

		/// <summary>
		/// Execute Cancel and close window
		/// </summary>
		private void CommandCancel_Executed(object sender, RoutedEventArgs e)
		{
			try
			{
				this.Close();
			}
			catch (Exception ex)
			{
				ex.Log(this.CurrentStorable);
			}
		}

		#endregion

		#region Save and Validate

        /// <summary>
        /// The message argument is not used; only the Save button's enabled state changes, which in
        /// turn disables CanSave and the closing question.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            this.IsReadOnly = readOnly;
            this.ButtonSave.IsEnabled = !readOnly;
        }

		/// <summary>
		/// Checks if Form is valid
		/// </summary>
		/// <returns>True if Form is valid</returns>
		public bool Validate()
		{
			string errorMessage = string.Empty;
			return this.Validate(ref errorMessage);
		}

		/// <summary>
		/// Checks if Form is valid
		/// </summary>
		/// <returns>True if Form is valid</returns>
		public bool Validate(ref string errorMessage)
		{
            // There is nothing to check here; the single-selection rule is enforced by CanSave
            // instead.
            return true;
		}

        /// <summary>
		/// Takes the selected vehicle as the current storable
		/// </summary>
		/// <returns>True if Form could save</returns>
		public bool Save()
		{
            // CurrentStorable is null if the selected item is not a PersonVehicle.
            this.CurrentStorable = this.PersonVehicleUserControl.DataGrid.SelectedItem as PersonVehicle;


            this.Saved = true;
            return true;
		}
        #endregion


        #region EventHandler
        private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				SplashScreenFactory.StopSplashScreen();
                this.Activate();
			}
			catch (Exception ex)
			{
				ex.Log(this.CurrentStorable);
			}
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			try
			{
				if (this.Owner != null)
				{
					this.Owner.Activate();
				}
			}
			catch (Exception ex)
			{
				ex.Log(this.CurrentStorable);
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// The question appears only when saving is possible, the user has chosen to be
				// asked, and nothing has been saved yet.
				if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
				{
					var questionResult =
						PopupControls.YesNoCancelDialogue(this,
							this._dataCollection.Configuration,
							this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
							this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"),
							MessageBoxResult.None);

					if (questionResult == MessageBoxResult.Yes)
					{
						string errorMessage = null;
						if (this.Validate(ref errorMessage))
						{
							// As with CanSave, a vehicle is taken only when exactly one row is
							// selected; otherwise the window closes without a choice.
							if (this.PersonVehicleUserControl.DataGrid.SelectedItems.Count == 1)
							{
								this.Save();
								this.Saved = true;
							}
						}
						else
						{
							PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage, false);
							// Closing is stopped so the user can correct the form before leaving.
							e.Cancel = true;
						}
					}

					if (questionResult == MessageBoxResult.Cancel)
					{
						e.Cancel = true;
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log(this.CurrentStorable);
			}
        }

        #endregion

    }
}
