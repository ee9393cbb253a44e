/*
 * Runs the desktop client's startup steps. It installs missing app data, publishes the
 * configuration and authenticates the user against a failed-login limit stored in the database. It
 * then builds the DataCollection singleton with logging hooks on the database client, registers
 * the scheduled task and scheduler types, and loads the initial data on a background task.
 * InitializeDataCollection needs the user that InitializeUser returns, and LoadInitialData works
 * on the DataCollection it produced. Install and load failures are written to a log file on the
 * desktop or through the exception logger, followed by an application shutdown.
 */
using DatabaseApi.Adapter;
using DevartMySqlApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using Microsoft.Win32;
using System;
using System.Data;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using Devart.Data;
using Devart.Data.MySql;
using IxriNo.DataWarehouse.Controller.Initialize;
using IxriNo.DataWarehouse.Controller.STM;
using IxriNo.DataWarehouse.Controller.STM.Scheduler;
using IxriNo.DataWarehouse.Controller.STM.Tasks;

namespace IxriNo.DataWarehouse.Controller.Initialize
{
	public static class StartUpController
	{
		/// <summary>
		/// Name of the file on the user's desktop that LogInstallErrorOnDesktop appends to.
		/// </summary>
		public const string INSTALL_ERROR_LOG_FILE = "jt_install_log.txt";

		public static void InitializeDataCollection(Configuration configuration, Database client, Database clientReadOnly, PersonUser user, Session session, out DataCollection dataCollection, Dispatcher mainDispatcher = null)
		{
			string logpath = configuration.LogPath;
			// Only the read-write client gets these logging handlers. The lambdas capture logpath
			// and user at the moment of this call.
			client.ConnectionAdded += (sender, evnt) => {
				new ExceptionLog($"Database_ConnectionAdded. OpenConnections: {evnt.OpenConnections} User: {user}", logpath);
			};
			client.ConnectionDropped += (sender, evnt) => {
				if (evnt.Exception != null) {
					// For MySQL errors the error code and SQL state are logged on their own line,
					// in addition to the full entry below.
					if (evnt.Exception is MySqlException) {
						ExceptionLog.Log($"MySqlException Code: {((MySqlException)evnt.Exception).Code} State: {((MySqlException)evnt.Exception).SqlState}");
					}
				}
				// Environment.StackTrace records the stack of the thread raising the event, which
				// can differ from the exception's own stack trace.
				new ExceptionLog($"Database_ConnectionDropped. OpenConnections: {evnt.OpenConnections}, \nException: {DatabaseApi.ExceptionFormatter.FormattedString(evnt.Exception)}\nStackTrace: {Environment.StackTrace.ToString()}, \n\nCommandText: {evnt.CommandText}", logpath);
			};
			client.QueryTimeout += (sender, evnt) => new ExceptionLog($"Connection reserved longer than CommandTimeout: {evnt.Guid}, Command: {evnt.CommandName}, PID:{evnt.PID}, ReservedSince: {evnt.ReservedDate}", logpath);
			// if dispatcher is null DataCollection will take the UI-Dispatcher. This will fail, if we override this, if we are not on
			// the UI-Thread already. Therefore we have to catch this problem here in this case.
			dataCollection = DataCollection.Instance(configuration, client, clientReadOnly, SynchronizationContext.Current);
			if (mainDispatcher != null) {
				dataCollection.MainThreadDispatcher = mainDispatcher;
			} else {
				// With no dispatcher passed in, the WPF application's dispatcher is used. When
				// Application.Current is null, MainThreadDispatcher becomes null.
				dataCollection.MainThreadDispatcher = System.Windows.Application.Current?.Dispatcher;
			}
			dataCollection.CurrentUser = user;
			// For a user "admin" in session 17 this yields "admin (SESSION-ID 17)".
			dataCollection.Configuration.User = string.Format("{0} (SESSION-ID {1})", user.Username, session.Id);
			dataCollection.Session = session;
			// The session is written to the session file on every initialization, replacing the
			// earlier state with this login's session.
			SessionController.SerializeSession(session, AppDataFiles.SESSION_FILE_PATH);
			DefaultTranslatableEnumCollectionBuilder.Build();
			// Stored TranslationCollection values are resolved through the languages of
			// DataCollection.CurrentInstance by numeric value. The unboxing cast requires the
			// stored value to be a boxed int.
			dataCollection.GenericStorableController.ReplaceGetMethod(typeof(TranslationCollection), (numericValue) => DataCollection.CurrentInstance.Languages.FirstOrDefault(l => l.NumericValue ==
				(int)numericValue));
			// Countries are resolved by ISO code; the value must be a string. An unknown code
			// yields null through FirstOrDefault.
			dataCollection.GenericStorableController.ReplaceGetMethod(typeof(Country), (value) => StaticTranslatableEnumCollection<Country>.GetObjects().FirstOrDefault(c => c.IsoCode == (string)value));
			
			OwnerType.SetupOwnerTypes();
			SpecialDateRelativeToToday.SetupSpecialDates();
			TaskState.SetupTaskStates();
			PrintOverrideType.SetupPrintOverrideTypes();
			Process.GenerateColorBrushes();
			CalculateArticleAvailabilityType.SetupCalculateArticleAvailabilityTypes();
			DeviceAssignmentStatus.SetupDeviceAssignmentStatus();
			ProcessContainsArticleTypeStatus.SetupProcessContainsArticleTypeStatus();
		}

