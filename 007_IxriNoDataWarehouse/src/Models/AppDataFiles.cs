/*
 * Holds the fixed file and folder names and the absolute paths built from them for the program's
 * files on disk. Read-only content files are found in a content-files folder beside the executing
 * assembly. Per-user data lives in a product-named folder inside the application-data directory.
 * Every path field is static and is combined once, at type initialization, in declaration order,
 * from its base folder and a const file name. ResetAppDataFiles builds them again from the current
 * base values.
 */
using System;
using System.IO;
using System.Reflection;

namespace IxriNo.DataWarehouse.Models
{
    public class AppDataFiles
    {
        /// <summary>
        /// The distributor contact and registration strings are public static fields, not
        /// constants, so any code can reassign them at runtime.
        /// </summary>
        public static string DISTRIBUTOR = "Example Software GmbH";
        public static string DISTRIBUTOR_STREET = "Musterstr. 1";
        public static string DISTRIBUTOR_ZIP = "12345";
        public static string DISTRIBUTOR_CITY = "Musterstadt";

        public static string DISTRIBUTOR_MANAGER = "Max Mustermann, Erika Musterfrau";
        public static string DISTRIBUTOR_TAXID = "DE000000000";
        public static string DISTRIBUTOR_REGISTER = "HRA 000000";
        public static string DISTRIBUTOR_REGISTER_PLACEMENT = "Amtsgericht Musterstadt";

        public static string DISTRIBUTOR_PHONENUMBER = "+49 000 000 000 0";
        public static string DISTRIBUTOR_EMAIL = "info@vendor.example";
        public static string SUPPORT_EMAIL = "support@vendor.example";
        public static string DISTRIBUTOR_WEB = "www.vendor.example";
        public static string DISTRIBUTOR_WEB_HELP = "https://support.vendor.example/";
        public static string DISTRIBUTOR_WEB_MANUAL = "https://www.vendor.example/software-anleitung/";

        public static string DISTRIBUTOR_WEB_CHANGELOG = "https://www.vendor.example/changelog/";
        public static string DISTRIBUTOR_WEB_NEWSLETTER = "https://www.vendor.example/newsletter/";

        /// <summary>
        /// VERSION_NAME reads VERSION as a digit string, so VERSION needs at least three digits. A
        /// BETA_VERSION above zero adds a beta suffix there, and zero or less leaves it off.
        /// </summary>
        public static int VERSION = 132000;
        public static int BETA_VERSION = 476;
        public static string VERSION_DATE { get { return "2025-12-10"; } }

        /// <summary>
        /// Consts are copied into calling assemblies at compile time. PRODUCT_NAME also names the
        /// per-user data folder built below, so changing it changes where existing user data is
        /// looked for.
        /// </summary>
        public const string PRODUCT_NAME = "Ixrino";
        public const string PRODUCT_NAME_LIGHT = "Ixrino-Light";
        public const string PRODUCT_NAME_DEMO = "Ixrino-Demo";                
        public static string PRODUCT_DISPLAY_NAME { get { return "Ixrino Sales & Rent"; } }

        /// <summary>
        /// Resolved once from the folder holding the executing assembly, so content files are found
        /// beside the binaries whatever the process working directory is.
        /// </summary>
        public static string CONTENT_FILES_FOLDER = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "content-files");

        /// <summary>
        /// Static initializers run top to bottom, so CONTENT_FILES_FOLDER must stay declared above
        /// these lines. The file names are consts and may sit anywhere, but a non-const base
        /// declared lower would still be null here, and Path.Combine would throw.
        /// </summary>
        public static string THIRD_PARTY_FILE_PATH = Path.Combine(CONTENT_FILES_FOLDER, THIRD_PARTY_FILENAME);
        public static string SERVICE_URL_FILE_PATH = Path.Combine(CONTENT_FILES_FOLDER, SERVICE_FILENAME); 
        public static string PROCEDURE_FILE_PATH = Path.Combine(CONTENT_FILES_FOLDER, PROCEDURES_FILENAME);
        public static string PATCHNOTES_FILE_PATH_DE = Path.Combine(CONTENT_FILES_FOLDER, PATCHNOTES_FILENAME_DE);
        public static string PATCHNOTES_FILE_PATH_EN = Path.Combine(CONTENT_FILES_FOLDER, PATCHNOTES_FILENAME_EN);
        public static string PATCHWARNING_FILE_PATH_DE = Path.Combine(CONTENT_FILES_FOLDER, PATCHWARNING_FILENAME_DE);
        public static string PATCHWARNING_FILE_PATH_EN = Path.Combine(CONTENT_FILES_FOLDER, PATCHWARNING_FILENAME_EN);
        public static string PATCHNOTPOSSIBLE_FILE_PATH_DE = Path.Combine(CONTENT_FILES_FOLDER, PATCHNOTPOSSIBLE_FILENAME_DE);
        public static string PATCHNOTPOSSIBLE_FILE_PATH_EN = Path.Combine(CONTENT_FILES_FOLDER, PATCHNOTPOSSIBLE_FILENAME_EN);

