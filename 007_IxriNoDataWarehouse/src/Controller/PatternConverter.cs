using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Converts patterns for generation of IDs for jobs
    /// </summary>
    public class PatternConverter
    {
        /// <summary>
        /// Command that is required in every pattern
        /// </summary>
        public const string REQUIRED_COMMAND = "$C$";

        /// <summary>
        /// Gets all available commands for patterns
        /// </summary>
        /// <returns>List of patterns</returns>
        public static List<PatternCommand> GetCommands(Configuration configuration, int counter)
        {
            return new List<PatternCommand>
            {
                new PatternCommand
                {
                    // The year is four digits here and two for $YS$; month and day are
                    // zero-padded, e.g. March 5 gives "03" and "05".
                    Command = "$Y$",
                    Value = DateTime.Now.ToString("yyyy"),
                    Description = configuration.TranslationCollection.GetTranslation("DescriptionCommandYear")
                },
                new PatternCommand
                {
                    Command = "$YS$",
                    Value = DateTime.Now.ToString("yy"),
                    Description = configuration.TranslationCollection.GetTranslation("DescriptionCommandYearShort")
                },
                new PatternCommand
                {
                    Command = "$M$",
                    Value = DateTime.Now.ToString("MM"),
                    Description = configuration.TranslationCollection.GetTranslation("DescriptionCommandMonth")
                },
                new PatternCommand
                {
                    Command = "$D$",
                    Value = DateTime.Now.ToString("dd"),
                    Description = configuration.TranslationCollection.GetTranslation("DescriptionCommandDay")
                },
                new PatternCommand
                {
                    Command = REQUIRED_COMMAND,
                    Value = Convert.ToString(counter),
                    Description = configuration.TranslationCollection.GetTranslation("DescriptionCommandCounter")
                },
                new PatternCommand
                {
                    Command = "$P$",
                    Value = "$P$",
                    Description = configuration.TranslationCollection.GetTranslation("DescriptionCommandProcessProject")
                }
            };
        }

        /// <summary>
        /// Converts passed pattern into a number depending on following commands stated within the pattern
        /// <list type="FormatCommand">
        /// <item>$Y$ - Year</item>
        /// <item>$YS$ - Year (two digits)</item>
        /// <item>$M$ - Month</item>
        /// <item>$D$ - DayOfMonth</item>
        /// <item>$C$ - Counter</item>
        /// </list>
        /// </summary>
        /// <param name="pattern">Pattern that consists out of commands per the list above</param>
        /// <param name="counter">Counter that is used in the format</param>
        public static string ConvertPattern(Configuration configuration, string pattern, int counter, string revision = null)
        {
            if (pattern != null)
            {
                // Date values come from DateTime.Now on each call, so numbers generated around
                // midnight or the turn of a year can differ in their date parts for the same
                // counter.
                var commands = GetCommands(configuration, counter);
                for (var i = 0; i < commands.Count; i++)
                {
                    if (pattern.Contains(commands[i].Command))
                    {
                        // Commands are replaced in list order, so $Y$ goes before $YS$. "$YS$"
                        // does not contain "$Y$", so the long form is not damaged by it. A value
                        // that itself contains a later command is expanded again; $P$ maps to
                        // itself and is left in the result unchanged.
                        pattern = pattern.Replace(commands[i].Command, commands[i].Value);
                    }
                }
            }

            // The revision is appended even when the pattern is null, giving ".rev"; with no
            // revision a null pattern is returned as null.
            if (!string.IsNullOrEmpty(revision))
            {
                // Example: pattern "A-$C$" with counter 7 and revision "2" gives "A-7.2".
                pattern = $"{pattern}.{revision}";
            }
            return pattern;
        }

        /// <summary>
        /// Gets used person numbers
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="personType">Person Type</param>
        /// <returns>Used person numbers</returns>
        public static List<string> GetUsedPersonNumbers(Database client, int personType)
        {
            // Each row's CustomerNumber is collected as a string, so it matches the generated
            // pattern strings exactly, with no trimming or case folding.
            List<string> personNumbers = new List<string>();
            client.QueueDbStoredProcCommand("PUBLIC_PERSON_GET_USED_NUMBERS", delegate (IDbCommand command)
            {
                command.Parameters.Add(client.CreateParameter("@personType", personType));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        personNumbers.Add(ReaderConversion.ToString(reader, "CustomerNumber"));
                    }
                }
            });
            return personNumbers;
        }

        /// <summary>
        /// Generates a new person number
        /// </summary>
        /// <param name="dataCollection">Data collection</param>
        /// <param name="personType">Person type</param>
        /// <param name="client">Client</param>
        /// <param name="genericNumber">Generic number</param>
        /// <returns>Person number</returns>
        public static string GetNextPersonNumber(DataCollection dataCollection, PersonType personType, Client client, ref GenericNumber genericNumber)
        {
            if (dataCollection.IxriNoSettings.FillEmptyPersonNumber)
            {
                // The found assignment is handed back through the ref parameter in both branches,
                // so the caller sees which assignment produced the number.
                genericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, personType, client);
                if (genericNumber == null)
                {
                    return null;
                }
                var usedNumbers = GetUsedPersonNumbers(dataCollection.Client, personType.NumericValue);
                Dictionary<int, String> personNumbers = new Dictionary<int, string>();
                for (int i = 0; i < genericNumber.PoolBuffer; i++)
                {
                    // Candidates are counters Offset through Offset + PoolBuffer - 1, e.g. offset
                    // 100 and buffer 5 give 100 to 104. Each counter is a dictionary key, so two
                    // equal counters would make Add throw.
                    var counter = genericNumber.Offset + i;
                    personNumbers.Add(counter, PatternConverter.ConvertPattern(dataCollection.Configuration, genericNumber.Pattern, counter));
                }
                foreach (var number in usedNumbers)
                {
                    // Patterns without $C$ can render the same string for several counters; all
                    // matching entries are removed, not only the first.
                    if (personNumbers.ContainsValue(number))
                    {
                        foreach (var personNumberPair in personNumbers.Where(np => np.Value == number).ToList())
                        {
                            personNumbers.Remove(personNumberPair.Key);
                        }
                    }
                }
                // Numbers found in the database are dropped from the candidates; the lowest-keyed
                // one left is returned. The Add order makes it the lowest counter, e.g. offset 100
                // with 100 and 101 taken gives 102. If PoolBuffer is zero or every candidate is
                // taken, First() throws InvalidOperationException.
                return personNumbers.First().Value;
            }
            // Without pool filling, the number comes from the loaded counter of the assignment and
            // is not checked against the database. If no assignment is found, genericNumber is
            // null and null is returned.
            genericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, personType, client);
            if (genericNumber == null)
            {
                return null;
            }
            genericNumber.Load();
            var personNumber = PatternConverter.ConvertPattern(dataCollection.Configuration, genericNumber.Pattern, genericNumber.Counter);
            personNumber = genericNumber.ConvertBlocks(personNumber);
            return personNumber;
        }

        /// <summary>
        /// Converts pattern into article number
        /// </summary>
        /// <param name="configuration">Configuration</param>
        /// <param name="client">Client</param>
        /// <param name="pattern">Pattern</param>
        /// <param name="counter">Counter</param>
        /// <returns>Number that was generated</returns>
        public static string GetNextArticleNumber(Configuration configuration, Database client, string pattern, ref int counter)
        {
            var number = PatternConverter.ConvertPattern(configuration, pattern, counter);
            // The counter is advanced through the ref parameter until a free number is found, so
            // the caller can save the next start value. A pattern without $C$ gives the same
            // number for every counter and never leaves this loop while that number exists.
            while (ArticleNumberExists(configuration, client, number))
            {
                counter++;
                number = PatternConverter.ConvertPattern(configuration, pattern, counter);
                // Waits 50 ms between database lookups, so a long run of taken numbers makes this
                // call slow in direct proportion.
                Thread.Sleep(50);
            }
            return number;
        }

        /// <summary>
        /// Gets next article number
        /// </summary>
        /// <param name="configuration">Configuration</param>
        /// <param name="client">Client</param>
        /// <param name="genericNumber">Pattern</param>
        /// <returns>Number that was generated</returns>
        public static string GetNextArticleNumber(Configuration configuration, Database client, GenericNumber genericNumber)
        {
            // Every ReserveNumber call is used only for the check; numbers that already exist are
            // skipped and not given back.
            var number = genericNumber.ReserveNumber();
            while (ArticleNumberExists(configuration, client, number))
            {
                number = genericNumber.ReserveNumber();
            }
            return number;
        }

        /// <summary>
        /// Checks if article number already exist
        /// </summary>
        /// <param name="configuration">Configuration</param>
        /// <param name="client">Client</param>
        /// <param name="articleNumber">Number that should be checked</param>
        /// <returns>True, if article number already exist</returns>
        public static bool ArticleNumberExists(Configuration configuration, Database client, string articleNumber)
        {
            int count = 0;
            try
            {
                client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_COUNT_ARTICLE_NUMBER", delegate (IDbCommand command)
                {
                    command.Parameters.Add(client.CreateParameter("@articleNumber", articleNumber));

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        // Only the last row's Count is kept; a stored procedure with a single
                        // count row is expected.
                        while (reader.Read())
                        {
                            count = ReaderConversion.ToInt32(reader, "Count");
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ex.Log();
                // The error is logged and rethrown with its stack trace, so a failed lookup never
                // counts as a free number.
                throw;
            }

            return count > 0;
        }

        /// <summary>
        /// Converts pattern into article barcode
        /// </summary>
        /// <param name="configuration">Configuration</param>
        /// <param name="client">Client</param>
        /// <param name="pattern">Pattern</param>
        /// <param name="counter">Counter</param>
        /// <returns>Barcode that was generated</returns>
        public static string GetNextArticleBarcode(Configuration configuration, Database client, string pattern, ref int counter)
        {
            var barcode = PatternConverter.ConvertPattern(configuration, pattern, counter);
            while (BarcodeExists(configuration, client, barcode))
            {
                counter++;
                barcode = PatternConverter.ConvertPattern(configuration, pattern, counter);
                Thread.Sleep(50);
            }
            return barcode;
        }

        /// <summary>
        /// Checks if article barcode already exists
        /// </summary>
        /// <param name="configuration">Configuration</param>
        /// <param name="client">Client</param>
        /// <param name="barcode">Barcode that should be checked</param>
        /// <returns>True, if article barcode already exists</returns>
        public static bool BarcodeExists(Configuration configuration, Database client, string barcode)
        {
            int count = 0;
            try
            {
                client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_COUNT_ARTICLE_BARCODE", delegate (IDbCommand command)
                {
                    command.Parameters.Add(client.CreateParameter("@articleBarcode", barcode));

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            count = ReaderConversion.ToInt32(reader, "Count");
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }

            // A barcode counts as used if either an article or a warehouse storage place already
            // has it, so both lookups share one total.
            try
            {
                client.QueueDbStoredProcCommand("PUBLIC_WAREHOUSESTORAGEPLACE_COUNT_WAREHOUSESTORAGEPLACE_BARCODE", delegate (IDbCommand command)
                {
                    command.Parameters.Add(client.CreateParameter("@barcode", barcode));

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Adds to the article count rather than replacing it, so a hit in
                            // either table keeps the result true.
                            count += ReaderConversion.ToInt32(reader, "Count");
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }

            return count > 0;
        }
    }
}