		public static void LoadInitialData(DataCollection dataCollection)
		{
			try {
				// The task is created unstarted so that the fault continuation is attached before
				// any work runs on the thread pool.
				Task initialTask = new Task(() => {
					InitializeTaskTypes(dataCollection);
					if (dataCollection.Configuration.MySql.UseSsl == true) {
						StoringProcessor.InitialLoadingAsynchronous(dataCollection, 0, false, 1);
					} else {
						StoringProcessor.InitialLoadingAsynchronous(dataCollection, 0, false, 4);
					}
					SharepointController.PrepareSharepoint(dataCollection.Configuration);
					// WPF throws when metadata for the same property and type is overridden twice,
					// so this body can complete only once per process. Tooltips then stay open
					// practically forever and also show on disabled controls.
					ToolTipService.ShowDurationProperty.OverrideMetadata(
						typeof(DependencyObject),
						new FrameworkPropertyMetadata(Int32.MaxValue));
					ToolTipService.ShowOnDisabledProperty.OverrideMetadata(
						typeof(System.Windows.Controls.Control),
						new FrameworkPropertyMetadata(true));
					// Set only after initial loading, because the translation comes from the
					// loaded configuration.
					Configuration.ABSENCE_ARTICLE_NAME = dataCollection.Configuration.TranslationCollection.GetTranslation("Absence");
					// The scheduler timer starts last, after task types are registered and data is
					// loaded.
					STMController.StartTimer();
				});
				// Runs only if the loading body throws. The message box appears on a pool thread,
				// and Shutdown is marshalled to the application's dispatcher.
				initialTask.ContinueWith(t => {
					System.Windows.Forms.MessageBox.Show("A critical error while loading data has occured. The program terminates.", "Critical error while loading data", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					t.Exception.Log();
					System.Windows.Application.Current.Dispatcher.Invoke(() => System.Windows.Application.Current.Shutdown(0));
				}, TaskContinuationOptions.OnlyOnFaulted);
				initialTask.Start();
			} catch (Exception ex) {
				System.Windows.Forms.MessageBox.Show("A critical error while loading data has occured. The program terminates.", "Critical error while loading data", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				ex.Log();
				System.Windows.Application.Current.Shutdown(0);
			}
		}

		/// <summary>
		/// Prepare new database based on configuration
		/// </summary>
		public static Database NewMySQLDatabase(MySqlConnectionData connectionData) {
			Database database;

			// Only UseSsl equal to true selects the constructor that takes the CA certificate,
			// client certificate and key paths. Both branches add the 60-second connection timeout
			// to the user value.
			if (connectionData.UseSsl == true) {
				database = new MySQLDatabase(
					connectionData.Server,
					connectionData.Port,
					connectionData.Database,
					connectionData.User + ";Connection Timeout=60",
					connectionData.Password,
					AppDataFiles.PROCEDURE_FILE_PATH,
					connectionData.SslCaCertFilePath,
					connectionData.SslClientCertFilePath,
					connectionData.SslClientKeyFilePath);
			} else {
				database = new MySQLDatabase(
					connectionData.Server,
					connectionData.Port,
					connectionData.Database,
					connectionData.User + ";Connection Timeout=60",
					connectionData.Password,
					AppDataFiles.PROCEDURE_FILE_PATH,
					false);
			}
			return database;
		}
		

		/// <summary>
		/// Types are registered with STMController in this order. Three types depend on
		/// IxriNoSettings flags and are skipped entirely when dataCollection is null. The three
		/// scheduler types follow.
		/// </summary>
		public static void InitializeTaskTypes(DataCollection dataCollection)
		{
			STMController.RegisterTaskType(typeof(UpdateValidationStatusTask));
			STMController.RegisterTaskType(typeof(ReportingTask));
			STMController.RegisterTaskType(typeof(OfferReminderTask));
			STMController.RegisterTaskType(typeof(ReminderMailNotification));
			STMController.RegisterTaskType(typeof(ProcessCSVExportTask));
			STMController.RegisterTaskType(typeof(ProcessCSVExportTask2));
			STMController.RegisterTaskType(typeof(ProcessCSVExportTaskDatev));
			STMController.RegisterTaskType(typeof(ProcessCSVExportTaskDatev2));
			STMController.RegisterTaskType(typeof(ProcessCSVExportTaskDatevDebtors));
			STMController.RegisterTaskType(typeof(ProcessCSVExportTaskBmd));
			STMController.RegisterTaskType(typeof(DeliveryNotificationTask));
			STMController.RegisterTaskType(typeof(CashbackInformationTask));
			STMController.RegisterTaskType(typeof(CybedorJobMSSqlInsertTask));
			STMController.RegisterTaskType(typeof(ServiceDeviceReceivedNotificationTask));
			STMController.RegisterTaskType(typeof(NECOrderInventorySalesExportTask));
			STMController.RegisterTaskType(typeof(EmailAutomationTask));
			STMController.RegisterTaskType(typeof(EmailCustomerImportTask));
			STMController.RegisterTaskType(typeof(EmailOfferAutomationTask));
			STMController.RegisterTaskType(typeof(FollowUpProcessTask));
			STMController.RegisterTaskType(typeof(CreditReformAssessmentTask));
			STMController.RegisterTaskType(typeof(EmailOptOutReportTask));
			STMController.RegisterTaskType(typeof(PaymentPlanInvoiceGeneratorTask));
			STMController.RegisterTaskType(typeof(SalesReportExportTask));
			STMController.RegisterTaskType(typeof(ChangedPersonExportTask));
			// This export task exists only for installations that allow delivery notes without
			// assigned devices.
			if(dataCollection != null && dataCollection.IxriNoSettings.AllowDeliveryNotesWithoutAssigningDevices == true) {
				STMController.RegisterTaskType(typeof(ChangedPersonExportVelsavikFormatTask));
			}
			STMController.RegisterTaskType(typeof(WebserviceKeepAliveTask));
			STMController.RegisterTaskType(typeof(UpdateDispositionStatusTask));
			STMController.RegisterTaskType(typeof(OrderExportTask));
			STMController.RegisterTaskType(typeof(ExaminationDateTask));
			STMController.RegisterTaskType(typeof(CycleProcessTask));
			STMController.RegisterTaskType(typeof(LongTermRentalsTask));
			STMController.RegisterTaskType(typeof(CheckMinimunStocksTask));
			STMController.RegisterTaskType(typeof(PersonArchiveProposalTask));
			STMController.RegisterTaskType(typeof(WebShopArticleSyncTask));
			STMController.RegisterTaskType(typeof(WebShopArticleGrabTask));
			STMController.RegisterTaskType(typeof(WebShopProcessesSyncTask));
			STMController.RegisterTaskType(typeof(TransferArticlesTask));
			STMController.RegisterTaskType(typeof(DownPaymentInvoiceGeneratorTask));
			STMController.RegisterTaskType(typeof(BillingBasketPartialRuntimeInvoiceGeneratorTask));
			STMController.RegisterTaskType(typeof(BillingBasketTurnoverForecastTask));
			STMController.RegisterTaskType(typeof(ProcessReminderAutomationTask));
			STMController.RegisterTaskType(typeof(SqlStatementBasedExportTask));
			STMController.RegisterTaskType(typeof(UpdateArticleAvailabilitiesTask));
			STMController.RegisterTaskType(typeof(CockpitArticlesExportTask));
			STMController.RegisterTaskType(typeof(ArticleSummarySerialsExportTask));
			STMController.RegisterTaskType(typeof(InvoiceConvertAndSendoutTask));
			STMController.RegisterTaskType(typeof(RemotePrintingTask));
			STMController.RegisterTaskType(typeof(DeliveryNoteCreationTask));
			STMController.RegisterTaskType(typeof(BookEntryImportTask));
			STMController.RegisterTaskType(typeof(SynchronizeRemindersCalendarTask));
			STMController.RegisterTaskType(typeof(ProcessDunningTask));
			STMController.RegisterTaskType(typeof(AsyncTransferQueueWorkerTask));
			// The three data warehouse export tasks are registered together, only when the
			// DataWarehouseExport setting is true.
			if(dataCollection != null && dataCollection.IxriNoSettings.DataWarehouseExport == true) {
				STMController.RegisterTaskType(typeof(DataWarehouseAddressbookExportTask));
				STMController.RegisterTaskType(typeof(DataWarehouseProductsExportTask));
				STMController.RegisterTaskType(typeof(DataWarehouseTurnoverExportTask));
			}

			STMController.RegisterSchedulerType(typeof(WeeklyScheduler));
			STMController.RegisterSchedulerType(typeof(MonthlyScheduler));
			STMController.RegisterSchedulerType(typeof(IntervalScheduler));
		}
		
		public static void InstallAppData()
		{
			try {
				// A full install runs only when the check fails. A failure is logged to the
				// desktop twice, once inside AppDataInstaller.InstallAppData and again here.
				if (!AppDataInstaller.IsInstalled()) {
					AppDataInstaller.InstallAppData(true);
				}
			} catch (Exception ex) {
				System.Windows.Forms.MessageBox.Show("Unable to install required application data. The program terminates.", "Unable to install application data", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				LogInstallErrorOnDesktop(ex);
				System.Windows.Application.Current.Shutdown(0);
			}
		}

		public static void LogInstallErrorOnDesktop(Exception ex)
		{
			using (TextWriter writer = new StreamWriter(
				Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), 
					INSTALL_ERROR_LOG_FILE), 
				true)
			) {
				// Each entry is appended as "yyyy-MM-dd HH:mm:ss: <exception text>". The file is
				// created on the first error.
				writer.WriteLine(string.Format("{0}: {1}", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ex.ToString()));
			}
		} 

		public static void InitializeDataProcessors(ThreadUtilities threadUtilities, DataCollection dataCollection)
		{
			StoringProcessor storingProcessor = new StoringProcessor(dataCollection, threadUtilities);
			IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingProcessor.Instance(dataCollection, threadUtilities);
		}

		public static void InitializeConfigurationInModel(Configuration configuration, Settings settings)
		{
			// Null arguments are only written to the desktop log. The method continues, and
			// SetConfigurationInstance receives the configuration as given.
			if (configuration == null) {
				LogInstallErrorOnDesktop(new Exception("Critical: Configuration IS NULL in StartUpController.cs:InitializeConfigurationInModel()"));
			}
			if (settings == null) {
				LogInstallErrorOnDesktop(new Exception("Critical: Settings IS NULL in StartUpController.cs:InitializeConfigurationInModel()"));
			}
			Models.Config.ConfigurationHandler.SetConfigurationInstance(configuration);
		}

		/// <summary>
		/// Returns the authenticated user, or null with text appended to errorMessage. maxAttempts
		/// of 0 means no limit. Example with limit 3: a wrong password and a stored counter of 1
		/// give counter 2 and the "tries" message (2 of 3). A stored counter of 3 gives the
		/// exceeded message, even when the password was right.
		/// </summary>
		public static PersonUser InitializeUser(
			Configuration configuration, 
			Database client, 
			TranslationCollection translationCollection, 
			ref string errorMessage,
			Authentication selectedAuthentication,
			string userName,
			string password,
			bool loadAdditionalRights, 
			bool saveAuthentication,
			bool limits, 
			bool usergroups)
		{
			PersonUser user = null;
			int maxAttempts = GetMaximumAttempts(client); 

			// Authentication types other than LOGIN and WIN_DOMAIN leave user null, so they fall
			// through to the name-only lookup below.
			switch (selectedAuthentication.NumericValue) {
				case (int)Authentication.AuthenticationType.LOGIN:
					user = PersonUser.GetUserByLogin(configuration, client, userName, password, loadAdditionalRights, limits, usergroups);
					break;
				case (int)Authentication.AuthenticationType.WIN_DOMAIN:
					user = PersonUser.GetUserByWinDomainUser(configuration, client, userName, password, loadAdditionalRights, limits, usergroups);
					break;
			}

			PersonUser connectedUser = null;
			if (user != null) {
				user.FailedLoginAttemptCounter = user.GetPersonUserLoginAttempts(client, user.Hashcode);
				connectedUser = user;
			} else {
				// After failed authentication the account is looked up by name alone, so failed
				// attempts count against an existing account.
				connectedUser = PersonUser.GetUserByUserName(configuration, client, userName, loadAdditionalRights, limits, usergroups);
			}

			if (connectedUser == null) {
				errorMessage += translationCollection?.GetTranslation("ErrorMessageInvalidUser"); 
			} else if (user == null || (maxAttempts > 0 && user.FailedLoginAttemptCounter >= maxAttempts)) {
				connectedUser.FailedLoginAttemptCounter = connectedUser.GetPersonUserLoginAttempts(client, connectedUser.Hashcode);
				if (maxAttempts > 0 && connectedUser.FailedLoginAttemptCounter < maxAttempts) {
					connectedUser.FailedLoginAttemptCounter++;
					errorMessage += string.Format(translationCollection.GetTranslation("ErrorMessageInvalidUserLoginTries"), connectedUser.FailedLoginAttemptCounter, maxAttempts);
				} else if (maxAttempts > 0 && connectedUser.FailedLoginAttemptCounter >= maxAttempts) { 
					errorMessage += translationCollection?.GetTranslation("ErrorMessageExceededLoginTries");
				} else {
					errorMessage += translationCollection?.GetTranslation("ErrorMessageInvalidUser");
				}
				// Clears the result so a correct password on a locked account still yields no
				// user.
				user = null;
			} else if (user != null) {
				if (saveAuthentication) {
					WriteAuthenticationFile(selectedAuthentication);
				}
				// The counter is reset after every successful login.
				connectedUser.FailedLoginAttemptCounter = 0;
				user.FailedLoginAttemptCounter = 0;
			}

			if(connectedUser != null) {
				// Stores the counter for any known account: incremented after a failure below the
				// limit, 0 after success, and unchanged once the limit is reached.
				connectedUser.UpdateAllowedLoginAttempts(client, connectedUser);
			}
			return user;
		}

		private static int GetMaximumAttempts(Database client)
		{
			int allowedFailedLoginAttempts = 0;
			// Returns what the callback stored when the queued call returns. With several rows the
			// last one wins. No rows or any exception leave 0, which InitializeUser treats as no
			// limit.
			client.QueueDbStoredProcCommand("SYS_SETTINGS_LOAD_LOGINATTEMPTS", (command) => {
				try {
					using (IDataReader reader = command.ExecuteReader()) {
						while (reader.Read()) {
							allowedFailedLoginAttempts = ReaderConversion.ToInt32(reader, "AllowedFailedLoginAttempts");
						}
					}
				} catch(Exception ex) {
					// Falls nicht vorhanden
				}

			});

			return allowedFailedLoginAttempts;
		}

		/// <summary>
		/// Schreibt die Authentifizierungsart in eine Datei. 
		/// </summary>
		/// <param name="authentication">Die zu verwendende Authentifizierungsart.</param>
		public static void WriteAuthenticationFile(Authentication authentication)
		{
			// A null authentication writes nothing and leaves any existing file as it is.
			if (authentication == null) {
				return;
			}

			// Overwrites the file with only the numeric authentication value, without a line
			// break.
			using (StreamWriter writer = new StreamWriter(AppDataFiles.AUTHENTICATION_FILEPATH, false)) {
				writer.Write(authentication.NumericValue);
				writer.Close();
			}
		}
	}
}
