/*
 * Central table of product names, file names and per-user file paths for the application. File
 * names are compile-time constants. Each full path is a static field built once, at type
 * initialization, by joining APPLICATION_FOLDER with one of those names. APPLICATION_FOLDER and
 * the paths are writable statics, so code that moves the data folder must assign
 * APPLICATION_FOLDER and then call ResetAppDataFiles for the derived paths to follow it.
 * VERSION_NAME formats the integer VERSION as a dotted string.
 */
using System;

namespace CyraRex.DataWarehouse.Config
{
    // WICHTIG - ALLE ORDNER SIND OHNE SLASH UND BACKSLASH AM ENDE ANZUGEBEN
    public class AppDataFiles
    {
        /// <summary>
        /// Product name variants are const, so their values are compiled into every referencing
        /// assembly, and changing them means rebuilding those assemblies too.
        /// </summary>
        public const string PRODUCT_NAME = "Ixrino";
        public const string PRODUCT_NAME_LIGHT = "Ixrino-Light";
        public const string PRODUCT_NAME_DEMO = "Ixrino-Demo";

        /// <summary>
        /// DATABASE_FILENAME and LOCAL_DATABASE_FILENAME hold the same name; only DATABASE_FILENAME
        /// feeds DATABASE_FILE_PATH below.
        /// </summary>
        public const string DATABASE_FILENAME = "local.jtdata";
        public const string PROCEDURES_FILENAME = "procedures.xml";
        public const string THIRD_PARTY_FILENAME = "thirdparty.txt";
        public const string LOG_FILENAME = "log.txt";
        public const string LOCAL_DATABASE_FILENAME = "local.jtdata";
        public const string SESSION_FILENAME = "session.jtsession";
        public const string LANGUAGE_EXTENSION = ".lang";
        public const string LANGUAGE_FILENAME = "lang";
        public const string DOCUMENT_FILEEXTENSION = ".document";
        public const string TABMANAGER_FILENAME = "tab-layout.xml";
        public const string SERVICE_FILENAME = "service.sw";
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
        public const string GOOGLE_CALENDAR_CLIENT_SECRETS_JSON_FILENAME = "client_secret_YOUR_CLIENT_ID.apps.googleusercontent.com.json";
        public const string VERSION_FILENAME = "version.ini";

        /// <summary>
        /// Turns the integer VERSION into a dotted string by inserting two dots into its decimal
        /// digits, for example 108004 becomes "108.004" and then "1.08.004".
        /// </summary>
        public static string VERSION_NAME
        {
            get
            {
                string version = string.Empty;
                version = VERSION.ToString();
                // The dot at index 3 is inserted first so that the later insert at index 1 does
                // not shift it; a VERSION with fewer than three digits makes this Insert throw
                // ArgumentOutOfRangeException.
                version = version.Insert(3, ".");
                version = version.Insert(1, ".");
                return version;
            }
        }
        public static string VERSION_DATE
        {
            get
            {
                return "2016-07-27";
            }
        }

        /// <summary>
        /// Vendor contact and registration details are plain mutable static fields, not constants,
        /// so any code can overwrite them at run time.
        /// </summary>
        public static string DISTRIBUTOR = "Example Software GmbH & Co. KG";
        public static string DISTRIBUTOR_STREET = "Musterstraße 1";
        public static string DISTRIBUTOR_ZIP = "12345";
        public static string DISTRIBUTOR_CITY = "Musterstadt";
        public static string DISTRIBUTOR_MANAGER = "Max Mustermann, Erika Mustermann";
        public static string DISTRIBUTOR_TAXID = "DE000000000";
        public static string DISTRIBUTOR_REGISTER = "HRA 000000";
        public static string DISTRIBUTOR_REGISTER_PLACEMENT = "Amtsgericht Musterstadt";
        public static string DISTRIBUTOR_PHONENUMBER = "+49 000 000 00 00";
        public static string DISTRIBUTOR_EMAIL = "info@vendor.example";
        public static string DISTRIBUTOR_WEB = "www.vendor.example";
        public static string DISTRIBUTOR_WEB_HELP = "https://support.vendor.example/";
        public static string DISTRIBUTOR_WEB_NEWSLETTER = "http://www.vendor.example/newsletter/";

