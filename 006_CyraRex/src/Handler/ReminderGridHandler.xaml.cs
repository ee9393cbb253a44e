/*
 * Lets the user pick one or more reminders from a grid and attach them as children of a given
 * parent reminder. The constructor loads translations, command bindings and the embedded grid
 * control, then passes the grid the hashcodes of reminders to leave out. Choosing, by button,
 * Ctrl+S, Ctrl+Enter or a double click on a row, sets each selected reminder's ParentReminder to
 * the stored parent, stores it and closes the window. Editing opens a separate dialog for the
 * selected reminder and re-filters the grid only when that dialog reports a save.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DatabaseApi.Adapter;
using CyraRex.Resources;

namespace CyraRex.Handler {

	/// <summary>
	/// Interaction logic for ReminderGridHandler.xaml
	/// </summary>
	public partial class ReminderGridHandler : Window {

		#region Instance Member Variables

	    /// <summary>
	    /// Window passed in by the caller and handed to the grid control and to the edit dialog; it
	    /// is kept apart from the window's own Owner property, which Window_Closed reactivates.
	    /// </summary>
	    private Window _owner;
	    private DataCollection _dataCollection;
	    private Configuration _configuration;
	    private ControlTranslator _controlTranslator;
	    private Database _client;
        private Dictionary<string, RoutedCommand> _commandCollection;
        /// <summary>
        /// Reminder that every chosen reminder is attached to in ButtonChoose_Click.
        /// </summary>
        private Reminder _parentReminder;

        public RoutedCommand CommandEdit = new RoutedCommand();
	    public RoutedCommand CommandChoose = new RoutedCommand();
	    public RoutedCommand CommandCancel = new RoutedCommand();

		#endregion

		#region Constructors

        /// <summary>
        /// Initialize runs first because it loads the XAML controls the filter is written into.
        /// filterReminders must not be null, and reminders sharing a hashcode collapse into one
        /// entry of the hash set.
        /// </summary>
        public ReminderGridHandler(Window owner, DataCollection dataCollection, Reminder parentReminder, List<Reminder> filterReminders ) {
	        this.Initialize(owner, dataCollection);
	        this._parentReminder = parentReminder;
            this.ReminderGridUserControl.FilterReminderHashcodesToRemove = filterReminders.Select(r => r.Hashcode).ToHashSet();
            this.ReminderGridUserControl.AugmentControl();
		}

		#endregion

		#region Instance Methods

        /// <summary>
        /// Binds each of the three buttons to its own command and handler. Ctrl+S and Ctrl+Enter
        /// both run Choose, and Escape runs Cancel; Edit has no shortcut.
        /// </summary>
        public void HandleCommandBindings() {
            this._commandCollection = new Dictionary<string, RoutedCommand>();

            // Handle Edit Command
            CommandBinding commandEdit = new CommandBinding(this.CommandEdit, this.ButtonEdit_Click);
            this.EditButton.Command = this.CommandEdit;
            this.CommandBindings.Add(commandEdit);

            // Handle Choose Command
            CommandBinding commandChoose = new CommandBinding(this.CommandChoose, this.ButtonChoose_Click);
            this.ChooseButton.Command = this.CommandChoose;
            this.CommandBindings.Add(commandChoose);

            // Handle Cancel Command
            CommandBinding commandCancel = new CommandBinding(this.CommandCancel, this.ButtonCancel_Click);
            this.CancelButton.Command = this.CommandCancel;
            this.CommandBindings.Add(commandCancel);

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandChoose);
	        Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, this.CommandChoose);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
        }

        /// <summary>
        /// InitializeComponent has to come first, since translation, command binding and grid setup
        /// all reach the named controls it loads. The double-click handler is handed to the grid
        /// control here, so a choice can start from inside the grid.
        /// </summary>
        private void Initialize(Window owner, DataCollection dataCollection) {
            this.InitializeComponent();
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._configuration = this._dataCollection.Configuration;
            this._client = dataCollection.Client;
            this._controlTranslator = ControlTranslator.Instance(dataCollection);
            this.TranslateControls();
            this.HandleCommandBindings();
            
            this.ReminderGridUserControl.Initialize(this._owner, dataCollection, true, OnReminderGridMouseDoubleClick);
        }

        #region EventHandler

        /// <summary>
        /// Only a double click that lands inside a DataGridRow counts as a choice; clicks on
        /// headers or empty grid space find no row ancestor and do nothing. ButtonChoose_Click gets
        /// null event args, which it never reads.
        /// </summary>
        private void OnReminderGridMouseDoubleClick( object sender, MouseButtonEventArgs e ) {
            try {
                if( sender is System.Windows.Controls.DataGrid ) {
                    IInputElement element = e.MouseDevice.DirectlyOver;
                    if( element != null && element is FrameworkElement ) {
                        if( ( (FrameworkElement)element ).FindAncestor<System.Windows.Controls.DataGridRow>() != null ) {
                            ButtonChoose_Click( this, null );
                        }
                    }
                }

            } catch( Exception ex ) {
                ex.Log();
            }
        }

        #endregion

        private void TranslateControls() {
            this._controlTranslator.TranslateWindow(this, "TitleReminderRelationHandler");
            this._controlTranslator.TranslateButton(this.EditButton, "ButtonEdit");
            this._controlTranslator.TranslateButton(this.ChooseButton, "ButtonChoose");
            this._controlTranslator.TranslateButton(this.CancelButton, "ButtonCancel");
		}

		#endregion

		#region EventHandlers

        /// <summary>
        /// Works on the single SelectedItem even when several rows are selected; with no selection
        /// nothing happens. The modal edit dialog is owned by the caller's window, not by this one.
        /// </summary>
        private void ButtonEdit_Click(object sender, RoutedEventArgs e) {
			try {
				if( this.ReminderGridUserControl.DataGridReminder.SelectedItem != null ) {
					Reminder reminder = (Reminder)this.ReminderGridUserControl.DataGridReminder.SelectedItem;

                    NewReminderHandler handler = new NewReminderHandler(this._owner, this._dataCollection, reminder);
                    handler.Owner = this._owner;
                    handler.ShowDialog();

                    // A cancelled edit leaves the grid as it is; only a save re-filters it.
                    if( handler.Saved ) {
                        this.ReminderGridUserControl.FilterReminder();
                    }
					
				}
			} catch(Exception ex) {
				ex.Log();
			}
		}

        /// <summary>
        /// Selected reminders are stored one at a time, so if storing throws part way, the earlier
        /// ones are already stored, the exception is logged and the window stays open.
        /// </summary>
        private void ButtonChoose_Click(object sender, RoutedEventArgs e) {
			try {
				if( this.ReminderGridUserControl.DataGridReminder.SelectedItems != null && this.ReminderGridUserControl.DataGridReminder.SelectedItems.Count > 0 ) {

					foreach( Reminder reminder in this.ReminderGridUserControl.DataGridReminder.SelectedItems ) {
                        reminder.ParentReminder = this._parentReminder;
                        StoringProcessor.HandleStorable(reminder);
                    }
				}

				// Reached with or without a selection, so choosing with nothing selected just
				// closes the window.
				this.Close();
                                
				
			} catch(Exception ex) {
				ex.Log();
			}
		}

        private void ButtonCancel_Click(object sender, RoutedEventArgs e) {
			try {
                this.Close();
            } catch(Exception ex) {
				ex.Log();
			}
		}

        private void Window_Loaded(object sender, RoutedEventArgs e) {
			try {
				SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
			} catch(Exception ex) {
				ex.Log();
			}
		}

        /// <summary>
        /// Hands focus back to the owner window, if one was set, once this window closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e) {
			try {
                if (this.Owner != null) {
                    this.Owner.Activate();
                }
			} catch(Exception ex) {
				ex.Log();
			}
		}

		#endregion

	}

}
