/*
 * Turns table rows exported from several planning tools into positions of a process. For each
 * source, a Create…ImportColumns method reads the file's columns and pins the amount and
 * device-name columns to fixed indexes. The resulting data rows go to CreateImportHelper, which
 * folds them into one helper per device name. An AssignArticlesTo…ImportHelper method then matches
 * each helper to catalogue articles by a source-specific name, and CreatePositions converts the
 * helpers marked for import into priced positions grouped into subgroups. The methods keep no
 * state of their own and work only on the lists and the Process passed in, so column mapping must
 * come before helper creation, and article assignment must come before CreatePositions if articles
 * are to be used.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.Import
{
    /// <summary>
    /// Holds only static methods and no fields, so each call depends solely on its arguments and
    /// changes only the lists and Process objects it is given.
    /// </summary>
    public class ProcessImportController
    {

        //Realizzer1
        public static List<Models.Import.ImportColumn> CreateRealizzerImportColumns(FileImporter importer, Models.Import.Configuration configuration, string deviceNameProperty)
        {
            // Only index 3 is mapped, to the device name; no amount column is set, which fits the
            // CreateImportHelper overload that counts each occurrence as one.
            List<Models.Import.ImportColumn> columns = importer.ReadFileColumns(configuration);
            // A file with three or fewer columns gets no mapping and its columns are returned
            // exactly as read.
            if (columns.Count > 3)
            {
                // Name and Property both take the same string, and CreateImportHelper later
                // compares TargetProperty.Property against it.
                columns[3].TargetImportableProperty = new Models.Import.ImportableProperty()
                {
                    Name= deviceNameProperty,
                    Property = deviceNameProperty
                };
            }            
            return columns;
        }
        /// <summary>
        /// For each helper, collects every catalogue article whose Realizzer name equals the
        /// helper's DeviceName with exact, case-sensitive string equality. A helper with no match
        /// gets an empty candidate list and keeps whatever SelectedIxrinoArticle it already had.
        /// </summary>
        public static void AssignArticlesToRealizzerImportHelper(DataCollection dataCollection, List<Models.Import.ProcessImportHelper> importHelpers)
        {            
            for (int i = 0; i < importHelpers.Count; i++)
            {
                List<Models.Storable.ArticleSummary> articles = dataCollection.ArticleSummaries.Where(a => a.RealizzerArticleName == importHelpers[i].DeviceName).ToList();
                importHelpers[i].AssignedIxrinoArticles = articles;
                // The condition means at least one match. With several matches the first in
                // ArticleSummaries order is preselected, e.g. three articles sharing the name: the
                // earliest is selected and all three stay in AssignedIxrinoArticles.
                if (articles.Count == 1 || articles.Count > 1)
                {
                    importHelpers[i].SelectedIxrinoArticle = articles[0];
                }
            }
        }

        //Pytha
        public static List<Models.Import.ImportColumn> CreatePythaImportColumns(FileImporter importer, Models.Import.Configuration configuration, string amountProperty, string deviceNameProperty)
        {
            List<Models.Import.ImportColumn> columns = importer.ReadFileColumns(configuration);
            // Requires at least three columns, although only the first two are assigned: index 0
            // becomes the amount and index 1 the device name.
            if (columns.Count > 2)
            {
                columns[0].TargetImportableProperty = new Models.Import.ImportableProperty()
                {
                    Name = amountProperty,
                    Property = amountProperty
                };
                columns[1].TargetImportableProperty = new Models.Import.ImportableProperty()
                {
                    Name = deviceNameProperty,
                    Property = deviceNameProperty
                };
            }
            return columns;
        }
        /// <summary>
        /// Same matching and preselection as the Realizzer variant, but against PythaArticleName.
        /// </summary>
        public static void AssignArticlesToPythaImportHelper(DataCollection dataCollection, List<Models.Import.ProcessImportHelper> importHelpers)
        {
            for (int i = 0; i < importHelpers.Count; i++)
            {
                List<Models.Storable.ArticleSummary> articles = dataCollection.ArticleSummaries.Where(a => a.PythaArticleName == importHelpers[i].DeviceName).ToList();
                importHelpers[i].AssignedIxrinoArticles = articles;
                if (articles.Count == 1 || articles.Count > 1)
                {
                    importHelpers[i].SelectedIxrinoArticle = articles[0];
                }
            }
        }

        //EasyRaum
        public static List<Models.Import.ImportColumn> CreateEasyRaumImportColumns(FileImporter importer, Models.Import.Configuration configuration, string amountProperty, string deviceNameProperty)
        {
            List<Models.Import.ImportColumn> columns = importer.ReadFileColumns(configuration);
            // Needs at least five columns; index 3 is the device name and index 4 the amount, the
            // reverse order of the Pytha and SketchUp mappings.
            if (columns.Count > 4)
            {
                columns[3].TargetImportableProperty = new Models.Import.ImportableProperty()
                {
                    Name = deviceNameProperty,
                    Property = deviceNameProperty
                };
                columns[4].TargetImportableProperty = new Models.Import.ImportableProperty()
                {
                    Name = amountProperty,
                    Property = amountProperty
                };
            }
            return columns;
        }
        /// <summary>
        /// Same matching and preselection as the Realizzer variant, but against
        /// EasyRaumArticleName.
        /// </summary>
        public static void AssignArticlesToEasyRaumImportHelper(DataCollection dataCollection, List<Models.Import.ProcessImportHelper> importHelpers)
        {
            for (int i = 0; i < importHelpers.Count; i++)
            {
                List<Models.Storable.ArticleSummary> articles = dataCollection.ArticleSummaries.Where(a => a.EasyRaumArticleName == importHelpers[i].DeviceName).ToList();
                importHelpers[i].AssignedIxrinoArticles = articles;
                if (articles.Count == 1 || articles.Count > 1)
                {
                    importHelpers[i].SelectedIxrinoArticle = articles[0];
                }
            }
        }

        //SketchUp
        public static List<Models.Import.ImportColumn> CreateSketchUpImportColumns(FileImporter importer, Models.Import.Configuration configuration, string amountProperty, string deviceNameProperty)
        {
            List<Models.Import.ImportColumn> columns = importer.ReadFileColumns(configuration);
            // Needs at least two columns; index 0 is the amount and index 1 the device name.
            if (columns.Count > 1)
            {
                columns[0].TargetImportableProperty = new Models.Import.ImportableProperty()
                {
                    Name = amountProperty,
                    Property = amountProperty
                };
                columns[1].TargetImportableProperty = new Models.Import.ImportableProperty()
                {
                    Name = deviceNameProperty,
                    Property = deviceNameProperty
                };
            }
            return columns;
        }
        public static void AssignArticlesToSketchUpImportHelper(DataCollection dataCollection, List<Models.Import.ProcessImportHelper> importHelpers)
        {
            for (int i = 0; i < importHelpers.Count; i++)
            {
                // Matches on the helper's ArticleNumber rather than DeviceName. For SketchUp cells
                // containing '---' this is the trimmed text before the delimiter; otherwise it
                // equals the full device cell.
                List<Models.Storable.ArticleSummary> articles = dataCollection.ArticleSummaries.Where(a => a.SketchUpArticleName == importHelpers[i].ArticleNumber).ToList();
                importHelpers[i].AssignedIxrinoArticles = articles;
                if (articles.Count >= 1)
                {
                    importHelpers[i].SelectedIxrinoArticle = articles[0];
                }
            }
        }

        //LiNear
        public static List<Models.Import.ImportColumn> CreateLiNearImportColumns(FileImporter importer, Models.Import.Configuration configuration, string amountProperty, string deviceNameProperty)
        {
            List<Models.Import.ImportColumn> columns = importer.ReadFileColumns(configuration);
            // Needs at least four columns; index 1 is the amount and index 3 the device name,
            // while columns 0 and 2 keep whatever target they had.
            if (columns.Count > 3)
            {
                columns[1].TargetImportableProperty = new Models.Import.ImportableProperty()
                {
                    Name = amountProperty,
                    Property = amountProperty
                };
                columns[3].TargetImportableProperty = new Models.Import.ImportableProperty()
                {
                    Name = deviceNameProperty,
                    Property = deviceNameProperty
                };
            }
            return columns;
        }
        public static void AssignArticlesToLiNearImportHelper(DataCollection dataCollection, List<Models.Import.ProcessImportHelper> importHelpers)
        {
            for (int i = 0; i < importHelpers.Count; i++)
            {
                // Also matches on ArticleNumber. Splitting only happens for SketchUp, so for
                // LiNear rows ArticleNumber is the whole device-name cell.
                List<Models.Storable.ArticleSummary> articles = dataCollection.ArticleSummaries.Where(a => a.LiNearArticleName == importHelpers[i].ArticleNumber).ToList();
                importHelpers[i].AssignedIxrinoArticles = articles;
                if (articles.Count >= 1)
                {
                    importHelpers[i].SelectedIxrinoArticle = articles[0];
                }
            }
        }

        //General
        public static List<Models.Import.ProcessImportHelper> CreateImportHelper(string deviceNameProperty, List<Models.Import.DataRow> dataRows)
        {
            // Counting overload: each cell mapped to the device-name property adds one to the
            // helper for that exact value, so a device appearing in 3 rows yields one helper with
            // Count 3. No header row is skipped, no amount is read, and every new helper starts
            // with Import set.
            List<Models.Import.ProcessImportHelper> helper = new List<Models.Import.ProcessImportHelper>();
            for (int i = 0; i < dataRows.Count; i++)
            {
                for (int j = 0; j < dataRows[i].Content.Count; j++)
                {
                    // The null check skips cells whose column has no target. A row with several
                    // cells mapped to the device property counts once per such cell.
                    if (dataRows[i].Content[j].TargetProperty != null && dataRows[i].Content[j].TargetProperty.Property == deviceNameProperty)
                    {
                        // A linear search over the helpers built so far keeps one entry per
                        // distinct value, in order of first appearance.
                        Models.Import.ProcessImportHelper importHelper = helper.Where(rj => rj.DeviceName == dataRows[i].Content[j].Value)
                                                                    .FirstOrDefault();
                        if (importHelper == null)
                        {
                            importHelper = new Models.Import.ProcessImportHelper();
                            importHelper.Import = true;
                            importHelper.DeviceName = dataRows[i].Content[j].Value;
                            importHelper.Count = 1;
                            helper.Add(importHelper);
                        }
                        else
                        {
                            importHelper.Count++;
                        }

                    }
                }
            }

            return helper;
        }
        /// <summary>
        /// Amount-summing overload: skips the first row that has any cells, then reads each row's
        /// device name and amount, parses the amount as a decimal and adds it to the helper found
        /// for that name.
        /// </summary>
        public static List<Models.Import.ProcessImportHelper> CreateImportHelper(Models.Import.ProcessImportType processImportType, string amountProperty, string deviceNameProperty, List<Models.Import.DataRow> dataRows)
        {
            List<Models.Import.ProcessImportHelper> helper = new List<Models.Import.ProcessImportHelper>();
            // Becomes true after the first non-empty row, so exactly that row is consumed without
            // being read. Rows with no cells neither count nor flip the flag.
            bool ignoreFirstCol = false;
            for (int i = 0; i < dataRows.Count; i++)
            {
                string amount = string.Empty;
                string deviceName = string.Empty;
                if (dataRows[i].Content.Count > 0)
                {
                    if (ignoreFirstCol)
                    {
                        // If several cells map to the same property, the last one in the row wins.
                        for (int j = 0; j < dataRows[i].Content.Count; j++)
                        {
                            if (dataRows[i].Content[j].TargetProperty != null && dataRows[i].Content[j].TargetProperty.Property == deviceNameProperty)
                            {
                                deviceName = dataRows[i].Content[j].Value;
                            }
                            else if (dataRows[i].Content[j].TargetProperty != null && dataRows[i].Content[j].TargetProperty.Property == amountProperty)
                            {
                                amount = dataRows[i].Content[j].Value;
                            }
                        }
                        decimal amountValue = 0.0M;
                        // A missing or unparsable amount leaves 0, e.g. 'abc' or '' gives 0. Such
                        // a helper ends with Count 0 unless other rows add to it, and
                        // CreatePositions then drops it. Parsing follows the current culture, so
                        // the same text can read differently on machines with other number
                        // settings.
                        decimal.TryParse(amount, out amountValue);
                        // Rows without a device name are skipped entirely, their amount included.
                        if (!String.IsNullOrEmpty(deviceName))
                        {
                            bool ignoreRow = false;
                            string ignoreDeviceName = ":::::";
                            // Rows marked this way produce no helper.
                            if (processImportType == Models.Import.ProcessImportType.SketchUp && deviceName.Contains(ignoreDeviceName))//SketchUp macht hier Pausen rein welche bei uns als position im excel stehen.
                            {
                                ignoreRow = true;
                                deviceName = deviceName.Replace(":", "");
                            }
                            if(!ignoreRow)
                            {
                                // Both values start as the full cell text. Only SketchUp cells
                                // containing '---' are split below, so for every other source
                                // DeviceName and ArticleNumber are identical.
                                string articleName = deviceName;
                                string articleNumber = deviceName;

                                string delimiter = "---";
                                if (processImportType == Models.Import.ProcessImportType.SketchUp && articleName.Contains(delimiter))
                                {
                                    // Worked example for 'A-100 --- Chair' (15 characters):
                                    // IndexOf gives 6, startIndex is 9 and length is 15 - 6 - 3 =
                                    // 6. The substring is ' Chair', which trims to 'Chair'.
                                    int startIndex = articleName.IndexOf(delimiter) + delimiter.Length;
                                    int length = articleName.Length - articleName.IndexOf(delimiter) - delimiter.Length;
                                    articleName = articleName.Substring(startIndex, length);
                                    articleName=articleName.Trim();

                                    startIndex = 0;
                                    // The article number is everything before the first '---'; in
                                    // the example, Substring(0, 6) gives 'A-100 ', trimmed to
                                    // 'A-100'.
                                    length = articleNumber.IndexOf(delimiter);
                                    articleNumber = articleNumber.Substring(startIndex, length);
                                    articleNumber=articleNumber.Trim();
                                }

                                // Compares the cell text with the DeviceName of existing helpers;
                                // on a match the amount is added, e.g. two rows 'Table' with 2 and
                                // 3 give one helper with Count 5.
                                Models.Import.ProcessImportHelper importHelper = helper.Where(rj => rj.DeviceName == deviceName)
                                                                            .FirstOrDefault();
                                if (importHelper == null)
                                {
                                    importHelper = new Models.Import.ProcessImportHelper();
                                    importHelper.Import = true;
                                    // New helpers store the split parts: the name after '---' as
                                    // DeviceName and the part before it as ArticleNumber, which
                                    // the SketchUp and LiNear matching use.
                                    importHelper.DeviceName = articleName;
                                    importHelper.ArticleNumber = articleNumber;
                                    importHelper.Count = amountValue;
                                    helper.Add(importHelper);
                                }
                                else
                                {
                                    importHelper.Count += amountValue;
                                }
                            }
                        }
                    }
                    else
                    {
                        ignoreFirstCol = true;
                    }
                }
            }
            return helper;
        }

        /// <summary>
        /// Builds one Position per helper marked Import, adds it to the process, and returns the
        /// added positions and the subgroups created in this call. Helpers with Import false are
        /// skipped. Positions whose final ChargedAmount is not positive are built but neither added
        /// to the process nor returned. filename is stored on every position as its SketchUp file
        /// name, and is null when omitted.
        /// </summary>
        public static void CreatePositions(DataCollection dataCollection, Models.Import.ProcessImportType processImportType,List<Models.Import.ProcessImportHelper> importHelpers, Process process, out List<Position> createdPositions, out List<PositionSubGroup> createdSubgroups, string filename=null)
        {
            List<Position> positions = new List<Position>();
            List<PositionSubGroup> subgroups = new List<PositionSubGroup>();
            for (int i = 0; i < importHelpers.Count; i++)
            {
                if (importHelpers[i].Import)
                {
                    Position position = new Position();
                    position.IsLoaded = true;
                    position.PositionType = Models.Enum.PositionType.Article;
                    position.SketchUpFileName=filename;

                    // With a selected article, the name, barcode, price, info texts, translations
                    // and tax come from it. A missing article tax falls back to the default tax
                    // from the settings.
                    if (importHelpers[i].SelectedIxrinoArticle != null)
                    {
                        position.ArticleSummary = importHelpers[i].SelectedIxrinoArticle;
                        position.Name = importHelpers[i].SelectedIxrinoArticle.Name;
                        position.Process = process;

                        // For SketchUp the helper's DeviceName from the file replaces the
                        // catalogue name, while barcode and price still come from the article.
                        if (processImportType == Models.Import.ProcessImportType.SketchUp)
                            position.Name = importHelpers[i].DeviceName;

                        position.ArticleNumber = importHelpers[i].SelectedIxrinoArticle.Barcode;

                        position.SinglePrice = importHelpers[i].SelectedIxrinoArticle.Price1GeneralPrice;
                        position.Info = importHelpers[i].SelectedIxrinoArticle.Info;
                        position.Info2 = importHelpers[i].SelectedIxrinoArticle.Info2;
                        position.Info3 = importHelpers[i].SelectedIxrinoArticle.Info3;

                        TranslationController.CopyTranslations(importHelpers[i].SelectedIxrinoArticle, position);
                        position.SetTax(importHelpers[i].SelectedIxrinoArticle.Tax != null ? importHelpers[i].SelectedIxrinoArticle.Tax : dataCollection.IxriNoSettings.DefaultTax, false);
                    }
                    else
                    {
                        // An unmatched helper becomes a position carrying only the name from the
                        // file and the default tax, with no article attached.
                        position.Name = importHelpers[i].DeviceName;
                        position.SetTax(dataCollection.IxriNoSettings.DefaultTax, false);
                    }

                    PositionSubGroup subGroup = null;
                    // Subgroups are keyed by name, searched only among those created in this call.
                    // The name is the article group's when present, otherwise the translated
                    // 'ProcessImportNoSubGroup' text, so every position gets a subgroup.
                    if (position.ArticleSummary != null && position.ArticleSummary.ArticleGroup != null && !string.IsNullOrEmpty(position.ArticleSummary.ArticleGroup.Name))
                    {
                        string subGroupName = position.ArticleSummary.ArticleGroup.Name;
                        PositionSubGroup dbSubgroup = subgroups.FirstOrDefault(s => s.Name==subGroupName);
                        if(dbSubgroup!=null)
                        {
                            subGroup = dbSubgroup;
                        }
                        else 
                        {
                            subGroup = new PositionSubGroup();
                            subGroup.Name = subGroupName;
                            subGroup.Process = process;
                            // Order numbers are 1-based in creation order, e.g. the first group
                            // name seen gets 1 and the next new name gets 2.
                            subGroup.Order= subgroups.Count + 1;
                            subgroups.Add(subGroup);
                        }                       
                    }
                    else
                    {
                        string subGroupName = dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessImportNoSubGroup");
                        PositionSubGroup dbSubgroup = subgroups.FirstOrDefault(s => s.Name==subGroupName);
                        if (dbSubgroup!=null)
                        {
                            subGroup = dbSubgroup;
                        }
                        else
                        {
                            subGroup = new PositionSubGroup();
                            subGroup.Name = subGroupName;
                            subGroup.Process = process;
                            subGroup.Order = subgroups.Count + 1;
                            subgroups.Add(subGroup);                           
                        }
                    }
                    position.PositionSubGroup = subGroup;
                    // SubGroupHashcode mirrors the chosen subgroup's Hashcode, and the SketchUp
                    // merge below compares on it.
                    position.SubGroupHashcode = subGroup != null ? subGroup.Hashcode : null;

                    position.IsCharged = true;
                    position.ShowPrices = true;

                    // Quantities stay decimal when there is no article or the article allows
                    // decimals. Otherwise the cast truncates toward zero, e.g. 2.7 gives 2 and 0.4
                    // gives 0, and a 0 leads to the position being dropped at the end.
                    if (position.ArticleSummary?.CanUseDecimalQuantities() ?? true)
                    {
                        position.ChargedAmount = importHelpers[i].Count;
                    }
                    else
                    {
                        position.ChargedAmount = (int)importHelpers[i].Count;
                    }

                    #region Days

                    // Each position gets new WorkingDay objects filled from the process's days,
                    // and a copy without a type is set to Charged. With no process days, the
                    // position's WorkingDays is left untouched.
                    if (process != null && process.WorkingDays!=null && process.WorkingDays.Count > 0)
                    {
                        List<WorkingDay> workingdays = new List<WorkingDay>();
                        if (process.WorkingDays != null)
                        {
                            for (int w = 0; w < process.WorkingDays.Count; w++)
                            {
                                WorkingDay workingDay = new WorkingDay();
                                workingDay.IsLoaded = true;
                                workingDay.IsStored = false;
                                workingDay.HasChanged = false;
                                process.WorkingDays[w].Clone(ref workingDay);
                                if (workingDay.WorkingDayType == null)
                                    workingDay.WorkingDayType = Models.Enum.WorkingDayType.Charged;
                                workingdays.Add(workingDay);
                            }
                        }
                        position.WorkingDays = workingdays;
                    }

                    #endregion

                    #region Rentalscale                

                    // Runs after the days are assigned because CalculateFactor receives
                    // position.WorkingDays. The rental scale is looked up for the position as
                    // built so far.
                    RentalScale rentalScale = RentalScale.GetRentalScaleForPosition(dataCollection, position);
                    
                    position.RentalScale = rentalScale;                   
                    position.DayFactor = RentalScale.CalculateFactor(rentalScale, position.WorkingDays, 0);

                    decimal dayFactorOverrideValue = 1;
                    // GetDayFactorType may change dayFactorOverrideValue through ref. Selling and
                    // consumable articles are then forced to OverrideDayFactor with value 1,
                    // whatever it returned.
                    Models.Enum.PositionDayFactorType dayFactorType = Models.Enum.PositionDayFactorType.GetDayFactorType(position.ArticleSummary, ref dayFactorOverrideValue);
                    if (position.ArticleSummary != null)
                    {
                        if (position.ArticleSummary.ArticleType == Models.Enum.ArticleType.Selling || position.ArticleSummary.ArticleType == Models.Enum.ArticleType.Consumable)
                        {
                            dayFactorOverrideValue = 1;
                            dayFactorType = Models.Enum.PositionDayFactorType.OverrideDayFactor;
                        }
                    }
                    position.DayFactorType = dayFactorType;
                    position.DayFactorOverrideValue = dayFactorOverrideValue;

                    #endregion

                    // Every imported position uses price group 'PRICEGROUP1', calculation base
                    // 'GENERAL', dynamic amount 1 and no discount.
                    position.PriceGroup = Models.Enum.PriceGroup.GetGroup("PRICEGROUP1");
                    position.PricePresentation = Models.Enum.PricePresentation.GetPricePresentation(dataCollection.Configuration, false);

                    position.DynamicAmount = 1;
                    position.CalculationBase = Models.Enum.CalculationBase.GetCalculationBase(dataCollection.Configuration, "GENERAL");

                    // The process currency is defaulted inside the loop, on each imported helper;
                    // if no helper is imported, the process currency is left as it was. An
                    // exchange factor of zero or less becomes 1, and every position copies both
                    // values.
                    process.Currency = process.Currency!=null ? process.Currency : dataCollection.IxriNoSettings.DefaultCurrency;
                    process.CurrencyExchangeFactor = process.CurrencyExchangeFactor>0 ? process.CurrencyExchangeFactor : 1;

                    position.Currency = process.Currency;
                    position.CurrencyExchangeFactor = process.CurrencyExchangeFactor;

                    position.Discount = 0;

                    // Pos is the helper index, not a running count, so skipped or dropped helpers
                    // leave gaps, e.g. importing helpers 0 and 2 gives Pos 0 and 2.
                    position.Pos = i;

                    if (processImportType == Models.Import.ProcessImportType.SketchUp)
                    {
                        // SketchUp only: ArticleNumber here is the selected article's barcode.
                        // When an earlier kept position has the same barcode and subgroup, this
                        // position's amount moves onto the first such one and the check below
                        // discards it. For example, amounts 2 and 3 give one position with 5.
                        // Helpers with no candidate articles are never merged.
                        List<Position> duplicatedPositions=positions.Where(p=> p.ArticleNumber == position.ArticleNumber && p.SubGroupHashcode == position.SubGroupHashcode).ToList();
                        if(duplicatedPositions!=null && duplicatedPositions.Count>0 && importHelpers[i].AssignedIxrinoArticles.Count!=0)
                        {
                            duplicatedPositions.FirstOrDefault().ChargedAmount += position.ChargedAmount;
                            position.ChargedAmount=0;
                        }
                    }

                    // Only positive amounts are kept, in both process.Positions and the returned
                    // list. The subgroup chosen for a dropped position is still registered below.
                    if (position.ChargedAmount > 0)
                    {
                        process.Positions.Add(position);
                        positions.Add(position);
                    }


                }
            }

            // Subgroup use is switched on only when this call created subgroups, which happens
            // whenever at least one helper was imported.
            if(subgroups.Count > 0 )
            {
                process.UsePositionSubGroups = true;
                process.PositionSubGroups.AddRange(subgroups);
            }
            createdPositions = positions;
            createdSubgroups = subgroups;
        }

        /// <summary>
        /// Copies the contact and address fields of a user onto the process's existing Agent object
        /// and records the user's Hashcode as SourceHashcode. process.Agent must already exist.
        /// </summary>
        private static void SetProcessAgent(PersonUser agent, Process process)
        {
            process.Agent.SourceHashcode = agent.Hashcode;
            process.Agent.Company = agent.Company;
            process.Agent.Name2 = agent.Name2;
            process.Agent.Firstname = agent.Firstname;
            process.Agent.Lastname = agent.Lastname;
            process.Agent.Street = agent.Street;
            process.Agent.Zipcode = agent.Zipcode;
            process.Agent.City = agent.City;
            process.Agent.Country = agent.Country;
            process.Agent.AddressAddition = agent.AddressAddition;
            process.Agent.AddressAddition2 = agent.AddressAddition2;
            process.Agent.AddressAddition3 = agent.AddressAddition3;
            process.Agent.Gender = agent.Gender;
            process.Agent.Title = agent.Title;
            process.Agent.Tel = agent.Tel;
            process.Agent.Tel2 = agent.Tel2;
            process.Agent.Mobile = agent.Mobile;
            process.Agent.Fax = agent.Fax;
            process.Agent.Email = agent.Email;
            process.Agent.WebAddress = agent.WebAddress;
        }
        /// <summary>
        /// Same copy as SetProcessAgent, but onto the process's existing ProjectManager object,
        /// which must already exist.
        /// </summary>
        private static void SetProcessProjectManager(PersonUser projectManager, Process process)
        {
            process.ProjectManager.SourceHashcode = projectManager.Hashcode;
            process.ProjectManager.Company = projectManager.Company;
            process.ProjectManager.Name2 = projectManager.Name2;
            process.ProjectManager.Firstname = projectManager.Firstname;
            process.ProjectManager.Lastname = projectManager.Lastname;
            process.ProjectManager.Street = projectManager.Street;
            process.ProjectManager.Zipcode = projectManager.Zipcode;
            process.ProjectManager.City = projectManager.City;
            process.ProjectManager.Country = projectManager.Country;
            process.ProjectManager.AddressAddition = projectManager.AddressAddition;
            process.ProjectManager.AddressAddition2 = projectManager.AddressAddition2;
            process.ProjectManager.AddressAddition3 = projectManager.AddressAddition3;
            process.ProjectManager.Gender = projectManager.Gender;
            process.ProjectManager.Title = projectManager.Title;
            process.ProjectManager.Tel = projectManager.Tel;
            process.ProjectManager.Tel2 = projectManager.Tel2;
            process.ProjectManager.Mobile = projectManager.Mobile;
            process.ProjectManager.Fax = projectManager.Fax;
            process.ProjectManager.Email = projectManager.Email;
            process.ProjectManager.WebAddress = projectManager.WebAddress;
        }
        /// <summary>
        /// Creates a default process for the client, type, variation and number, then fills it from
        /// the helpers with no file name. The position and subgroup lists returned by
        /// CreatePositions are not passed on, since the positions and subgroups are already
        /// attached to the returned process.
        /// </summary>
        public static Process CreateProcess(DataCollection dataCollection, Models.Import.ProcessImportType processImportType, Models.Enum.ProcessType type, Models.Enum.ProcessVariation variation, Client client, List<Models.Import.ProcessImportHelper> importHelpers, GenericNumber genericNumber)
        {
            Process process = ProcessController.CreateDefaultProcess(dataCollection, type, variation, client, genericNumber, true);

            List<Position> positions = new List<Position>();
            List<PositionSubGroup> subgroups = new List<PositionSubGroup>();
            CreatePositions(dataCollection, processImportType,importHelpers, process, out positions, out subgroups);

            return process;
        }
    }
}