        /// <summary>
        /// VERSION is the only numeric input to VERSION_NAME, and the number of its digits decides
        /// where the dots fall.
        /// </summary>
        public static int VERSION = 108004;
        /// <summary>
        /// Per-user roaming application data folder with the product subfolder; it is declared
        /// before the path fields because static initializers run in textual order and those fields
        /// read it.
        /// </summary>
        public static string APPLICATION_FOLDER = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),"Ixrino");
        /// <summary>
        /// The desktop folder is resolved once and is not recomputed by ResetAppDataFiles.
        /// </summary>
        public static string DESKTOP_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

        /// <summary>
        /// Each path below is computed once at type initialization; if APPLICATION_FOLDER is
        /// reassigned later, these paths keep pointing at the old folder until ResetAppDataFiles
        /// runs.
        /// </summary>
        public static string THIRD_PARTY_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, THIRD_PARTY_FILENAME);
        public static string VERSION_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, VERSION_FILENAME);
        public static string DATABASE_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, DATABASE_FILENAME);
        public static string SESSION_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, SESSION_FILENAME);
        public static string SERVICE_URL_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, SERVICE_FILENAME);
        public static string PROCEDURE_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, PROCEDURES_FILENAME);
        public static string LOG_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, LOG_FILENAME);
        public static string LANGUAGE_FILEPATH = System.IO.Path.Combine(APPLICATION_FOLDER, LANGUAGE_FILENAME);
        public static string TABMANAGER_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER,TABMANAGER_FILENAME);
        /// <summary>
        /// The backup and key folders are dot-named subfolders inside APPLICATION_FOLDER, combined
        /// the same way as the file names.
        /// </summary>
        public static string BACKUP_PATH = System.IO.Path.Combine(APPLICATION_FOLDER,BAK_FOLDER_PATH);
        public static string KEY_PATH = System.IO.Path.Combine(APPLICATION_FOLDER,KEY_FOLDER_PATH);
        /// <summary>
        /// Language files sit directly in APPLICATION_FOLDER, so this holds the folder itself
        /// rather than a file path.
        /// </summary>
        public static string LANG_FILE_PATH = APPLICATION_FOLDER;
        public static string DEFAULT_LANG_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER,"langPackEN.lang");
        public static string DEFAULT_GOOGLE_CALENDAR_CLIENT_SECRETS_JSON_FILEPATH = System.IO.Path.Combine(APPLICATION_FOLDER, GOOGLE_CALENDAR_CLIENT_SECRETS_JSON_FILENAME);

        /// <summary>
        /// Recomputes every folder-derived path from the current APPLICATION_FOLDER, repeating the
        /// initializers above one for one; a path added to the field list must also be added here,
        /// or it will not follow a folder change.
        /// </summary>
        public static void ResetAppDataFiles()
        {
            THIRD_PARTY_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, THIRD_PARTY_FILENAME);
            VERSION_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, VERSION_FILENAME);
            DATABASE_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, DATABASE_FILENAME);
            SESSION_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, SESSION_FILENAME);
            SERVICE_URL_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, SERVICE_FILENAME);
            PROCEDURE_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, PROCEDURES_FILENAME);
            LOG_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, LOG_FILENAME);
            LANGUAGE_FILEPATH = System.IO.Path.Combine(APPLICATION_FOLDER, LANGUAGE_FILENAME);
            TABMANAGER_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, TABMANAGER_FILENAME);
            BACKUP_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, BAK_FOLDER_PATH);
            KEY_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, KEY_FOLDER_PATH);
            LANG_FILE_PATH = APPLICATION_FOLDER;
            DEFAULT_LANG_FILE_PATH = System.IO.Path.Combine(APPLICATION_FOLDER, "langPackEN.lang");
            DEFAULT_GOOGLE_CALENDAR_CLIENT_SECRETS_JSON_FILEPATH = System.IO.Path.Combine(APPLICATION_FOLDER, GOOGLE_CALENDAR_CLIENT_SECRETS_JSON_FILENAME);
        }
    }
}
