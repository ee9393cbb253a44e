/*
 * Dialog for entering a tracking number and picking a tracking provider for a TrackingIdentifier.
 * The one-argument constructor creates a new identifier flagged as loaded, not stored and
 * unchanged. The two-argument constructor edits the given identifier and fills the controls from
 * it. Save checks both fields, writes them into the identifier and marks an already stored
 * identifier as changed; nothing is persisted here, and Saved and TrackingIdentifier are exposed
 * for the caller. Closing without saving can ask whether to save, depending on the current user's
 * setting.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
	/// <summary>
	/// Interaction logic for TrackingNumberHandler.xaml
	/// </summary>
	public partial class TrackingNumberHandler : Window
	{
		#region Fields

		private DataCollection _dataCollection;

		/// <summary>
		/// These commands are public fields; HandleCommandBindings binds them to the buttons and
		/// keys.
		/// </summary>
		public RoutedCommand CommandCancel = new RoutedCommand();
		public RoutedCommand CommandSave = new RoutedCommand();

		#endregion

		#region Properties

		public bool Saved { get; private set; }

		public TrackingIdentifier TrackingIdentifier { get; private set; }

		#endregion

		#region Constructor

		public TrackingNumberHandler(DataCollection dataCollection)
		{
			Initialize(dataCollection);

			// The flags describe a new identifier, so a later Save leaves HasChanged false.
			TrackingIdentifier = new TrackingIdentifier
			{
				IsLoaded = true,
				IsStored = false,
				HasChanged = false
			};
		}

		public TrackingNumberHandler(DataCollection dataCollection, TrackingIdentifier trackingIdentifier)
		{
			Initialize(dataCollection);

			TrackingIdentifier = trackingIdentifier;
			// Runs after Initialize, so the combo's ItemsSource is already set. The provider is
			// selected only if it matches an item from GetTrackingProviders.
			TextBoxTrackingNumber.Text = TrackingIdentifier.TrackingNumber;
			ComboBoxProvider.SelectedItem = TrackingIdentifier.TrackingProvider;
		}

		private void Initialize(DataCollection dataCollection)
		{
			// Both constructors go through this method, so the XAML is always loaded before any
			// control is touched.
			InitializeComponent();

			_dataCollection = dataCollection;

			TranslateControls();
			HandleCommandBindings();

			ComboBoxProvider.ItemsSource = TrackingProvider.GetTrackingProviders();
		}

		#endregion

		#region Members

		private void TranslateControls()
		{
			Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleTrackingNumberHandler");
			LabelTrackingNumber.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTrackingNumber");
			LabelProvider.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormTrackingProvider");

			ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
			ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
		}

		private void HandleCommandBindings()
		{
			// Save
			var commandSaveBinding = new CommandBinding(CommandSave, ButtonSave_Click);
			CommandBindings.Add(commandSaveBinding);

			ButtonSave.Command = CommandSave;

			// Cancel
			var commandCancelBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
			CommandBindings.Add(commandCancelBinding);
			ButtonCancel.Command = CommandCancel;

			// Ctrl+S and Ctrl+Return both save, and Escape cancels.
			Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
		}

		private bool Save(bool validate = true)
		{
			var errorMessage = string.Empty;
			var saved = false;

			if (IsValid(ref errorMessage))
			{
				TrackingIdentifier.TrackingNumber = TextBoxTrackingNumber.Text;
				TrackingIdentifier.TrackingProvider = ComboBoxProvider.SelectedItem as TrackingProvider;

				// Only identifiers that are already stored get HasChanged; new ones keep false.
				if (TrackingIdentifier.IsStored)
				{
					TrackingIdentifier.HasChanged = true;
				}

				saved = true;
			}
			else
			{
				// The popup appears only when IsValid produced message text.
				if (!string.IsNullOrEmpty(errorMessage))
				{
					PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false, 0, 0);
				}
				saved = false;
			}

			return saved;
		}

		private bool IsValid(ref string errorMessage)
		{
			// The builder starts from the incoming message, so text passed in is kept; Save passes
			// an empty string.
			var sb = new StringBuilder(errorMessage);

			var isValid = true;

			// check tracking number
			if (string.IsNullOrEmpty(TextBoxTrackingNumber.Text))
			{
				sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTrackingNumber"));
				isValid = false;
			}

			// check provider
			if (ComboBoxProvider.SelectedItem == null)
			{
				sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTrackingProvider"));
				isValid = false;
			}
			
			// Both failures can appear together: an empty number with no provider gives two lines.
			errorMessage = sb.ToString();

			return isValid;
		}
		#endregion

		#region Event Handling

		private void ButtonSave_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var isSaved = Save();
				if (isSaved)
				{
					Saved = true;
					Close();
				}
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}

		private void ButtonCancel_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Close();
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Stops the splash screen once this window has loaded, then brings the window to
				// the front.
				SplashScreenFactory.StopSplashScreen();

				Activate();
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			try
			{
				if (Owner != null)
				{
					// Gives focus back to the owner window after this dialog closes.
					Owner.Activate();
				}
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// The prompt appears only when saving is enabled, the current user's setting asks
				// for it and no save has happened yet. A successful save through the button sets
				// Saved before Close, so that close does not prompt.
				if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
				{
					var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
						_dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
						_dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

					// Yes saves and cancels the close if the save fails; No closes without saving;
					// Cancel keeps the window open.
					if (result == MessageBoxResult.Yes)
					{
						// save
						var isSaved = Save();

						// check if save was successfull
						if (isSaved)
						{
							Saved = true;
						}
						else
						{
							e.Cancel = true;
						}
					}
					else if (result == MessageBoxResult.Cancel)
					{
						e.Cancel = true;
					}
				}
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}

		#endregion
	}
}
