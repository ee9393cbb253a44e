using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;

namespace CyraRex
{
	/// <summary>
	///     Represents User Control of resource data additionally containing agents and production type definitions.
	/// </summary>
	public partial class RessourcesUserControl : ITabUserControl
	{
		#region Agent

		/// <summary>
		///     Call first phone number of agent.
		/// </summary>
		/// <param name="sender">
		///     Sender of event to call.
		/// </param>
		/// <param name="e">
		///     Arguments about command paraameter.
		/// </param>
		private void CallPhone1Agent_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// The selected agent is cast without a null check; with no selection the exception
				// is logged and nothing is dialled.
				CallingHandler.CallPhoneNumber(_owner, ((PersonUser)DataGridAgents.SelectedItem).Tel);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Call second phone number of agent.
		/// </summary>
		/// <param name="sender">
		///     Sender of event to call.
		/// </param>
		/// <param name="e">
		///     Arguments about command paraameter.
		/// </param>
		private void CallPhone2Agent_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				CallingHandler.CallPhoneNumber(_owner, ((PersonUser)DataGridAgents.SelectedItem).Tel2);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Call mobile number of agent.
		/// </summary>
		/// <param name="sender">
		///     Sender of event to call.
		/// </param>
		/// <param name="e">
		///     Arguments about command paraameter.
		/// </param>
		private void CallMobileAgent_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				CallingHandler.CallPhoneNumber(_owner, ((PersonUser)DataGridAgents.SelectedItem).Mobile);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Write email to person.
		/// </summary>
		/// <param name="sender">
		///     Sender of event to call.
		/// </param>
		/// <param name="e">
		///     Arguments about command paraameter.
		/// </param>
		private void WriteEmailAgent_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (DataGridAgents.SelectedItem != null)
				{
					// A history entry is written only for agents with history enabled, before the
					// mail client is opened.
					if (((PersonUser)DataGridAgents.SelectedItem).HistoryEnabled)
					{
						HistoryHandlerController.CreateEmailHistoryForPerson(_dataCollection,
							(PersonUser)DataGridAgents.SelectedItem, ((PersonUser)DataGridAgents.SelectedItem).Email);
					}

					WebAddressController.OpenEmailAddress(((PersonUser)DataGridAgents.SelectedItem).Email);
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Handles new action for creation of agent.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments of command.
		/// </param>
		private void CommandNewAgentExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// The enabled state of the ribbon button serves as the permission check, so a
				// keyboard shortcut cannot bypass a disabled button.
				if (RibbonAgent.NewButton.IsEnabled)
				{
					new PersonHandler(_dataCollection, PersonType.User) {Owner = _owner}.ShowDialog();
					RefreshDataGridAll();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Handles edit action for agent.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments of command.
		/// </param>
		private void CommandEditAgentExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// The wait screen is shown before the dialog and always stopped in the finally block.
			SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WaitScreen);
			// Fetch display information from selected item
			PersonUser agent = (PersonUser) DataGridAgents.SelectedItem;

			try
			{
			    // Check for permission
				if (RibbonAgent.EditButton.IsEnabled && agent != null)
				    {
				        new PersonHandler(_dataCollection, PersonType.User, agent, false) {Owner = _owner}
				            .ShowDialog();
				        RefreshDataGridAll();
				    }
				    
				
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
		///     Handles copy action of agent
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments of event.
		/// </param>
		private void CommandCopyAgentExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// Check for permission
				if (RibbonAgent.CopyButton.IsEnabled && DataGridAgents.SelectedItem != null)
				{
					PersonUser agent = (PersonUser) DataGridAgents.SelectedItem;
					PersonHandler agentHandler = new PersonHandler(_dataCollection, PersonType.User);
					// Copy works through a new handler with no dialog shown, and the grid is
					// refreshed to show the copy.
					agentHandler.Copy(_dataCollection, agent);
					RefreshDataGridAll();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Handles delete action of agent.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments of event.
		/// </param>
		[Obsolete]
		private void CommandDeleteAgentExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
			    // Check for permission
				if (RibbonAgent.DeleteButton.IsEnabled && DataGridAgents.SelectedItem != null)
					if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration,
						    OwnerType.User.DisplayName) == MessageBoxResult.OK)
					{
						// Every selected row is processed, not just the current item; the
						// permission and confirmation checks above are made once for the whole
						// selection.
						for (int i = 0; i < DataGridAgents.SelectedItems.Count; i++)
						{
							PersonUser selectedAgent = (PersonUser) DataGridAgents.SelectedItems[i];

							// Only a user whose hash differs from this one can be deleted; for the
							// matching user an error dialogue is shown per selected item and the
							// loop goes on with the rest of the selection.
							if (selectedAgent.Hashcode != "2f64fcc626fc70d4536e1922b4bf99a8")
							{
								// Client contact persons that point at the agent are flagged
								// deleted, taken out of the collection and handed to the storing
								// processor before the agent itself is removed, so none of them
								// stays behind referring to a removed agent.
								foreach (PersonClient clientPerson in _dataCollection.PersonClients
										.Where(x => x.PersonHashcode == selectedAgent.Hashcode))
								{
									clientPerson.IsDeleted = true;
									_dataCollection.PersonClients.Remove(clientPerson);
									StoringProcessor.HandleStorable(clientPerson);
								}

								// References held elsewhere in the data collection are cleared
								// while the agent is still in the PersonUser collection; the agent
								// is removed and flagged only afterwards.
								_dataCollection.RemoveReferencesForPersonUser(selectedAgent.Hashcode);

								_dataCollection.PersonUser.Remove(selectedAgent);
								selectedAgent.IsDeleted = true;

								// Deletion is persisted by queueing the flagged agent as a
								// storable, not by writing it directly, so the IsDeleted flag must
								// be set before the enqueue.
								_dataCollection.Storables.Enqueue(selectedAgent);

								if (selectedAgent.HistoryEnabled)
									HistoryHandlerController.CreateHistoryDeleted(_dataCollection,
										HistoryParticipatorType.Agent, selectedAgent);
							}
							else
							{
								PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration,
									_dataCollection.Configuration.TranslationCollection.GetTranslation("DeleteAdminMessage"),
									_dataCollection.Configuration.TranslationCollection.GetTranslation("DeleteAdminHeadline"));
							}
						}

						// The grid is rebuilt once after the loop, so the removed items disappear
						// only after all of them have been handled.
						RefreshDataGridAll();
					}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Selectionchange event of datagrid to display detail information on sidebar.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments for event.
		/// </param>
		private void DataGridAgents_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (_dataCollection != null && DataGridAgents.SelectedItem != null)
				{
					PersonUser personUser = (PersonUser) DataGridAgents.SelectedItem;

					// The selected agent is loaded and its salutation and title filled in before
					// the sidebar is rendered, so the sidebar shows complete details.
					personUser.Load();
					personUser.AugmentSalutation(_dataCollection);
					personUser.AugmentTitle(_dataCollection);

					AgentSidebarDetails.RenderExpanderContentDetails(_dataCollection, personUser);

					// Shows how many rows are selected; the text is reset when nothing is selected
					// or no data collection exists.
					SetSelectedTextes(TextBlockSelectedAmountAgent, DataGridAgents.SelectedItems.Count);
				}
				else
				{
					ResetSelectedTextes(TextBlockSelectedAmountAgent);
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Handle mouse doubleclick event.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments for event.
		/// </param>
		private void DataGridAgents_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			try
			{
			    // Gets cell if DataGridCell is in mouseover
				IInputElement originalSource = e.MouseDevice.DirectlyOver;

				// The edit command runs only when the double click lands inside a row, so clicks
				// on headers or empty grid space are ignored.
				if (originalSource is FrameworkElement && 
				    ((FrameworkElement) originalSource).FindAncestor<DataGridRow>() != null)
				    {
				        // Handle command
				        CommandEditAgent.Execute(null, null);
				    }
				    
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Observable method to display values during filtering the collection.
		/// </summary>
		/// <param name="list">
		///     Observable collection
		/// </param>
		private void RefreshDataGridAgent(List<PersonUser> list = null)
		{
			// Sort column and direction are read before ItemsSource is replaced, because assigning
			// a new source drops the grid's sort state.
			string sortColumn = DataGridFactory.GetDataGridSortColumn(DataGridAgents);
			ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGridAgents);

			// Fetch selection
			object selectedItem = DataGridAgents.SelectedItem;
			
			// A null list means no filter and shows every agent; an empty list from a filter shows
			// an empty grid.
			DataGridAgents.ItemsSource = list ?? _dataCollection.PersonUser.ToList();
			DataGridAgents.Items.Refresh();

			// The old selection is restored only if the same object is still in the new source, so
			// a deleted or filtered-out item stays unselected.
			if (DataGridAgents.Items.Contains(selectedItem))
			{
				DataGridAgents.SelectedItem = selectedItem;
			}

			// Reload sorting
			DataGridFactory.SortDataGrid(DataGridAgents, sortColumn, sortDirection);
		}

		/// <summary>
		///     Executed to copy user settings to selected user.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments for event.
		/// </param>
		private void CommandSendColumnsToUser_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// Determine current user
				PersonUser currentUser = (PersonUser) DataGridAgents.SelectedItem;

				// Check value of current user against current currentUsers of datacollection
				if (currentUser.Hashcode == _dataCollection.CurrentUser.Hashcode)
				{
					// Save before copying
					DataGridControls.SaveDataGridColumnUiSettings();
					// The current user object replaces the grid item so the copy reads from the
					// configuration that was just saved.
					currentUser = _dataCollection.CurrentUser;
					currentUser.UserConfiguration = _dataCollection.Configuration;
				}

				// Determine target user
				PersonUser targetUser = (PersonUser) e.Parameter;

				// The target comes from the command parameter; with a null target nothing is
				// copied, saved or confirmed.
				if (currentUser != null && targetUser != null)
				{
					// Copy columns
					PersonController.CopyGridColumnRepresentatives(currentUser, targetUser);

					// Save configuration
					PopupGateway.SaveConfiguration(_owner, targetUser.UserConfiguration,
						TempFileController.GetTempFileName(), _dataCollection.Client, targetUser);

					PopupControls.InformationDialogue(_owner, _dataCollection.Configuration,
						_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageUserColumnsCopied"));
				}
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}

		/// <summary>
		///     Executed to apply tablayout to target user.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments for event.
		/// </param>
		private void CommandSendTabLayoutToUser_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// Determine current user
				PersonUser currentUser = (PersonUser) DataGridAgents.SelectedItem;

				// Check value of current user against current currentUsers of datacollection
				if (currentUser.Hashcode == _dataCollection.CurrentUser.Hashcode)
				{
					// Save before copying
					DataGridControls.SaveDataGridColumnUiSettings();
					currentUser = _dataCollection.CurrentUser;
					currentUser.UserConfiguration = _dataCollection.Configuration;
				}

				// Determine target user
				PersonUser targetUser = (PersonUser) e.Parameter;

				// Copies the tab layout instead of grid columns, then saves the target's
				// configuration the same way.
				if (currentUser != null && targetUser != null)
				{
					// Copy Tablayout
					PersonController.CopyTabSettings(currentUser, targetUser);

					// Save configuration
					PopupGateway.SaveConfiguration(_owner, targetUser.UserConfiguration,
						TempFileController.GetTempFileName(), _dataCollection.Client, targetUser);

					PopupControls.InformationDialogue(_owner, _dataCollection.Configuration,
						_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageUserTabLayoutCopied"));
				}
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}

		/// <summary>
		///     Initialize value change event of textbox for search filter of agent datagrid.
		/// </summary>
		private void InitializeAgentFilter()

		{
			// Handlers are added with +=, so this must run only once or each click and key press
			// would fire several times.
			RibbonAgent.ResetButton.Button.Click += ResetButton_Agent_Click;
			RibbonAgent.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchAgent_KeyDown;
		}

		/// <summary>
		///     Handles searching after user put in enter to refresh the datagrid according to the search criteria.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments for event.
		/// </param>
		private void TextBoxSearchAgent_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// Filtering runs only on Return, not on every key stroke.
				if (_dataCollection != null && e.Key == Key.Return)
					RefreshDataGridAgent(PersonUserSqlFilter.Filter(_dataCollection,
						RibbonAgent.TextBoxSearchUserControl.TextBoxSearch.Text));
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Executed to invoke the filtering by command. This is when user enters text and clicks on search button.
		/// </summary>
		/// <param name="sender">
		///     Sender of Event.
		/// </param>
		/// <param name="e">
		///     Routed event.
		/// </param>
		private void SearchAgentExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (_dataCollection != null)
				{
					RefreshDataGridAgent(PersonUserSqlFilter.Filter(_dataCollection,
						RibbonAgent.TextBoxSearchUserControl.TextBoxSearch.Text));
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Event that was invoked when reset symbol is clicked. Resets the current filtering and refresh datagrid.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Routed event.
		/// </param>
		private void ResetButton_Agent_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// The flag is raised around the text reset so code that watches _lockFilter does
				// not run a filter on the emptied text; the full refresh follows.
				_lockFilter = true;
				RibbonAgent.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
				_lockFilter = false;

				RefreshDataGridAll();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		#endregion

		#region Agent Hierarchy

		/// <summary>
		///     Handles edit action for agenthierarchy coupling.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments of event.
		/// </param>
		private void CommandEditAgentsHierarchyExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// The selected tree item's Uid is looked up as a person user; with no selected item
			// the user is null and nothing is opened.
			SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WaitScreen);
			// Fetch selection and check for null
			PersonUser user = _dataCollection.GetPersonUser(((TreeViewItem) TreeViewAgentsHierarchy.SelectedItem)?.Uid);
			// Declared before the try so the finally block can see whether a lock has to be
			// released.
			bool personIsLockedByUser = false;
			try
			{
				if (RibbonAgentsHierarchy.EditButton.IsEnabled && user != null)
				{
					// Show as read only
					AgentHierarchyHandler agentHierarchyHandler = new AgentHierarchyHandler(_owner, _dataCollection, user);
					// A user already locked is opened read-only and no lock is taken; otherwise
					// the lock is taken here and the flag records that this control owns it.
					if (_syncLogDao.ObjectIsLocked(user))
					{
						agentHierarchyHandler.EnableReadOnlyForm(true,
							_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
					}
					else
					{
						_syncLogDao.LockObject(user);
						personIsLockedByUser = true;
					}

					agentHierarchyHandler.ShowDialog();
					RefreshTreeViewAgentsHierarchy(PersonUserSqlFilter.Filter(_dataCollection,
						RibbonAgentsHierarchy.TextBoxSearchUserControl.TextBoxSearch.Text));
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				// The lock is released only when this handler took it, so a lock held by someone
				// else is never released from here, even if the dialog throws.
				if (personIsLockedByUser)_syncLogDao.ReleaseObject(user);
				SplashScreenFactory.StopSplashScreen();
			}
		}

		/// <summary>
		///     Selectionchanged event for agenthierarchy coupling to fill sidebar.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments of event.
		/// </param>
		private void TreeViewAgentsHierarchy_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			try
			{
				if (_dataCollection != null && TreeViewAgentsHierarchy.SelectedItem != null)
				{
					// The user is only loaded here; an unknown Uid gives null and is skipped.
					PersonUser personUser = _dataCollection.GetPersonUser(((TreeViewItem) TreeViewAgentsHierarchy.SelectedItem).Uid);

					if (personUser != null)
						personUser.Load();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Event handling for double click on item for agenthierarchy coupling to edit object.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments of event.
		/// </param>
		private void TreeViewAgentsHierarchy_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// Only the left button opens the editor from the tree.
				if (e.ChangedButton == MouseButton.Left)
					CommandEditAgentsHierarchy.Execute(null, null);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Observable method to display values during filtering the collection for agenthierarchy.
		/// </summary>
		/// <param name="list">
		///     Observable collection
		/// </param>
		private void RefreshTreeViewAgentsHierarchy(List<PersonUser> list = null)
		{
			// The tree is cleared and fully rebuilt each time; a null list shows the whole
			// hierarchy.
			TreeViewAgentsHierarchy.Items.Clear();

			// Augment hierarchy
			AgentsHierarchyController.AugmentTreeViewHierachyFromPersonUsers(TreeViewAgentsHierarchy,
				list ?? _dataCollection.PersonUser.ToList());
		}

		/// <summary>
		///     Initialize value change event of textbox for search filter of agenthierarchy treeview.
		/// </summary>
		private void InitializeAgentsHierarchyFilter()
		{
			RibbonAgentsHierarchy.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchAgentsHierarchy_KeyDown;
			RibbonAgentsHierarchy.ResetButton.Button.Click += ResetButton_AgentsHierarchy_Click;
		}

		/// <summary>
		///     Handles searching after user put in enter to refresh the agenthierarchy treeview according to the search criteria.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments for event.
		/// </param>
		private void TextBoxSearchAgentsHierarchy_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// Same rule as for agents: the tree is filtered only on Return.
				if (_dataCollection != null && e.Key == Key.Return)
					RefreshTreeViewAgentsHierarchy(PersonUserSqlFilter.Filter(_dataCollection,
						RibbonAgentsHierarchy.TextBoxSearchUserControl.TextBoxSearch.Text));
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Executed to invoke the filtering by command for agenthierarchy coupling. This is when user enters text and clicks
		///     on search button.
		/// </summary>
		/// <param name="sender">
		///     Sender of Event.
		/// </param>
		/// <param name="e">
		///     Routed event.
		/// </param>
		private void SearchAgentsHierarchyExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (_dataCollection != null)
				{
					RefreshTreeViewAgentsHierarchy(PersonUserSqlFilter.Filter(_dataCollection,
						RibbonAgentsHierarchy.TextBoxSearchUserControl.TextBoxSearch.Text));
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Event that was invoked when reset symbol is clicked. Resets the current filtering and refresh agenthierarchy
		///     treeview.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Routed event.
		/// </param>
		private void ResetButton_AgentsHierarchy_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Same guard as for agents; the tree is then rebuilt from all users.
				_lockFilter = true;
				RibbonAgentsHierarchy.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
				_lockFilter = false;
				RefreshTreeViewAgentsHierarchy();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		#endregion

		#region ProductionType

		/// <summary>
		///     Handles new action for productiontype.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments of command.
		/// </param>
		private void CommandNewProductionTypeExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (RibbonProductionType.NewButton.IsEnabled)
				{
					Window productionTypHandler = new ProductionTypeHandler(_dataCollection) {Owner = _owner};
					productionTypHandler.ShowDialog();
					RefreshDataGridAll();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Handles edit action for productiontype.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments of event.
		/// </param>
		private void CommandEditProductionTypeExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WaitScreen);
			ProductionType productionType = (ProductionType) DataGridProductionTypes.SelectedItem;
			 // Stays false when the object was already locked, which keeps the finally block from
			 // releasing someone else's lock.
			 bool productionTypeIsLockedByUser = false;
			try
			{
				if (RibbonProductionType.EditButton.IsEnabled && productionType != null)
				{
					ProductionTypeHandler productionTypeHandler =
						new ProductionTypeHandler(_dataCollection, productionType) {Owner = _owner};
					// Same locking rule as for the hierarchy: a locked production type is opened
					// read-only, otherwise it is locked for the duration of the dialog and
					// released in the finally block.
					if (_syncLogDao.ObjectIsLocked(productionType))
					{
						productionTypeHandler.EnableReadOnlyForm(true,
							_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
					}
					else
					{
						_syncLogDao.LockObject(productionType);
						productionTypeIsLockedByUser = true;
					}
					productionTypeHandler.ShowDialog();
					RefreshDataGridAll();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				// Released only when taken above, whether the dialog ended normally or with an
				// exception.
				if (productionTypeIsLockedByUser) _syncLogDao.ReleaseObject(productionType);
				SplashScreenFactory.StopSplashScreen();
			}
		}

		/// <summary>
		///     Handles copy action for new productiontype.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments of event.
		/// </param>
		private void CommandCopyProductionTypeExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (RibbonProductionType.CopyButton.IsEnabled && DataGridProductionTypes.SelectedItem != null)
				{
					ProductionType productionType = (ProductionType) DataGridProductionTypes.SelectedItem;
					// The copy is made without opening a dialog; the grid is refreshed to show it.
					ProductionTypeHandler productionTypeHandler = new ProductionTypeHandler(_dataCollection);
					productionTypeHandler.Copy(productionType);
					RefreshDataGridAll();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Handles delete action for productiontype.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments of event.
		/// </param>
		[Obsolete]
		private void CommandDeleteProductionTypeExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (RibbonProductionType.DeleteButton.IsEnabled && DataGridProductionTypes.SelectedItem != null)
					if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration,
						    OwnerType.ProductionType.DisplayName) == MessageBoxResult.OK)
					{
						for (int i = 0; i < DataGridProductionTypes.SelectedItems.Count; i++)
						{
							ProductionType productionType = (ProductionType) DataGridProductionTypes.SelectedItems[i];

							// Each selected production type is removed, flagged deleted, queued
							// for storing and always recorded in history, with no per-item
							// exception as for agents.
							_dataCollection.ProductionTypeCollection.Remove(productionType);
							productionType.IsDeleted = true;

							_dataCollection.Storables.Enqueue(productionType);
							HistoryHandlerController.CreateHistoryDeleted(_dataCollection,
								HistoryParticipatorType.ProductionType, productionType);
						}

						RefreshDataGridAll();
					}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Selectionchange event of datagrid to display the selected amount for productiontype.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments for event.
		/// </param>
		private void DataGridProductionTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (_dataCollection != null && DataGridProductionTypes.SelectedItem != null)
				{
					SetSelectedTextes(TextBlockSelectedAmountProductionType, DataGridProductionTypes.SelectedItems.Count);
				}
				else
				{
					ResetSelectedTextes(TextBlockSelectedAmountProductionType);
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Handle mouse doubleclick event on datagrid of productiontype to open productiontype.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments for event.
		/// </param>
		private void DataGridProductionTypes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// Get cell if DataGridCell is in mouseover
				IInputElement originalSource = e.MouseDevice.DirectlyOver;
				// Only double clicks inside a row open the editor; headers and empty space are
				// ignored.
				if (originalSource is FrameworkElement &&
				    ((FrameworkElement) originalSource).FindAncestor<DataGridRow>() != null)
				    {
				        // Handle command
				        CommandEditProductionType.Execute(null, null);
				    }
				    
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Observable method to display values during filtering the collection for productiontype datagrid.
		/// </summary>
		/// <param name="list">
		///     Observable collection
		/// </param>
		private void RefreshDataGridProductionType(List<ProductionType> list = null)
		{
			string sortColumn = DataGridFactory.GetDataGridSortColumn(DataGridProductionTypes);
			ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(DataGridProductionTypes);

			// Fetch selection
			object selectedItem = DataGridProductionTypes.SelectedItem;
			// Same refresh rule as for agents, except that sorting is reapplied before the
			// selection is restored.
			DataGridProductionTypes.ItemsSource = list ?? _dataCollection.ProductionTypeCollection.ToList();
			DataGridProductionTypes.Items.Refresh();

			// Reload sorting
			DataGridFactory.SortDataGrid(DataGridProductionTypes, sortColumn, sortDirection);

			if (DataGridProductionTypes.Items.Contains(selectedItem))
				DataGridProductionTypes.SelectedItem = selectedItem;
		}

		/// <summary>
		///     Initialize value change event of textbox for search filter of productiontype datagrid.
		/// </summary>
		private void InitializeProductionTypeFilter()
		{
			RibbonProductionType.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearchProductionType_KeyDown;
			RibbonProductionType.ResetButton.Button.Click += ResetButton_ProductionType_Click;
		}

		/// <summary>
		///     Handles searching after user put in enter to refresh the productiontype datagrid according to the search criteria.
		/// </summary>
		/// <param name="sender">
		///     Sender of event.
		/// </param>
		/// <param name="e">
		///     Arguments for event.
		/// </param>
		private void TextBoxSearchProductionType_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// The production type grid is filtered only on Return.
				if (_dataCollection != null && e.Key == Key.Return)
					RefreshDataGridProductionType(ProductionTypeSqlFilter.Filter(_dataCollection,
						RibbonProductionType.TextBoxSearchUserControl.TextBoxSearch.Text));
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		///     Executed to invoke the filtering by command for productiontype. This is when user enters text and clicks on search
		///     button.
		/// </summary>
		/// <param name="sender">
		///     Sender of Event.
		/// </param>
		/// <param name="e">
		///     Routed event.
		/// </param>
		private void SearchProductionTypeExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (_dataCollection != null)
				{
					RefreshDataGridProductionType(ProductionTypeSqlFilter.Filter(_dataCollection,
						RibbonProductionType.TextBoxSearchUserControl.TextBoxSearch.Text));
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		#endregion
	}
}