        public static string COCKPIT_INFO_FILE_PATH = Path.Combine(CONTENT_FILES_FOLDER, COCKPIT_INFO);

        /// <summary>
        /// The default calendar client-secrets JSON file is looked for in the content folder, not
        /// in the per-user folder.
        /// </summary>
        public static string DEFAULT_GOOGLE_CALENDAR_CLIENT_SECRETS_JSON_FILEPATH = Path.Combine(CONTENT_FILES_FOLDER, GOOGLE_CALENDAR_CLIENT_SECRETS_JSON_FILENAME);

        /// <summary>
        /// Volatile, so a reassignment made on one thread is seen by reads on other threads. The
        /// paths below copy its value only at initialization, so ResetAppDataFiles must run after
        /// it changes.
        /// </summary>
        public static volatile string APPLICATION_FOLDER = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PRODUCT_NAME);
        public static string DESKTOP_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        /// <summary>
        /// Each per-user path is the base folder combined with a fixed name, so APPLICATION_FOLDER
        /// must be declared above them. For example, folder X with version.ini gives X\version.ini.
        /// </summary>
        public static string VERSION_FILE_PATH = Path.Combine(APPLICATION_FOLDER, VERSION_FILENAME);
        public static string DATABASE_FILE_PATH = Path.Combine(APPLICATION_FOLDER, DATABASE_FILENAME);
        public static string SESSION_FILE_PATH = Path.Combine(APPLICATION_FOLDER, SESSION_FILENAME);
        public static string SESSION_FILE_PATH_LEGACY = Path.Combine(APPLICATION_FOLDER, SESSION_FILENAME_LEGACY);
        public static string RESTARTING_META_FILE_PATH = Path.Combine(APPLICATION_FOLDER, RESTARTING_META_FILENAME);
        public static string LOG_FILE_PATH = Path.Combine(APPLICATION_FOLDER, LOG_FILENAME);
        public static string LANGUAGE_FILEPATH = Path.Combine(APPLICATION_FOLDER, LANGUAGE_FILENAME);
        public static string AUTHENTICATION_FILEPATH = Path.Combine(APPLICATION_FOLDER, AUTHENTICATION_FILENAME);
        public static string TABMANAGER_FILE_PATH = Path.Combine(APPLICATION_FOLDER, TABMANAGER_FILENAME);
        /// <summary>
        /// BACKUP_PATH and KEY_PATH are folders, not files, and their names start with a dot.
        /// </summary>
        public static string BACKUP_PATH = Path.Combine(APPLICATION_FOLDER, BAK_FOLDER_PATH);
        public static string KEY_PATH = Path.Combine(APPLICATION_FOLDER, KEY_FOLDER_PATH);
        /// <summary>
        /// This literal is repeated in ResetAppDataFiles, and both copies must change together.
        /// </summary>
        public static string LANG_FILES_PATH = Path.Combine(APPLICATION_FOLDER, "langfiles");

        /// <summary>
        /// The cloud SSL certificate and key files are looked for in the per-user folder, not
        /// beside the binaries.
        /// </summary>
        public static string CLOUD_SSL_CA_CERT_FILE_PATH = Path.Combine(APPLICATION_FOLDER, CLOUD_SSL_CA_CERT_FILENAME);
        public static string CLOUD_SSL_CLIENT_CERT_FILE_PATH = Path.Combine(APPLICATION_FOLDER, CLOUD_SSL_CLIENT_CERT_FILENAME);
        public static string CLOUD_SSL_CLIENT_KEY_FILE_PATH = Path.Combine(APPLICATION_FOLDER, CLOUD_SSL_CLIENT_KEY_FILENAME);

        /// <summary>
        /// Only the names used in the initializers above affect where files are looked for. The
        /// other names are not combined into any path in this class.
        /// </summary>
        public const string DATABASE_FILENAME = "local.jtdata";

        public const string PROCEDURES_FILENAME = "procedures.xml";

        public const string PATCHNOTES_FILENAME_DE = "patchnotes-de.html";
        public const string PATCHNOTES_FILENAME_EN = "patchnotes-en.html";

        public const string PATCHWARNING_FILENAME_DE = "patchwarning-de.html";
        public const string PATCHWARNING_FILENAME_EN = "patchwarning-en.html";

        public const string PATCHNOTPOSSIBLE_FILENAME_DE = "patchnotpossible-de.html";
        public const string PATCHNOTPOSSIBLE_FILENAME_EN = "patchnotpossible-en.html";

        public const string THIRD_PARTY_FILENAME = "thirdparty.txt";
        public const string LOG_FILENAME = "log.txt";
        /// <summary>
        /// Holds the same text as DATABASE_FILENAME, but only DATABASE_FILENAME feeds
        /// DATABASE_FILE_PATH.
        /// </summary>
        public const string LOCAL_DATABASE_FILENAME = "local.jtdata";
        public const string SESSION_FILENAME_LEGACY = "session.jtsession";
        public const string SESSION_FILENAME = "session.jtsession2";
        public const string RESTARTING_META_FILENAME = "restartinfo";

        /// <summary>
        /// LANGUAGE_EXTENSION is not used to build LANGUAGE_FILEPATH, which has no extension.
        /// </summary>
        public const string LANGUAGE_EXTENSION = ".lang";
        public const string LANGUAGE_FILENAME = "lang";
        public const string AUTHENTICATION_FILENAME = "auth";

        public const string DOCUMENT_FILEEXTENSION_LEGACY = ".document";
        public const string DOCUMENT_FILEEXTENSION = ".jtdocument";

        public const string TABMANAGER_FILENAME = "tab-layout.xml";

        public const string SERVICE_FILENAME = "service.sw";

        /// <summary>
        /// BAK_FOLDER_PATH and KEY_FOLDER_PATH are joined under the per-user folder. EXPORT_PATH is
        /// not joined to any base in this class.
        /// </summary>
        public const string BAK_FOLDER_PATH = ".bak";
        public const string KEY_FOLDER_PATH = ".xek";
        public const string EXPORT_PATH = "Export";

        public const string RTF_TEMPLATE_OFFER_FILENAME = "rtf_template_offer.rtf";
        public const string RTF_TEMPLATE_CONFIRMATION_FILENAME = "rtf_template_confirmation.rtf";
        public const string RTF_TEMPLATE_BILL_FILENAME = "rtf_template_bill.rtf";
        public const string RTF_TEMPLATE_DELIVERYSHEET_FILENAME = "rtf_template_deliverysheet.rtf";
        public const string RTF_TEMPLATE_REMINDER_FILENAME = "rtf_template_reminder.rtf";
        public const string RTF_TEMPLATE_GENERAL_EXPORT_PORTRAIT = "rtf_template_general_export_portrait.rtf";
        public const string RTF_TEMPLATE_GENERAL_EXPORT_LANDSCAPE = "rtf_template_general_export_landscape.rtf";

        public const string GOOGLE_CALENDAR_CLIENT_SECRETS_JSON_FILENAME = "client_secret_YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com.json";

        public const string VERSION_FILENAME = "version.ini";

        public const string MYSQL_DEFAULT_PORT = "3306";

        public const string CLOUD_SSL_CA_CERT_FILENAME = "ca-cert.pem";
        public const string CLOUD_SSL_CLIENT_CERT_FILENAME = "client-cert.pem";
        public const string CLOUD_SSL_CLIENT_KEY_FILENAME = "client-key.pem";

        public const string COCKPIT_INFO = "CockpitInfo.txt";

        /// <summary>
        /// Formats VERSION as a dotted number. With VERSION 104512 and BETA_VERSION 3, the text
        /// goes from 104512 to 104.512, then to 1.04.512, and ends as 1.04.512 B3.
        /// </summary>
        public static string VERSION_NAME
        {
            get
            {
                string versionName = string.Empty;
                versionName = VERSION.ToString();
                // The insert at index 3 comes first so the later insert at index 1 does not shift
                // it. In the reverse order, 104512 would become 1.0.4512. With fewer than three
                // digits, Insert throws.
                versionName = versionName.Insert(3, ".");
                versionName = versionName.Insert(1, ".");

                if (BETA_VERSION > 0)
                {
                    versionName += " B" + BETA_VERSION.ToString();
                }

                return versionName;
            }
        }

        /// <summary>
        /// Rebuilds the derived paths from the current APPLICATION_FOLDER and CONTENT_FILES_FOLDER
        /// values. It must run after either base is reassigned and before those paths are read
        /// again. The const names are untouched.
        /// </summary>
        public static void ResetAppDataFiles()
        {
            LANG_FILES_PATH = Path.Combine(APPLICATION_FOLDER, "langfiles");

            THIRD_PARTY_FILE_PATH = Path.Combine(CONTENT_FILES_FOLDER, THIRD_PARTY_FILENAME);
            SERVICE_URL_FILE_PATH = Path.Combine(CONTENT_FILES_FOLDER, SERVICE_FILENAME);
            PROCEDURE_FILE_PATH = Path.Combine(CONTENT_FILES_FOLDER, PROCEDURES_FILENAME);

            PATCHNOTES_FILE_PATH_DE = Path.Combine(CONTENT_FILES_FOLDER, PATCHNOTES_FILENAME_DE);
            PATCHNOTES_FILE_PATH_EN = Path.Combine(CONTENT_FILES_FOLDER, PATCHNOTES_FILENAME_EN);

            PATCHWARNING_FILE_PATH_DE = Path.Combine(CONTENT_FILES_FOLDER, PATCHWARNING_FILENAME_DE);
            PATCHWARNING_FILE_PATH_EN = Path.Combine(CONTENT_FILES_FOLDER, PATCHWARNING_FILENAME_EN);

            PATCHNOTPOSSIBLE_FILE_PATH_DE = Path.Combine(CONTENT_FILES_FOLDER, PATCHNOTPOSSIBLE_FILENAME_DE);
            PATCHNOTPOSSIBLE_FILE_PATH_EN = Path.Combine(CONTENT_FILES_FOLDER, PATCHNOTPOSSIBLE_FILENAME_EN);
            DEFAULT_GOOGLE_CALENDAR_CLIENT_SECRETS_JSON_FILEPATH = Path.Combine(CONTENT_FILES_FOLDER, GOOGLE_CALENDAR_CLIENT_SECRETS_JSON_FILENAME);
            // Each line repeats its field initializer exactly, so a new path field needs an entry
            // in both places.
            VERSION_FILE_PATH = Path.Combine(APPLICATION_FOLDER, VERSION_FILENAME);
            DATABASE_FILE_PATH = Path.Combine(APPLICATION_FOLDER, DATABASE_FILENAME);
            SESSION_FILE_PATH = Path.Combine(APPLICATION_FOLDER, SESSION_FILENAME);
            SESSION_FILE_PATH_LEGACY = Path.Combine(APPLICATION_FOLDER, SESSION_FILENAME_LEGACY);
            RESTARTING_META_FILE_PATH = Path.Combine(APPLICATION_FOLDER, RESTARTING_META_FILENAME);
            LOG_FILE_PATH = Path.Combine(APPLICATION_FOLDER, LOG_FILENAME);
            LANGUAGE_FILEPATH = Path.Combine(APPLICATION_FOLDER, LANGUAGE_FILENAME);
            AUTHENTICATION_FILEPATH = Path.Combine(APPLICATION_FOLDER, AUTHENTICATION_FILENAME);
            TABMANAGER_FILE_PATH = Path.Combine(APPLICATION_FOLDER, TABMANAGER_FILENAME);
            BACKUP_PATH = Path.Combine(APPLICATION_FOLDER, BAK_FOLDER_PATH);
            KEY_PATH = Path.Combine(APPLICATION_FOLDER, KEY_FOLDER_PATH);

            CLOUD_SSL_CA_CERT_FILE_PATH = Path.Combine(APPLICATION_FOLDER, CLOUD_SSL_CA_CERT_FILENAME);
            CLOUD_SSL_CLIENT_CERT_FILE_PATH = Path.Combine(APPLICATION_FOLDER, CLOUD_SSL_CLIENT_CERT_FILENAME);
            CLOUD_SSL_CLIENT_KEY_FILE_PATH = Path.Combine(APPLICATION_FOLDER, CLOUD_SSL_CLIENT_KEY_FILENAME);
        }
    }
}
