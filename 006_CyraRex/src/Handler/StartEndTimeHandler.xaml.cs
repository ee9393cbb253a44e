/*
 * A WPF window lets the user choose a start and end time of day, shows its captions in translated
 * form, and hands the chosen times back through StartTime, EndTime and Saved. The constructor
 * loads the XAML, then Initialize stores the data collection that translation, validation text and
 * the closing dialog all read from. It also wires the Save and Cancel commands to buttons and
 * keys, and fills both pickers. The picker change handlers keep the hour and minute properties in
 * step. Save only copies the picker values once start is not after end, and closing with unsaved
 * changes can ask whether to save or stop the close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
	/// <summary>
	/// Interaction logic for StartEndTimeHandler.xaml
	/// </summary>
	public partial class StartEndTimeHandler :Window
	{
		/// <summary>
		/// Set once in Initialize; translation, the validation message and both popups read it, so
		/// Initialize must run before any of them.
		/// </summary>
		private DataCollection _dataCollection;

		public TimeSpan StartTime
		{
			// Built from hour and minute only, so seconds always read as zero, e.g. hour 8 and
			// minute 30 give 08:30:00.
			get { return new TimeSpan(StartHour,StartMinute, 0); }
			// Only the Hours and Minutes parts are kept; a value of 1.02:15:40 stores hour 2 and
			// minute 15, dropping the day and seconds.
			private set
			{
				StartHour = value.Hours;
				StartMinute = value.Minutes;
			}
		}

		public TimeSpan EndTime
		{
			get { return new TimeSpan(EndHour, EndMinute, 0); }
			private set
			{
				EndHour = value.Hours;
				EndMinute = value.Minutes;
			}
		}

		public int StartHour { get; set; }

		public int StartMinute { get; set; }

		public int EndHour { get; set; }

		public int EndMinute { get; set; }

		public bool Saved { get; set; }

		/// <summary>
		/// Each window gets its own command instances; HandleCommandBindings ties them to the
		/// handlers, the buttons and the key gestures.
		/// </summary>
		public RoutedCommand CommandSave = new RoutedCommand();

		public RoutedCommand CommandCancel = new RoutedCommand();

		public StartEndTimeHandler(DataCollection dataCollection, TimeSpan startTime, TimeSpan endTime)
		{
			this.InitializeComponent();

			this.Initialize(dataCollection, startTime, endTime);
		}



		public void Initialize(DataCollection dataCollection, TimeSpan startTime, TimeSpan endTime)
		{
			this._dataCollection = dataCollection;

			TranslateControls();
			HandleCommandBindings();

			TimePickerStart.SetTime(startTime);
			TimePickerEnd.SetTime(endTime);

		}



		public void TranslateControls()
		{
			ControlTranslator translator = ControlTranslator.Instance(this._dataCollection);

			translator.TranslateWindow(this, "TitleStartEndTimePicker");

			translator.TranslateLabel(LabelTimePickerStart, "FormStart");
			translator.TranslateLabel(LabelTimePickerEnd, "FormEnd");

			//Buttons
			translator.TranslateButton(ButtonSave, "ButtonSave");
			translator.TranslateButton(ButtonCancel, "ButtonCancel");
		}



		/// <summary>	
		/// Creates command bindings
		/// </summary>
		public void HandleCommandBindings()
		{
			// Binding on the window itself lets both the button and the key gesture reach the same
			// handler.
			CommandBinding commandBindingSave = new CommandBinding(CommandSave, this.SaveButton_Click);
			this.CommandBindings.Add(commandBindingSave);
			this.ButtonSave.Command = CommandSave;

			CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, this.CancelButton_Click);
			this.CommandBindings.Add(commandBindingCancel);
			this.ButtonCancel.Command = CommandCancel;

			// Ctrl+Return triggers Save and Escape triggers Cancel.
			Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
		}



		private void TimePickerStart_TimeChanged(object sender, EventArgs e)
		{
			try
			{
				// A failing read is logged and swallowed, leaving the previous start hour and
				// minute unchanged.
				this.StartTime = TimePickerStart.GetTime();
			}
			catch (Exception exc)
			{
				exc.Log();
			}
		}

		private void TimePickerEnd_TimeChanged(object sender, EventArgs e)
		{
			try
			{
				this.EndTime = TimePickerEnd.GetTime();
			}
			catch (Exception exc)
			{
				exc.Log();
			}
		}

		private bool FormIsValid(ref string errorMessage)
		{
			bool result = true;
			// The builder starts from the incoming text, so messages are appended rather than
			// replaced.
			System.Text.StringBuilder sb = new System.Text.StringBuilder(errorMessage);

			//start kann nicht nach Ende liegen!
			if (TimePickerStart.GetTime() > TimePickerEnd.GetTime()) 
			{
				// The comparison is strict, so equal times pass: 09:00 to 09:00 is valid, 10:00 to
				// 09:00 is not.
				result = false;
				sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTimes"));
			}

			errorMessage = sb.ToString();

			return result;
		}

		public bool Save()
		{
			bool result = false;

			string errorMessage = string.Empty;

			// On failure nothing is stored, the popup shows the collected message and the window
			// stays open.
			if (this.FormIsValid(ref errorMessage) == true)
			{
				this.StartTime = TimePickerStart.GetTime();
				this.EndTime = TimePickerEnd.GetTime();
				result = true;
			}
			else
			{
				PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
			}

			return result;
		}


		private void CancelButton_Click(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				this.Close();
			}
			catch (Exception exc)
			{
				exc.Log();
			}
		}

		/// <summary>
		/// Click on button save
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SaveButton_Click(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (this.Save() == true)
				{
					// Saved is set before Close so Window_Closing sees it and skips the save
					// question.
					Saved = true;
					this.Close();
				}
			}
			catch (Exception exc)
			{
				exc.Log();
			}
		}


		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Stops the splash screen, then brings this window to the front.
				SplashScreenFactory.StopSplashScreen(true);
				this.Activate();
			}
			catch (Exception exc)
			{
				exc.Log();
			}
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			try
			{
				if (this.Owner != null)
				{
					// Focus goes back to the owner window after closing; nothing happens when
					// there is no owner.
					this.Owner.Activate();
				}
			}
			catch (Exception exc)
			{
				exc.Log();
			}
		}


		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// The question appears only while the save button is enabled, the current user's
				// setting asks for it and nothing has been saved yet; the setting is read from
				// DataCollection.CurrentInstance, not from _dataCollection.
				if (ButtonSave.IsEnabled == true)
				{
					if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing == true && Saved == false)
					{
						MessageBoxResult result = PopupControls.YesNoCancelDialogue(this,
																					this._dataCollection.Configuration,
																					this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
																					this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
						// Yes saves and closes, or keeps the window open if validation fails; No
						// closes without saving; Cancel keeps the window open.
						if (result == MessageBoxResult.Yes)
						{
							if (this.Save() == true)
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
			}
			catch (Exception exc)
			{
				exc.Log();
			}
		}
	}
}
