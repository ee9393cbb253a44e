/*
 * Imports bank book entries from every CSV file in a folder and archives the files that were
 * processed. For each file, Run reads the header columns and maps them to BookEntry importable
 * properties, first automatically and then by exact name. It then imports the rows and gives new
 * entries the configured bank account. Updated entries have their payment links removed and their
 * cash books updated. All entries are checked and saved, and column errors or check hints go to a
 * log file in the archive folder. Files that finish without an exception are moved to the archive
 * after the loop, and failed files stay where they are.
 */
using IxriNo.DataWarehouse.Controller.Import;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Handler;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// Task for importing Book-Entries
    /// </summary>
    public class BookEntryImportTask : ITask
    {
        /// <summary>
        /// The absolute import path
        /// </summary>
        [PathProperty("FormFilePath")]
        public string ImportPath { get; set; }

        /// <summary>
        /// The delimiter
        /// </summary>
        [CSVDelimiterProperty("FormDelimiter")]
        public string Delimiter { get; set; }

        /// <summary>
        /// The bank account.
        /// </summary>
        [BankAccountProperty("FormBankAccount")]
        public BankAccount BankAccount { get; set; }

        /// <summary>
        /// Set the flag fully paid for marching dataset, but missing offcial charge statement.
        /// </summary>
        [BooleanProperty("FormArchiveFullyPaid", false)]
        public bool ArchiveFullyPaid { get; set; }

        /// <summary>
        /// The unique identifier.
        /// </summary>
        public string Hashcode { get; set; }

        /// <summary>
        /// The failure behaviour.
        /// </summary>
        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        /// <summary>
        /// Validation has no purpose.
        /// </summary>
        /// <returns>Nothing</returns>
        public string Validate()
        {
            return string.Empty;
        }

        /// <summary>
        /// Run task for importing Book-Entries
        /// </summary>
        public void Run()
        {
            // A missing import folder ends the run without any error.
            if (Directory.Exists(ImportPath))
            {
                var files = Directory.GetFiles(ImportPath, "*.csv");

                // Returns before the archive folder is created, so an empty import folder gets no
                // archive folder.
                if (files == null || files.Length == 0) return;

                //Create archive-directory f the necessary.
                string archiveDirectory = Path.Combine(ImportPath, DataCollection.CurrentInstance.GetTranslation("Imported"));
                if(!Directory.Exists(archiveDirectory))
                {
                    Directory.CreateDirectory(archiveDirectory);
                }

                // Uses the installed encoding whose code page matches Encoding.Default. If none
                // matches, the result is null.
                Encoding encoding = Encoding.GetEncodings()
                    .Select(ei => ei.GetEncoding())
                    .FirstOrDefault(e => e.CodePage == Encoding.Default.CodePage);

                Type t = typeof(BookEntry);

                // A single character is used as given, and "TAB" in any case becomes '\t'. Any
                // other value, such as ";;", leaves delimiter at '\0'.
                if (!char.TryParse(Delimiter, out char delimiter))
                {
                    if (Delimiter.ToUpper() == "TAB")
                    {
                        delimiter = '\t';
                    }
                }

                List<string> successfulImportedFiles = new List<string>();
                foreach (var file in files)
                {
                    // Stays true unless an exception occurs; only files that keep true are moved
                    // to the archive.
                    var skipBackup = true;
                    try
                    {
                        List<string> errorList = new List<string>();

                        // A fresh configuration is built for each file, and the first line is
                        // always read as the header.
                        Models.Import.Configuration configuration = new Models.Import.Configuration();
                        configuration.Delimiter = delimiter;
                        configuration.Encoding = encoding;
                        configuration.FirstLineIsHeader = true;

                        var fileImporter = new FileImporter(DataCollection.CurrentInstance, t);

                        configuration.FilePath = file;
                        var importColumns = fileImporter.ReadFileColumns(configuration);

                        var booleanProperties = BookEntry.ImportableProperties;

                        // Automatic matching runs first, and the loop below only fills columns it
                        // left unmatched.
                        BookEntryController.AutoMatchBookEntryImportColumns(booleanProperties, importColumns);

                        foreach (var column in importColumns)
                        {
                            // A fallback match needs the column header to equal a property's
                            // Property value exactly.
                            var prop = booleanProperties.FirstOrDefault(ip => ip.Property == column.Column);
                            if (column.TargetImportableProperty == null)
                            {
                                column.TargetImportableProperty = prop;
                                if (column.TargetImportableProperty == null)
                                {
                                    // A column that still has no target only adds a log line
                                    // listing the valid names; the import of the file goes on.
                                    List<string> fieldNames = booleanProperties.Select(ip => ip.Name).ToList();
                                    errorList.Add(string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidBookEntryImportColumnHeader"), column.Column, string.Join(", ", fieldNames)));
                                }
                            }
                        }

                        List<string> printNotNeeded = new List<string>();
                        List<BookEntry> updateBookEntries = new List<BookEntry>();

                        var boolDataRows = fileImporter.CreateDataRows(configuration, importColumns);

                        // The imported rows are handed over through the main thread dispatcher.
                        fileImporter.Import(DataCollection.CurrentInstance.MainThreadDispatcher, boolDataRows);

                        //check if at least one item was imported or updated
                        if (fileImporter.ImportedObjects.Any() || fileImporter.UpdatedObjects.Any())
                        {
                            // Only newly created entries get the task's bank account; updated
                            // entries keep the account they already had.
                            foreach (BookEntry bookEntry in fileImporter.ImportedObjects)
                            {
                                bookEntry.BankAccount = BankAccount;

                                updateBookEntries.Add(bookEntry);
                            }

                            // For updated entries, existing process payments are deleted and
                            // connected cash books are updated before the entries are checked and
                            // saved again.
                            foreach (var bookEntry in fileImporter.UpdatedObjects.Where(u => u is BookEntry).Cast<BookEntry>())
                            {
                                //Delete relations
                                ProcessPayment.DeleteProcessPaymentsForBookEntry(DataCollection.CurrentInstance.Configuration,
                                    DataCollection.CurrentInstance.Client, bookEntry);

                                BookEntryPaymentCalculator.UpdateConnectedCashBooks(bookEntry);
                                updateBookEntries.Add(bookEntry);
                            }
                        }
                        //Check Importer Items
                        // moved from markitems since task has no inputhandler
                        var bookEntryItems = new List<BookEntryItem>();
                        // Entries are wrapped as items so that CheckItems can record Hints on them
                        // without an input handler.
                        foreach (var x in updateBookEntries)

                        {
                            bookEntryItems.Add(new BookEntryItem { Content = x });
                        }

                        // moved from markitems since task has no inputhandler
                        BookEntryController.CheckItems(bookEntryItems, false);

                        foreach (var x in bookEntryItems.Where(item => !string.IsNullOrEmpty(item.Hints)))
                        {
                            // Each hint becomes one log line in the form "[hashcode]: hints".
                            printNotNeeded.Add("[" + x.Content.Hashcode + "]: " + x.Hints);
                        }

                        //Save Importer Items
                        BookEntryController.SaveImportedBookEntries(bookEntryItems.Select(item => item.Content).ToList(), () => ArchiveFullyPaid, (int progress, int totalCount) => { });

                        // create import log file
                        if (errorList.Any() || printNotNeeded.Any())
                            File.WriteAllText(Path.Combine(archiveDirectory, "import_log_" + DateTime.Now.ToString("ddMMyyyyHHmm") + ".txt"), string.Join("\n", errorList.Concat(printNotNeeded)));
                    }
                    catch (Exception ex)
                    {
                        // A failing file is logged and left in the import folder, while the
                        // remaining files are still imported.
                        ex.Log();
                        skipBackup = false;
                    }
                    if (skipBackup)
                    {
                        successfulImportedFiles.Add(file);
                    }
                }

                // Moving starts only after every file has been imported.
                foreach (string successfulImportedFile in successfulImportedFiles)
                {
                    string fileName = Path.GetFileName(successfulImportedFile);

                    // Up to three attempts are made, 100 ms apart. The third IOException leaves
                    // Run and leaves the remaining files unmoved. A file with the same name
                    // already in the archive raises IOException every time, so it ends this way
                    // too.
                    int maxRetry = 3;
                    while (maxRetry > 0)
                    {
                        try
                        {
                            File.Move(successfulImportedFile, Path.Combine(archiveDirectory, fileName));
                            break;
                        }
                        catch (IOException)
                        {
                            maxRetry--;
                            if (maxRetry == 0)
                                throw;
                            Thread.Sleep(100);
                        }
                    }
                }
            }
        }
    }
}
