/*
 * Creates, finds and opens process editing windows, and provides a process chooser, through a
 * single lazily created instance. It picks the window class from the process type: letter,
 * absence, a short handler for selling confirmations when the setting is on, otherwise the general
 * handler. OpenProcess first searches the application's open windows for one already editing the
 * same process, matched by hashcode, and brings that window forward instead of opening a second
 * one. The creating methods catch and log any exception and return whatever was built by then,
 * often null.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Windows;
using IxriNo.DataWarehouse.Models.Enum;

namespace CyraRex.Handler
{
    public class ProcessHandlerManager : IProcessHandlerManager
    {
        /// <summary>
        /// Created on the first Instance read and reused afterwards.
        /// </summary>
        private static ProcessHandlerManager _processHandlerManager;

        /// <summary>
        /// Private so that Instance is the only way to obtain the manager.
        /// </summary>
        private ProcessHandlerManager()
        {
        }

        public static ProcessHandlerManager Instance
        {
            get
            {
                if (_processHandlerManager == null)
                {
                    _processHandlerManager = new ProcessHandlerManager();
                }
                return _processHandlerManager;
            }
        }

		/// <summary>
		/// Returns null, after logging, when the handler constructor throws.
		/// </summary>
		public IStorableHandler<Process> NewShortProcessHandler(Window owner, DataCollection dataCollection, ProcessType processType, ProcessVariation processVariation, Client client)
        {
			IStorableHandler<Process> shortProcessHandler = null;

			try
			{
				shortProcessHandler = new ShortProcessHandler(dataCollection, processType, processVariation, client);
			}
			catch (Exception err)
			{
				err.Log();
			}

			return shortProcessHandler;
        }

        /// <summary>
        /// Callers must pass a typed Person or ProcessProject, since omitting the last argument or
        /// passing a bare null fits both overloads.
        /// </summary>
        public IStorableHandler<Process> NewProcessHandler(Window owner, DataCollection dataCollection, ProcessType processType, Person person = null)
        {
			IStorableHandler<Process> processHandler = null;

			try
			{
				if (processType == ProcessType.LetterProcess)
				{
					processHandler = new ProcessLetterHandler(dataCollection, person);
				}
				else if (processType == ProcessType.AbsenceProcess)
				{
					processHandler = new AbsenceProcessHandler(dataCollection, person);
				}
				else
				{
					processHandler = new ProcessHandler(dataCollection, processType, person);
				}
			}
			catch (Exception err)
			{
				err.Log();
			}

			return processHandler;
        }

        /// <summary>
        /// Unlike the Person overload, the absence handler here receives nothing besides the data
        /// collection; the handler is returned without an owner and not shown.
        /// </summary>
        public IStorableHandler<Process> NewProcessHandler(Window owner, DataCollection dataCollection, ProcessType processType, ProcessProject processProject = null)
        {
			IStorableHandler<Process> processHandler = null;

			try
			{
				if (processType == ProcessType.LetterProcess)
				{
					processHandler = new ProcessLetterHandler(dataCollection, processProject);
				}
				else if (processType == ProcessType.AbsenceProcess)
				{
					processHandler = new AbsenceProcessHandler(dataCollection);
				}
				else
				{
					processHandler = new ProcessHandler(dataCollection, processType, processProject);
				}
			}
			catch (Exception err)
			{
				err.Log();
			}

			return processHandler;
        }

        /// <summary>
        /// A null process gets past the two ?. checks but fails on process.ProcessType in the
        /// third, so the exception is logged and null is returned.
        /// </summary>
        public IStorableHandler<Process> GetProcessHandler(Window owner, DataCollection dataCollection, Process process)
        {
			IStorableHandler<Process> processHandler = null;

			try
			{
				if (process?.ProcessType == ProcessType.LetterProcess)
				{
					processHandler = new ProcessLetterHandler(dataCollection, process);
				}
				else if (process?.ProcessType == ProcessType.AbsenceProcess)
				{
					processHandler = new AbsenceProcessHandler(dataCollection, process);
				}
				else if (process.ProcessType == ProcessType.SellingProcess && process.ProcessVariation == ProcessVariation.Confirmation && dataCollection.IxriNoSettings.UseShortHandlerSellingProcesses)
				{
					processHandler = new ShortProcessHandler(dataCollection, process);
				}
				else
				{
					processHandler = new ProcessHandler(dataCollection, process);
				}

				// Only reached when a constructor succeeded; if it threw, the owner is never set
				// and null is returned.
				processHandler.Owner = owner;
			}
			catch (Exception err)
			{
				err.Log();
			}

			return processHandler;
        }

        /// <summary>
        /// Always uses the general handler, whatever the process type, and opens it on the
        /// Positions tab with the position selected.
        /// </summary>
        public IStorableHandler<Process> GetProcessHandlerWithPosition(Window owner, DataCollection dataCollection, Process process, Position position)
        {
			IStorableHandler<Process> processHandler = null;

			try
			{
				processHandler = new ProcessHandler(dataCollection, process);
				processHandler.Owner = owner;
				processHandler.TabToOpen = "Positions";
				processHandler.ObjectToSelect = position;
				// Modal, so the method returns only after the window has closed.
				processHandler.ShowDialog();
			}
			catch (Exception err)
			{
				err.Log();
			}

			return processHandler;
        }

		public IStorableHandler<Process> OpenProcess(Window owner, DataCollection dataCollection, Process process, bool showDialog = true, bool openCollisionTab = false, bool showPopUp = false)
		{
			IStorableHandler<Process> processHandler = null;

			try
			{
				// An existing window has already been shown, restored and activated by this
				// lookup, so it is neither recreated nor shown again.
				processHandler = GetOpenProcessHandler(process);

				if (processHandler == null)
				{
					processHandler = GetProcessHandler(owner, dataCollection, process);

					if (processHandler != null)
					{
						processHandler.Owner = owner;

						if (openCollisionTab)
						{
							// The collision tab exists only on the general handler, so other
							// handler types ignore openCollisionTab.
							if (processHandler is ProcessHandler processHandler1)
							{
								processHandler1.OpenCollisionTab(null, null);
							}
						}

						// ShowDialog blocks until the window closes, so with showDialog the popup
						// below appears only afterwards.
						if (showDialog)
						{
							processHandler.ShowDialog();
						}
						else
						{
							processHandler.Show();
						}

						// The popup text comes from the person looked up by the process person's
						// source hashcode, not from process.Person itself.
						if (showPopUp && process.Person != null && !string.IsNullOrEmpty(dataCollection.GetPerson(process.Person.SourceHashcode, true).Popup))
						{
							PopupControls.OkDialogue(processHandler as Window, dataCollection.Configuration, dataCollection.GetPerson(process.Person.SourceHashcode, true).Popup,
								dataCollection.Configuration.TranslationCollection.GetTranslation("PopupHeaderNotification"), false);
						}
					}
				}
				else
				{
					if (openCollisionTab)
					{
						if (processHandler is ProcessHandler processHandler1)
						{
							processHandler1.OpenCollisionTab(null, null);
						}
					}
				}
			}
			catch (Exception err)
			{
				err.Log();
			}

			return processHandler;
		}

		/// <summary>
		/// Holds the window collection's SyncRoot lock while scanning and takes the first handler
		/// whose current storable has the same hashcode.
		/// </summary>
		public IStorableHandler<Process> GetOpenProcessHandler(Process process)
        {
			IStorableHandler<Process> processHandler = null;

			lock (Application.Current.Windows.SyncRoot)
			{
				foreach (Window window in Application.Current.Windows)
				{
					if (window is IStorableHandler<Process> handler)
					{
						if (handler.CurrentStorable != null &&
						    handler.CurrentStorable.Hashcode == process.Hashcode)
						{
							processHandler = handler;
							break;
						}
					}
				}
			}

			if (processHandler!= null)
			{
				// A hidden window is shown, a minimized one restored to normal size, then
				// activated and focused.
				if (!processHandler.IsVisible)
				{
					processHandler.Show();
				}

				if (processHandler.WindowState == WindowState.Minimized)
				{
					processHandler.WindowState = WindowState.Normal;
				}

				processHandler.Activate();
				processHandler.Focus();
			}
			return processHandler;
		}

		/// <summary>
		/// Returns null when the chooser is closed without saving or when an exception is logged.
		/// </summary>
		public Process SelectProcess(Window owner, DataCollection dataCollection, Func<Process, bool> lambdaFilter = null)
        {
			Process process = null;

			try
			{
				ProcessChooseHandler processChooseHandler = new ProcessChooseHandler(dataCollection, true);

				if (lambdaFilter != null)
				{
					// The filter is added to the chooser's filter delegate and applied once before
					// the dialog opens.
					processChooseHandler.LambdaFilter += lambdaFilter;
					processChooseHandler.Filter();
				}

				processChooseHandler.Owner = owner;
				processChooseHandler.ShowDialog();

				if (processChooseHandler.Saved)
				{
					process = processChooseHandler.CurrentProcess;
				}
			}
			catch (Exception err)
			{
				err.Log();
			}

			return process;
        }
    }
}
