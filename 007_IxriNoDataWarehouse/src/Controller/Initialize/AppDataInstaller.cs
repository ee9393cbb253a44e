/*
 * Checks whether the per-user application data folder holds a current version file, and installs
 * the folders, language files, fixed configuration and version file when it does not. IsInstalled
 * reads the single line "VERSION=<n>" that InstallAppData writes last, and compares n with
 * AppDataFiles.VERSION. The static _fileVersion keeps the number found by the most recent check.
 * IsInstalled also refills an empty language folder as a side effect. CreateDirectories hides the
 * backup and key folders.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using DatabaseApi.Adapter;
using SqliteApi.Adapter;
using System;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace IxriNo.DataWarehouse.Controller.Initialize
{
	public class AppDataInstaller
	{
		public const string UPDATE_LOG_FILENAME = "update-log.txt";
		/// <summary>
		/// Version found by the last IsInstalled call. It is preset to AppDataFiles.VERSION, and
		/// becomes 0 when the folder or file is missing, the number cannot be parsed, or reading
		/// throws.
		/// </summary>
		private static int _fileVersion;

		/// <summary>
		/// Prüft, ob der Anwendungsordner und eine aktuelle Versionsdatei
		/// vorhanden sind. 
		/// </summary>
		/// <returns></returns>
		public static bool IsInstalled()
		{
			bool isInstalled = true;
			_fileVersion = AppDataFiles.VERSION;
			try {
				if (!Directory.Exists(AppDataFiles.APPLICATION_FOLDER)) {
					isInstalled = false;
					_fileVersion = 0;
				}
			
				if (isInstalled) {
					// Runs only when the application folder exists, so even an otherwise current
					// install gets an emptied language folder refilled on every check.
					InstallLangFilesFolder();
				}
				
				if (!File.Exists(AppDataFiles.VERSION_FILE_PATH)) {
					isInstalled = false;
					_fileVersion = 0;
				} else {
					using (TextReader reader = new StreamReader(AppDataFiles.VERSION_FILE_PATH)) {
						string versionString = reader.ReadLine();
						if (!string.IsNullOrEmpty(versionString)) {
							// "VERSION=3" splits into two parts and parses to 3; with
							// AppDataFiles.VERSION at 4 the install counts as outdated. A line
							// with no '=' or with a second '=' gives a part count other than 2 and
							// counts as not installed.
							string[] versionParts = versionString.Split('=');
							if (versionParts.Length == 2) {
								if (int.TryParse(versionParts[1], out _fileVersion)) {
									if (_fileVersion < AppDataFiles.VERSION) {
										isInstalled = false;
									}
								} else {
									isInstalled = false;
								}
							} else {
								isInstalled = false;
							}
						} else {
							isInstalled = false;
						}
					}
				}
			} catch {
				// Any exception while checking or reading counts as not installed, so the caller
				// reinstalls instead of failing.
				isInstalled = false;
				_fileVersion = 0;
			}

			return isInstalled;
		}

		/// <summary>
		/// Installiert die Anwendungsdateien im LocalApplicationData.
		/// Hierzu gehören die Ordner, die Sprachdateien, die feste
		/// Konfiguration sowie die Versionsdatei. 
		/// </summary>
		public static void InstallAppData(bool overwrite = false)
		{
			try {
				CreateDirectories();
				InstallLangFilesFolder();
				HardwiredController.CreateHardwiredConfiguration();
				// The version file is rewritten only after every earlier step succeeded; an
				// exception before this point leaves the previous version file as it was.
				using (TextWriter writer = new StreamWriter(AppDataFiles.VERSION_FILE_PATH, false)) {
					writer.Write("VERSION=" + AppDataFiles.VERSION.ToString());
				}
			} catch (Exception ex) {
				// The error is logged to the desktop and then rethrown, so
				// StartUpController.InstallAppData also shows its message and shuts down.
				StartUpController.LogInstallErrorOnDesktop(ex);
				throw;
			}

		}

		private static void CreateDirectories()
		{
			DirectoryInfo applicationFolderInfo;
			// Erstelle den Ordner für die lokale Datenbank
			if (!Directory.Exists(AppDataFiles.APPLICATION_FOLDER)) {
				Directory.CreateDirectory(AppDataFiles.APPLICATION_FOLDER);
			}

			// Erstelle den Ordner für die Sicherungen
			if (!Directory.Exists(AppDataFiles.BACKUP_PATH)) {
				Directory.CreateDirectory(AppDataFiles.BACKUP_PATH);
			}

			applicationFolderInfo = new DirectoryInfo(AppDataFiles.BACKUP_PATH);
			// The Hidden flag is added only when it is missing, keeping all other attributes of
			// the backup folder.
			if ((applicationFolderInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden) {
				applicationFolderInfo.Attributes |= FileAttributes.Hidden;
			}

			// Erstelle den Ordner für die Sicherheitsschlüssel
			if (!Directory.Exists(AppDataFiles.KEY_PATH)) {
				Directory.CreateDirectory(AppDataFiles.KEY_PATH);
			}

			applicationFolderInfo = new DirectoryInfo(AppDataFiles.KEY_PATH);
			if ((applicationFolderInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden) {
				applicationFolderInfo.Attributes |= FileAttributes.Hidden;
			}
		}

		public static void InstallLangFilesFolder()
		{
			if (!Directory.Exists(AppDataFiles.LANG_FILES_PATH)) {
				Directory.CreateDirectory(AppDataFiles.LANG_FILES_PATH);
			}
			// Files are copied only when the folder is completely empty. If any entry is present,
			// even a non-.lang file, single missing language files are not restored.
			if (Directory.EnumerateFileSystemEntries(AppDataFiles.LANG_FILES_PATH).Any() == false) {
				foreach (var file in Directory.GetFiles(AppDataFiles.CONTENT_FILES_FOLDER)) {
					if (file.EndsWith(".lang")) // only copy the translate files (no sqlite-database, old procedure, etc.)
					{
						string fileName = Path.GetFileName(file);
						string copyTo = Path.Combine(AppDataFiles.LANG_FILES_PATH, fileName);
						File.Copy(file, copyTo, true);
					}
				}
			}
		}

		/// <summary>
		/// Führt eine SQL-Anweisung auf der Datenbank aus
		/// </summary>
		/// <param name="sqlCommand">Die Anweisung</param>
		private static void ExecuteSqlScript(string sqlCommand)
		{
			// Each call opens its own SQLite connection to the local database file and disposes it
			// once the statement has run.
			Database client = new SQLiteDatabase(AppDataFiles.DATABASE_FILE_PATH, AppDataFiles.PROCEDURE_FILE_PATH);

			using (var conn = client.CreateOpenConnection()) {
				using (var command = client.CreateCommand(sqlCommand, conn)) {
					command.ExecuteNonQuery();
				}
			}
		}

		private static void WriteUpdateLog(string filePath, string log)
		{
			// Appends one line to update-log.txt inside the given folder, creating the file if it
			// does not exist.
			using (TextWriter writer = new StreamWriter(Path.Combine(filePath, UPDATE_LOG_FILENAME), true)) {
				writer.WriteLine(log);
			}
		}


	}
}
