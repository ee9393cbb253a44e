/*
 * Runs one-off repair jobs against the shared data collection and the database from a window that
 * is unlocked by a password. Once the password panel is hidden, each button handler runs a single
 * patch. Some ask for confirmation first and others start at once. A patch either queues raw SQL
 * through the client, or loads storables from DataCollection.CurrentInstance, changes them in
 * memory and persists them through StoringProcessor.HandleStorable. Long runs show a splash screen
 * with progress that is stopped in finally blocks, and the window title is then reset. Caught
 * exceptions are logged rather than shown, and many loops catch per item so one bad record does
 * not stop the rest.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for RescueMe.xaml
    /// </summary>
    public partial class RescueMe : Window
    {

        /// <summary>
        /// Holds the DataCollection that was current when the window was built. Several handlers,
        /// such as ButtonArticlePaths and ButtonReBookDeviceMovements, read from this field, while
        /// most read DataCollection.CurrentInstance each time they run.
        /// </summary>
        DataCollection _dataCollection;

        public RescueMe()
        {
            // Must run before any handler touches the named XAML elements such as TextBoxPwd, Pwd
            // and Content, which it creates.
            InitializeComponent();
            this._dataCollection = DataCollection.CurrentInstance;
        }

        /// <summary>
        /// Compares the entered password with a fixed string and, on a match, swaps the password
        /// panel for the repair buttons. A wrong password leaves the view unchanged and shows no
        /// message.
        /// </summary>
        private void ButtonPwd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.TextBoxPwd.Password == "<RESCUE_PASSWORD>")
                {
                    this.Pwd.Visibility = Visibility.Collapsed;
                    this.Content.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closes every session that is still open, after an OK/Cancel confirmation.
        /// </summary>
        private void ButtonSessionReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, "Do you really want to apply that patch?", "Apply patch") == MessageBoxResult.OK)
                {
                    // Only rows with Closed NULL are touched, so sessions that were already closed
                    // keep their original close time. Both Closed and DateChanged get the server's
                    // current timestamp.
                    var sql = @"UPDATE sys_session
                                     SET Closed = CURRENT_TIMESTAMP,
                                     DateChanged = CURRENT_TIMESTAMP
                                     WHERE Closed IS NULL;";

                    // The statement runs inside the delegate that QueueDbCommand is given. The
                    // affected row count from ExecuteNonQuery is not used.
                    DataCollection.CurrentInstance.Client.QueueDbCommand(sql, delegate (IDbCommand command)
                    {
                        command.ExecuteNonQuery();
                    });
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Removes every synchronizing log entry whose action is LOCK, after confirmation.
        /// </summary>
        private void ButtonLockReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, "Do you really want to apply that patch?", "Apply patch") == MessageBoxResult.OK)
                {
                    // Only rows with Action = 'LOCK' are deleted; other synchronizing log entries
                    // stay in place.
                    var sql = @"DELETE FROM synchronizinglog
                                     WHERE Action = 'LOCK';";

                    DataCollection.CurrentInstance.Client.QueueDbCommand(sql, delegate (IDbCommand command)
                    {
                        command.ExecuteNonQuery();
                    });
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Sends a statement that asks the database server to pause for 180 seconds, with a splash
        /// screen shown while the call is made.
        /// </summary>
        private void ButtonSelectSleep_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, "Do you really want to apply that patch?", "Apply patch") == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetCurrentStateInfo(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                    var sql = @"SELECT SLEEP(180);";

                    DataCollection.CurrentInstance.Client.QueueDbCommand(sql, delegate (IDbCommand command)
                    {
                        command.ExecuteNonQuery();
                    });
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // Runs whether or not the user confirmed or the call threw, so the splash screen
                // is also stopped on the cancel path, where it was never shown.
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Gives a generated identifier to every non-deleted process whose identifier is missing,
        /// empty or equal to a fixed placeholder text.
        /// </summary>
        private void ButtonIdentifierReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, "Do you really want to apply that patch?", "Apply patch") == MessageBoxResult.OK)
                {
                    List<IdentifierResetHelper> processHelper = new List<IdentifierResetHelper>();
                    // Rows are filtered in SQL and read into IdentifierResetHelper objects, so the
                    // number assignment below works only on plain hash codes and enum integers.
                    var sql = @"SELECT Hashcode, ProcessType, ProcessVariation, ClientHashcode, Identifier
                                     FROM processes
                                     WHERE (Identifier IS NULL OR Identifier = '' OR Identifier = 'Die Nummer wird beim Speichern generiert')
                                     AND Deleted = 0;";

                    // processHelper is filled only inside this delegate; the loop that follows
                    // reads whatever the list holds once QueueDbCommand returns.
                    DataCollection.CurrentInstance.Client.QueueDbCommand(sql, delegate (IDbCommand command)
                    {
                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                IdentifierResetHelper item = new IdentifierResetHelper();
                                item.Hashcode = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode");
                                item.ProcessType = IxriNo.Core.Storing.Controller.ReaderConversion.ToInt32(reader, "ProcessType");
                                item.ProcessVariation = IxriNo.Core.Storing.Controller.ReaderConversion.ToInt32(reader, "ProcessVariation");
                                item.ProcessVariation = IxriNo.Core.Storing.Controller.ReaderConversion.ToInt32(reader, "ProcessVariation");
                                item.ClientHashcode = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, "ClientHashcode");
                                processHelper.Add(item);
                            }
                        }
                    });

                    // For each row, the in-memory process and its client are looked up by hash
                    // code. A row is skipped when either lookup yields null.
                    foreach (var item in processHelper)
                    {
                        var process = DataCollection.CurrentInstance.GetProcess(item.Hashcode);
                        var client = DataCollection.CurrentInstance.Clients[item.ClientHashcode];
                        if (process != null && client != null)
                        {
                            // The stored integers are turned back into the ProcessType and
                            // ProcessVariation objects that the generic number lookup expects.
                            var processType = StaticTranslatableEnumCollection<ProcessType>.GetObject(item.ProcessType);
                            var processVariation = StaticTranslatableEnumCollection<ProcessVariation>.GetObject(item.ProcessVariation);
                            // A number generator is chosen by the combination of client, process
                            // type and process variation; combinations without a configured
                            // generator are skipped on the next line.
                            var gn = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, client, processType, processVariation);
                            if (gn == null) continue;
                            // ReserveNumber receives the process's text replacements, so
                            // placeholders in the generator's pattern are filled from this
                            // process. UpdateIdentifier is then called to apply the new
                            // identifier.
                            process.Identifier = gn.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(process));
                            process.UpdateIdentifier();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After confirmation, hands the open client to DatabaseDeploymentController to convert the
        /// formatted text of positions.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, "Do you really want to apply that patch?", "Apply patch") == MessageBoxResult.OK)
                {
                    DatabaseDeploymentController.ConvertPositionFormattedText(DataCollection.CurrentInstance.Client);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Reloads every process and rebuilds its definition, then logs how many succeeded and how
        /// long it took. No try block wraps the dialog or the append call, so an exception there
        /// leaves this handler.
        /// </summary>
        private void ButtonProcessSumRescue_Click(object sender, RoutedEventArgs e)
        {
            if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, "Do you really want to apply that patch?", "Apply patch") == MessageBoxResult.OK)
            {
                var dateTime = DateTime.Now;
                int i = 0;
                // With all three arguments null, the call is made for its effect on
                // CurrentInstance.Processes, which the loop then walks.
                DataCollection.CurrentInstance.AppendProcesses(null, null, null);

                foreach (var process in DataCollection.CurrentInstance.Processes)
                {
                    try
                    {
                        // The splash screen is shown and stopped once per process, inside the
                        // per-item try, so a failing process still closes its own splash.
                        SplashScreenFactory.ShowSplashScreen();
                        SplashScreenFactory.SetCurrentStateInfo(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                        
                        // Loads the process with the given flag pattern before UpdateDefinition,
                        // which works on the loaded state.
                        process.Load(true, true, false, false, false, false, false, false, false, false, true);
                        process.UpdateDefinition();
                        // Counts only processes whose load and update both completed. For example,
                        // with 50 processes and 2 failures the log reports Count: 48.
                        i++;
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

                var duration = DateTime.Now - dateTime;
                // Creating an ExceptionLog with a message and the configured LogPath writes the
                // summary line; the object itself is not kept.
                new ExceptionLog($"Process sums updated. Count: {i} | Time: {duration.ToString()}", DataCollection.CurrentInstance.Configuration.LogPath, null);
            }
        }

        /// <summary>
        /// Recomputes TotalNetEvaluationPrecalculated for the positions of invoice-type processes
        /// from a cutoff date onward, and writes the values back with direct UPDATE statements.
        /// </summary>
        private void ButtonInvoicePositionEvaluationRescue_Click(object sender, RoutedEventArgs e)
        {
            if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, "Do you really want to apply that patch?", "Apply patch") == MessageBoxResult.OK)
            {
                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetCurrentStateInfo(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                
                var dateTime = DateTime.Now;
                int i = 0;
                // The SQL filter limits which processes are appended. The LINQ query below then
                // narrows the in-memory Processes list to ReLi and Invoice variations dated on or
                // after the cutoff, newest first.
                DataCollection.CurrentInstance.AppendProcesses(" (ProcessVariation = 3 OR ProcessVariation = 8)", null, null);

                var filteredProcesses = DataCollection.CurrentInstance.Processes
                                   .Where(pr => (pr.ProcessVariation == ProcessVariation.ReLi || pr.ProcessVariation == ProcessVariation.Invoice) && pr.Date >= new DateTime(2024, 07, 01))
                                   .OrderByDescending(pr => pr.Date)
                                   .ToList();

                
                SplashScreenFactory.SetCurrentStateInfo(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                // Loads the positions for all filtered processes in one call before the loop, so
                // process.Positions is filled when each batch is built.
                Position.LoadPositionsForProcesses(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, filteredProcesses, false, false, true);

                // A single command is created up front and reused for every process; only its text
                // and parameters change per batch.
                var command = DataCollection.CurrentInstance.GenericStorableController.CommandProvider.CreateCommand();
                
                foreach (var process in filteredProcesses)
                {
                    try
                    {
                        var command_text = new System.Text.StringBuilder();
                        var parameterValues = new List<Tuple<object, object>>();

                        // Progress is set before the increment, so the first process shows 0 of n.
                        // Because i counts every process attempted, including failed ones, the
                        // logged count is the number of processes visited.
                        SplashScreenFactory.SetProgress(i, filteredProcesses.Count);
                        i++;

                        foreach (var position in process.Positions)
                        {
                            if (position != null)
                            {
                                // The values read on the next lines are taken after this
                                // assignment, so the UPDATE sends the freshly recalculated
                                // TotalNetEvaluationPrecalculated.
                                position.TotalNet = position.TotalNet; // "Trick" um TotalNetEvaluationPrecalculated zu berechnen

                                // Each position adds its own UPDATE line with parameter names
                                // suffixed by its index in parameterValues. For example, three
                                // positions give @value0 to @value2 and @hashcode0 to @hashcode2,
                                // and all three statements run as one batch.
                                command_text.AppendLine("UPDATE positions SET TotalNetEvaluationPrecalculated=@value" + parameterValues.Count + " WHERE Hashcode=@hashcode" + parameterValues.Count + ";");
                                parameterValues.Add(Tuple.Create<object, object>(position.TotalNetEvaluationPrecalculated, position.Hashcode));
                            }
                        }

                        // Processes without non-null positions produce no text and send no
                        // command.
                        if (command_text.Length > 0)
                        {
                            // If the reused command's connection is no longer open, a fresh
                            // command from the provider replaces it before the batch runs.
                            if(command.Connection.State != ConnectionState.Open)
                            {
                                command = DataCollection.CurrentInstance.GenericStorableController.CommandProvider.CreateCommand();
                            }
                            command.CommandText = command_text.ToString();
                            // Parameters from the previous process's batch are cleared first, so
                            // names such as @value0 are not added twice to the reused command.
                            command.Parameters.Clear();
                            for (int index = 0; index < parameterValues.Count; index++)
                            {
                                AddParameter(command, "@value" + index, parameterValues[index].Item1);
                                AddParameter(command, "@hashcode" + index, parameterValues[index].Item2);
                            }
                            command.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                }

                SplashScreenFactory.StopSplashScreen();
                var duration = DateTime.Now - dateTime;
                new ExceptionLog($"Process sums updated. Count: {i} | Time: {duration.ToString()}", DataCollection.CurrentInstance.Configuration.LogPath, null);
            }
        }

        /// <summary>
        /// Adds one named parameter to the command, using the provider's CreateParameter so the
        /// parameter type matches the command.
        /// </summary>
        private static void AddParameter(IDbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            // ADO.NET represents SQL NULL as DBNull.Value, so a null C# value is converted here
            // instead of being assigned as null.
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// Reloads every article summary, recalculates its incoming quantity and stores it, after
        /// confirmation. Each article is wrapped in its own try, so one failure is logged and the
        /// loop moves on.
        /// </summary>
        private void ButtonRepairArticleCounts_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, "Do you really want to apply that patch?", "Apply patch") == MessageBoxResult.OK)
                {
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetCurrentStateInfo(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                    int counter = 0;

                    foreach (ArticleSummary article in DataCollection.CurrentInstance.ArticleSummaries)
                    {
                        try
                        {
                            counter++;
                            // The running count is shown in the window title instead of on the
                            // splash progress bar.
                            this.Title = $"Rescue Me {counter}/{DataCollection.CurrentInstance.ArticleSummaries.Count}";
                            // The title change would not repaint while this loop holds the UI
                            // thread, so ForceUIUpdate is called every 100 articles to let it
                            // redraw.
                            if (counter % 100 == 0)
                            {
                                IxriNo.Visuals.Controller.Extensions.ForceUIUpdate();
                            }
                            article.Load();
                            article.CalculatedComingQuantity();
                            article.HasChanged = true;
                            StoringProcessor.HandleStorable(article);
                        }
                        catch (Exception ex)
                        {
                            ExceptionLog.Log(ex);
                        }
                    }

                    // After all articles are saved, the article tab of the owner window's
                    // TabManager is refreshed so the grid shows the stored values.
                    var ta = TabManager.Instance(this.Owner, null, DataCollection.CurrentInstance);
                    ta.RefreshDataGrid(TabManagerTabs.Article);
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
                // Restores the title that the loop overwrote with the counter, including after an
                // exception.
                this.Title = "Rescue Me";
            }
        }

        /// <summary>
        /// Opens the mass print dialog modally, owned by this window, so this window stays blocked
        /// until the dialog closes.
        /// </summary>
        private void ButtonMassPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var handler = new IxriNo.Visuals.Handler.RescueMeMassPrintHandler();
                handler.Owner = this;
                handler.ShowDialog();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Gives new numbers to internal article instances that have an empty number or share a
        /// number with an older instance of the same article type. No confirmation is asked.
        /// </summary>
        private void ButtonDedupArticleNumbers_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();

                List<ArticleInstance> instancesToSave = new List<ArticleInstance>();

                // Ordering by Created before grouping keeps each group, and the lookup built from
                // it, in creation order, so the oldest instance of a duplicate number comes first.
                var groupedArticles = DataCollection.CurrentInstance.ArticleInstances
                    .OrderBy(a => a.Created)
                    .GroupBy(a => a.Summary.ArticleType);

                SplashScreenFactory.SetProgress(0, DataCollection.CurrentInstance.ArticleSummaries.Count);
                int i = 1;

                foreach (var articleGroup in groupedArticles)
                {
                    var genericNumberForArticleType = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, articleGroup.Key);
                    // The lookup is built from the original numbers before any are changed in this
                    // group. Renumbered instances therefore do not affect how later instances in
                    // the same group are judged.
                    ILookup<string, ArticleInstance> fastLookup = articleGroup.ToLookup(a => a.ArticleNumber);

                    foreach (var articleInstance in articleGroup)
                    {
                        // All instances in this article type that carry the same number as the
                        // current one, in creation order.
                        var sameArticleIntances = fastLookup[articleInstance.ArticleNumber];
                            
                        // Instances are only renumbered when their article type has a number
                        // generator and the instance is not external; all others keep their
                        // numbers.
                        if (genericNumberForArticleType != null && !articleInstance.IsExternal)
                        {
                            // An instance gets a new number when its number is empty, or when it
                            // is one of several with that number and not the first. Example: A
                            // created first with 100 and B later with 100 gives B a fresh number,
                            // while A keeps 100.
                            if (string.IsNullOrEmpty(articleInstance.ArticleNumber) || (sameArticleIntances != null && sameArticleIntances.Count() > 1 && sameArticleIntances.FirstOrDefault() != articleInstance))
                            {
                                articleInstance.ArticleNumber = genericNumberForArticleType.ReserveNumber();
                                articleInstance.HasChanged = true;
                                instancesToSave.Add(articleInstance);
                            }
                        }
                        
                        SplashScreenFactory.SetProgress(i++);

                    }

                }
                // All changed instances are stored together in one call after every group has been
                // processed.
                StoringProcessor.HandleStorable(instancesToSave);
            }
            catch (Exception ex)
            {
                ex.Log();
            } 
            finally
            {
                SplashScreenFactory.StopSplashScreen();
                this.Title = "Rescue Me";
            }
        }

        /// <summary>
        /// Assigns numbers to article instances whose number is blank or equal to the translated
        /// "number will be generated" text, grouped by article type in creation order. Matches
        /// ignore case.
        /// </summary>
        private void ButtonRepairArticleNumbers_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();

                List<ArticleInstance> instancesToSave = new List<ArticleInstance>(); 
                string defaultText = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageNumberWillBeGenerated");

                // The query is evaluated twice, once for the progress total and once for the loop.
                // GroupBy buffers its source when enumeration starts, so the numbers changed
                // inside the loop do not change which instances are visited.
                var groupedArticles = DataCollection.CurrentInstance.ArticleInstances
                    .Where(a => string.IsNullOrWhiteSpace(a.ArticleNumber) || a.ArticleNumber.Equals(defaultText, StringComparison.InvariantCultureIgnoreCase))
                    .OrderBy(a => a.Created)
                    .GroupBy(a => a.Summary.ArticleType);

                SplashScreenFactory.SetProgress(0, groupedArticles.Sum(g => g.Count()));
                int i = 1;

                foreach (var articleGroup in groupedArticles)
                {
                    var genericNumberForArticleType = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, articleGroup.Key);

                    foreach (var articleInstance in articleGroup)
                    {
                        // Instances whose type has no generator, or that are external, are counted
                        // for progress but left unchanged.
                        if (genericNumberForArticleType != null && !articleInstance.IsExternal)
                        {
                            articleInstance.ArticleNumber = genericNumberForArticleType.ReserveNumber();
                            articleInstance.HasChanged = true;
                            instancesToSave.Add(articleInstance);
                        }
                        SplashScreenFactory.SetProgress(i++);
                    }

                }
                // Only the renumbered instances are passed to storage, in a single call.
                StoringProcessor.HandleStorable(instancesToSave);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
                this.Title = "Rescue Me";
            }
        }

        /// <summary>
        /// Recalculates total net and gross weights and volumes for every article summary and
        /// stores each one. A failure on one article is logged and the loop continues.
        /// </summary>
        private void ButtonRecalculateArticleWeightsAndDimensions_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                // The summaries are copied to a list first, so the count used for progress stays
                // fixed while articles are stored.
                var articles = DataCollection.CurrentInstance.ArticleSummaries.ToList();
                SplashScreenFactory.SetProgress(0, articles.Count);
                SplashScreenFactory.SetCurrentStateInfo($"0/{articles.Count}");

                int count = 1;
                foreach (var item in articles)
                {
                    try
                    {
                        decimal totalNetWeight = 0, totalGrossWeight = 0, totalNetVolume = 0, totalGrossVolume = 0;
                        // The ref parameters come in the order net weight, net volume, gross
                        // weight, gross volume, which differs from the order the values are
                        // assigned below.
                        ArticleSummaryController.CalculateTotalWeightsVolumes(item, ref totalNetWeight, ref totalNetVolume, ref totalGrossWeight, ref totalGrossVolume);
                        item.TotalNetWeight = totalNetWeight;
                        item.TotalGrossWeight = totalGrossWeight;
                        item.TotalNetVolume = totalNetVolume;
                        item.TotalGrossVolume = totalGrossVolume;

                        // The article is marked as changed so that HandleStorable stores the
                        // recalculated totals.
                        item.HasChanged = true;
                        StoringProcessor.HandleStorable(item);
                        SplashScreenFactory.SetProgress(count++);
                        SplashScreenFactory.SetCurrentStateInfo($"{count}/{articles.Count}");
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
                this.Title = "Rescue Me";
            }
        }

        /// <summary>
        /// Rebuilds the working days of positions that have an empty working day list but a valid
        /// first and last working day. The user chooses between checking all processes and entering
        /// one process hash code.
        /// </summary>
        private void ButtonResetMissingPositionWorkingDays_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<Process> processes = null;
                // Yes checks all eligible processes and No asks for a single hash code. Cancel
                // leaves processes null, so nothing is done.
                var result = PopupControls.YesNoCancelDialogue(this, DataCollection.CurrentInstance.Configuration, "ALLE Vorgänge überprüfen?", "Apply patch");
                if (result == MessageBoxResult.Yes)
                {
                    DataCollection.CurrentInstance.AppendProcesses(null, null, null);
                    // Only processes that are neither cancelled nor archived and that can have
                    // working days are considered.
                    processes = DataCollection.CurrentInstance.Processes
                                    .Where(p => !p.IsCancelled && !p.IsArchived && p.CanHaveWorkingDays)
                                    .ToList();
                }
                else if (result == MessageBoxResult.No)
                {
                    processes = new List<Process>();
                    string hashcode = null;
                    // Opens a text input whose getter and setter read and write the local hashcode
                    // variable, so the entered value is available once the dialog closes.
                    var winProcess = new IxriNo.Visuals.Handler.SimpleTextHandler("", "Process Hashcode", () => hashcode, delegate (string value) { hashcode = value; })
                    { 
                        Owner = this 
                    };
                    winProcess.ShowDialog();
                    if (winProcess.Saved)
                    {
                        // The entered hash code is looked up in the loaded processes. An unknown
                        // hash code leaves the list empty, and nothing more is done.
                        var process = DataCollection.CurrentInstance.Processes[hashcode];
                        if (process != null)
                        {
                            processes.Add(process);
                        }
                    }
                }
                if (processes != null && processes.Count > 0)
                {
                    int count = 0;
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetProgress(0, processes.Count);
                    SplashScreenFactory.SetCurrentStateInfo($"{count}/{processes.Count}");

                    // Positions for every selected process are loaded in one call before the loop
                    // reads process.Positions.
                    Position.LoadPositionsForProcesses(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, processes, false, true, true);
                    List<Process> processesToSave = new List<Process>();
                    foreach (var process in processes)
                    {
                        bool save = false;
                        foreach (var position in process.Positions)
                        {
                            if (position.CanHaveWorkingDays)
                            {
                                // A null WorkingDays list compares as null, not 0, so only
                                // positions whose list exists and is empty are rebuilt.
                                if (position.WorkingDays?.Count == 0)
                                {
                                    // Both dates must be set and ordered. For example, a first day
                                    // on the 10th and a last day on the 5th is skipped, while the
                                    // 5th to the 10th is rebuilt from the detailed working day
                                    // calculation.
                                    if (position.FirstWorkingDay != null && position.LastWorkingDay != null && position.FirstWorkingDay <= position.LastWorkingDay)
                                    {
                                        var result1 = WorkingDay.GetWorkingDaysFromDateTimeDetailed(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, position.FirstWorkingDay, position.LastWorkingDay);
                                        position.WorkingDays = result1;
                                        save = true;
                                    }
                                }
                            }
                        }
                        
                        // A process is stored only if at least one of its positions was rebuilt.
                        if (save)
                        {
                            processesToSave.Add(process);
                        }
                        SplashScreenFactory.SetProgress(count++);
                        SplashScreenFactory.SetCurrentStateInfo($"{count}/{processes.Count}");
                    }

                    if (processesToSave.Count > 0)
                    {
                        StoringProcessor.HandleStorable(processesToSave);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
                this.Title = "Rescue Me";
            }
        }

        /// <summary>
        /// Gives customers a region assignment and key account managers, taken from the zip code
        /// table for the current client. No confirmation is asked.
        /// </summary>
        private void ButtonSetCustomerRegions_Click(object sender, RoutedEventArgs e)
        {
            var dataCollection = DataCollection.CurrentInstance;
            try
            {
                int i = 0;

                // Selects every company and person customer whether or not it already has a
                // region, so existing assignments can be replaced.
                var customerWithoutRegions = dataCollection.PersonCustomer.Where(pc => pc.PersonVariation.In(PersonVariation.Company, PersonVariation.Person)).ToList();
                // Only zip code entries that carry an assignment can provide a region.
                var zipCodesWithRegions = dataCollection.ZipCodes.Where(z => z.Assignment != null).ToList();

                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetProgress(0, customerWithoutRegions.Count);
                foreach (var customer in customerWithoutRegions)
                {
                    i++;
                    customer.Load();
                    // Customers without a zip code or without client links are skipped; they also
                    // do not advance the progress bar.
                    if (!string.IsNullOrEmpty(customer.Zipcode) && customer.PersonClients != null)
                    {
                        // Only customers linked to the current client are updated.
                        if (customer.PersonClients.Any(pc => pc.ClientHashcode == dataCollection.CurrentClient.Hashcode)) {
                            // Takes the first zip code entry with the customer's code whose
                            // assignment belongs to one of the customer's clients. A customer with
                            // no such entry is not changed.
                            var zipCodeWithRegion = zipCodesWithRegions.Where(z => z.Code == customer.Zipcode).ToList().FirstOrDefault(z => customer.PersonClients.Select(pc => pc.Client).Contains(z.Assignment.Client));
                            if(zipCodeWithRegion != null)
                            {
                                // The region and both key account managers are copied from the
                                // matched assignment, replacing the customer's previous values,
                                // and the customer is stored at once.
                                Assignment a = zipCodeWithRegion.Assignment;
                                customer.Assignment = a;
                                customer.KeyAccountManagerIndoorService = a.KeyAccountManagerIndoorService;
                                customer.KeyAccountManagerFieldService = a.KeyAccountManagerFieldService;
                                customer.HasChanged = true;
                                StoringProcessor.HandleStorable(customer); 
                            }
                            SplashScreenFactory.SetProgress(i);
                        }
                    }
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
        /// Sets the account and tax of positions from their article's income account, for all
        /// processes that are neither cancelled nor archived. No confirmation is asked.
        /// </summary>
        private void ButtonAccounts_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DataCollection.CurrentInstance.AppendProcesses(null, null, null);
                var processes = DataCollection.CurrentInstance.Processes
                                    .Where(p => !p.IsCancelled && !p.IsArchived)
                                    .ToList();

                if (processes != null && processes.Count > 0)
                {
                    int count = 0;
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetProgress(0, processes.Count);
                    SplashScreenFactory.SetCurrentStateInfo($"{count}/{processes.Count}");

                    // Positions of all selected processes are loaded in one call before the nested
                    // loops.
                    Position.LoadPositionsForProcesses(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, processes, false, true, true);
                    foreach (var process in processes)
                    {
                        foreach (var position in process.Positions)
                        {
                            if (position.ArticleSummary != null)
                            {
                                // Only articles with a national income account drive the
                                // position's account. Positions whose article has none are marked
                                // as not taking their account from the article.
                                if (position.ArticleSummary.NationalIncomeAccount != null)
                                {
                                    // The income account is resolved from the process's person and
                                    // the article, so the same article can map to different
                                    // accounts for different customers.
                                    var newAccount = ProcessController.GetIncomeAccountFromArticle(DataCollection.CurrentInstance, process.Person, position.ArticleSummary);
                                    position.IsAccountFromArticle = true;
                                    position.SetTax(newAccount.Tax, false);
                                    position.SetAccount(newAccount);
                                }
                                else
                                {
                                    position.IsAccountFromArticle = false;
                                }
                            }
                        }
                        // Every process is stored, whether or not any of its positions changed.
                        StoringProcessor.HandleStorable(process);
                        SplashScreenFactory.SetProgress(count++);
                        SplashScreenFactory.SetCurrentStateInfo($"{count}/{processes.Count}");
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
                this.Title = "Rescue Me";
            }
        }

        /// <summary>
        /// Recalculates the incoming quantity of every article that uses serial numbers and stores
        /// it. No per-item try is used, so the first failure ends the loop and the rest are not
        /// saved.
        /// </summary>
        private void ButtonSaveAllSerialnumberArticles_Click(object sender, RoutedEventArgs e)
        {
            DataCollection dataCollection = DataCollection.CurrentInstance;
            try
            {
                int i = 0;
                
                var serialNumberArticles = dataCollection.ArticleSummaries.Where(a => a.UseSerials).ToList();

                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetProgress(0, serialNumberArticles.Count);
                foreach (var article in serialNumberArticles)
                {
                    article.HasChanged = true;
                    article.CalculatedComingQuantity();
                    StoringProcessor.HandleStorable(article);
                    i++;
                    SplashScreenFactory.SetProgress(i);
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
        /// Recomputes and stores the document directory path of every article summary and article
        /// instance that is not archived.
        /// </summary>
        private void ButtonArticlePaths_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                var articles = _dataCollection.ArticleSummaries.Where(a => !a.IsArchived).ToList();
                var articleInstances = _dataCollection.ArticleInstances.Where(a => !a.IsArchived).ToList();
                
                // One counter runs through both loops, so progress goes from 0 up to the combined
                // total of summaries and instances.
                int articleCount = articles.Count + articleInstances.Count;
                
                int i = 0;
                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetProgress(0, articleCount);
                SplashScreenFactory.SetCurrentStateInfo($"{i}/{articleCount}");
                foreach (var article in articles)
                {                   
                    var relativePath = string.Empty;
                    // GetRootFolderForStorable returns the root folder and fills relativePath
                    // through the ref parameter. Both are then combined into the stored path.
                    var root = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, article, ref relativePath);

                    article.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, relativePath, root, String.Empty);

                    StoringProcessor.HandleStorable(article);

                    i++;

                    // Progress and the status text are updated every 10 items only, which reduces
                    // UI updates; the last partial step of up to 9 items is not shown.
                    if (i % 10 == 0)
                    {
                        SplashScreenFactory.SetProgress(i);
                        SplashScreenFactory.SetCurrentStateInfo($"{i}/{articleCount}");
                    }
                }

                foreach (var articleInstance in articleInstances)
                {
                    var relativePath = string.Empty;
                    var root = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, articleInstance, ref relativePath);

                    articleInstance.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, relativePath, root, String.Empty);

                    StoringProcessor.HandleStorable(articleInstance);

                    i++;

                    if (i % 10 == 0)
                    {
                        SplashScreenFactory.SetProgress(i);
                        SplashScreenFactory.SetCurrentStateInfo($"{i}/{articleCount}");
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
                this.Title = "Rescue Me";
            }
        }

        /// <summary>
        /// Recreates missing working days for processes that have a first and last working day but
        /// no rows in the working days table.
        /// </summary>
        private void ButtonRestoreWorkingDays_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selects processes with ProcessType 1 that are not deleted, cancelled or
                // archived, have both working day dates set and have no working days row. The most
                // recently changed come first.
                var query = @"
                    select Hashcode, Identifier, FirstWorkingDay, LastWorkingDay from processes p
                    where not exists(
                        select * from workingdays w
                        where w.ProcessHashcode = p.Hashcode
                    )
                    and p.ProcessType = 1
                    and p.deleted = 0
                    and p.IsCancelled = 0
                    and p.IsArchived = 0
                    and FirstWorkingDay is not null
                    and LastWorkingDay is not null
                    order by DateChanged desc";

                // The rows are copied into helper objects so the connection and command are
                // disposed before any process is loaded or stored.
                var processListHelper = new List<RestoreWorkingDaysHelper>();
                
                using (var connection = DataCollection.CurrentInstance.Client.CreateOpenConnection())
                using (var command = DataCollection.CurrentInstance.Client.CreateCommand(query, connection))
                {
                    // IDbCommand.CommandTimeout is in seconds; a long value lets the NOT EXISTS
                    // scan across all processes run longer than the default allows.
                    command.CommandTimeout = 9001;
                    var reader = command.ExecuteReader();

                    while (reader.Read())
                    {
                        var helper = new RestoreWorkingDaysHelper();
                        helper.ProcessHash = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode");
                        helper.FirstWorkingDay = IxriNo.Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "FirstWorkingDay");
                        helper.LastWorkingDay = IxriNo.Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "LastWorkingDay");

                        processListHelper.Add(helper);
                    }
                }

                foreach (var item in processListHelper)
                {
                    // Processes not present in the in-memory collection are skipped.
                    var process = DataCollection.CurrentInstance.GetProcess(item.ProcessHash);
                    if (process != null)
                    {
                        // The process is loaded with the same flag pattern used elsewhere in this
                        // window before its working days are replaced.
                        process.Load(true, true, false, false, false, false, false, false, false, false, true);
                        // The working days are rebuilt from the stored first and last dates,
                        // replacing the process's list, and the process is stored right away.
                        process.WorkingDays = WorkingDay.GetWorkingDaysFromDateTime(item.FirstWorkingDay, item.LastWorkingDay);
                        StoringProcessor.HandleStorable(process);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
                this.Title = "Rescue Me";
            }
        }

        /// <summary>
        /// Holds one row of the working day query: the process hash code and its first and last
        /// working day. The Identifier column that the query also returns is not copied.
        /// </summary>
        private class RestoreWorkingDaysHelper
        {
            public string ProcessHash { get; set; }
            public DateTime FirstWorkingDay { get; set; }
            public DateTime LastWorkingDay { get; set; }
        }

        /// <summary>
        /// Moves the release date from released movements that do not regulate device stock onto
        /// the oldest matching unreleased stock-regulating movement of the same person and release
        /// group. The release is then cleared on the original.
        /// </summary>
        private void ButtonReBookDeviceMovements_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // The candidates are released, not deleted, and have RegulateDeviceStock
                // explicitly false; a null value is excluded.
                List<DeviceMovement> validMoves = this._dataCollection.DeviceMovements
                    .Where(d => d.ReleasedDate != null && d.RegulateDeviceStock != null && d.RegulateDeviceStock == false && !d.IsDeleted)
                    .ToList();

                int total = validMoves.Count;
                int processed = 0;

                var logList = new System.Text.StringBuilder();
                
                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetProgress(0, total);
                SplashScreenFactory.SetCurrentStateInfo($"{processed}/{total}");
                foreach (var wrongMovement in validMoves)
                {
                    // Movements without a person or release group are skipped and are not counted
                    // in the progress.
                    if (wrongMovement.Person != null && wrongMovement.ReleaseGroup != null)
                    {
                        // The matching inbound movements are unreleased, belong to the same
                        // release group, regulate stock and have a positive amount. The oldest
                        // booking date comes first.
                        var inMoves = this._dataCollection.GetDeviceMovementsForPerson(wrongMovement.Person.Hashcode, false)
                            .Where(d => d.ReleasedDate == null && d.ReleaseGroup != null && d.ReleaseGroup.Hashcode == wrongMovement.ReleaseGroup.Hashcode && d.RegulateDeviceStock != null && d.RegulateDeviceStock == true && d.Amount > 0)
                            .OrderBy(d => d.BookingDate)
                            .ToList();

                        if (inMoves.Count > 0)
                        {
                            // Only the oldest match takes over the release date; any others stay
                            // unreleased.
                            var inMove = inMoves.First();
                            inMove.ReleasedDate = wrongMovement.ReleasedDate;
                            inMove.HasChanged = true;
                            StoringProcessor.HandleStorable(inMove);
                        } else {
                            // When no inbound movement matches, a line starting with -1 is added
                            // to the log with the release group name and the person.
                            logList.AppendLine($"-1 {wrongMovement.ReleaseGroup.Name} {wrongMovement.Person}");
                        }

                        // The original movement's release is cleared in both branches, even when
                        // no inbound movement took it over.
                        wrongMovement.ReleasedDate = null;
                        wrongMovement.HasChanged = true;
                        StoringProcessor.HandleStorable(wrongMovement);

                        processed++;
                        if (processed % 10 == 0)
                        {
                            SplashScreenFactory.SetProgress(processed);
                            SplashScreenFactory.SetCurrentStateInfo($"{processed}/{total}");
                        }
                    }
                }

                // All unmatched movements are written to the log in one entry after the loop; with
                // none, an empty string is logged.
                ExceptionLog.Log(logList.ToString());
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
                this.Title = "Rescue Me";
            }
        }

        /// <summary>
        /// Copies account, purchasing price, purchase quantity, cost centers and secondary unit
        /// data from each position's article onto the position, for every process the filter loads.
        /// </summary>
        private void ButtonSyncArticlePositions_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The out result of the filter is discarded; the code then works on whatever
                // CurrentInstance.Processes holds after the call.
                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out _, null);

                List<Process> processes = DataCollection.CurrentInstance.Processes.ToList();

                if (processes != null && processes.Count > 0)
                {
                    int count = 0;
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetProgress(0, processes.Count);
                    SplashScreenFactory.SetCurrentStateInfo($"{count}/{processes.Count}");

                    Position.LoadPositionsForProcesses(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, processes, false, true, false);
                    foreach (var process in processes)
                    {
                        foreach (var position in process.Positions)
                        {
                            if (position.ArticleSummary != null)
                            {
                                var newAccount = position.ArticleSummary.NationalIncomeAccount;
                                // The account is replaced only when the article has one and the
                                // position has none, or has one with a different number. Matching
                                // numbers leave the position's account as it is.
                                if(
                                    (newAccount != null && position.Account == null) 
                                    ||
                                    (newAccount != null && position.Account != null && newAccount.Number != position.Account.Number)
                                )
                                {
                                    position.IsAccountFromArticle = true;
                                    position.SetAccount(newAccount);
                                }
                                // The purchasing price is overwritten from the article's average
                                // for every position with an article, regardless of the account
                                // check.
                                position.PurchasingPriceNormalized = position.ArticleSummary.AveragePurchasingPriceNormalized;
                                // Only when the article sets the flag are the position's flag and
                                // purchasing amount changed; the amount then equals the charged
                                // amount. If the article does not set it, the position keeps its
                                // existing flag.
                                if (position.ArticleSummary.PurchaseQuantityEqualsSalesQuantity)
                                {
                                    position.PurchaseQuantityEqualsSalesQuantity = position.ArticleSummary.PurchaseQuantityEqualsSalesQuantity;
                                    position.PurchasingAmount = position.ChargedAmount;
                                }
                                position.CostCenter = position.ArticleSummary.CostCenter;
                                position.CounterCostCenter = position.ArticleSummary.CounterCostCenter;
                                position.SecondaryUnit = position.ArticleSummary.SecondaryUnit;
                                position.SecondaryUnitExchangeFactor = position.ArticleSummary.SecondaryUnitExchangeFactor;
                            }
                        }

                        // Only processes whose HasChanged flag is set after the copying are
                        // stored.
                        if (process.HasChanged)
                        {
                            StoringProcessor.HandleStorable(process);
                        }
                        
                        count++;

                        // Progress is updated every 100 processes only.
                        if(count % 100 == 0)
                        {
                            SplashScreenFactory.SetProgress(count);
                            SplashScreenFactory.SetCurrentStateInfo($"{count}/{processes.Count}");
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
                this.Title = "Rescue Me";
            }
        }

        /// <summary>
        /// Recalculates reminder state and paid claims for every invoice, ReLi and reminder process
        /// that is not deleted, cancelled or archived, and stores each one.
        /// </summary>
        private void ButtonRecalcDunning_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out _, null);

                List<Process> processes = DataCollection.CurrentInstance.Processes
                    .Where(p => !p.IsDeleted && !p.IsCancelled && !p.IsArchived 
                        && p.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi, ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3))
                    .ToList();

                if (processes != null && processes.Count > 0)
                {
                    int count = 0;
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetProgress(0, processes.Count);
                    SplashScreenFactory.SetCurrentStateInfo($"{count}/{processes.Count}");
                    // The lookup groups all loaded processes by root process hash code, including
                    // archived and cancelled ones, which are removed later when related processes
                    // are picked.
                    var conversionLookup = DataCollection.CurrentInstance.Processes.ToLookup(p => p.RootProcessHashcode);

                    foreach (var process in processes)
                    {
                        // Payments are loaded first so that OpenClaims and PaidClaims below
                        // reflect them.
                        process.LoadPayments(true);

                        List<Process> relatedProcesses = new();
                        // Only invoices and ReLi processes with open claims above zero get a new
                        // reminder type; reminder processes are just recalculated and stored.
                        if (process.ProcessVariation != null
                            && process.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi) && process.OpenClaims > 0m)
                        {
                            if (conversionLookup.Contains(process.RootProcessHashcode))
                            {
                                // Related processes share the invoice's root, are not archived or
                                // cancelled, are not the invoice itself, and have the invoice as
                                // their biased source. Example: a reminder with the same root and
                                // SourceProcessBiased set to this invoice is included.
                                relatedProcesses = conversionLookup[process.RootProcessHashcode].Where(p => !p.IsArchived && !p.IsCancelled && p != process && p.SourceProcessBiased == process).ToList();
                            }
                            // relatedProcesses stays empty when no process shares the root hash
                            // code, and the reminder type is then set without related processes.
                            ProcessController.SetInvoiceReminderType(DataCollection.CurrentInstance, process, false, null, relatedProcesses);
                        }
                        // Assigning the property to itself runs its setter with the value just
                        // loaded.
                        process.PaidClaims = process.PaidClaims;

                        // Every selected process is marked as changed and stored, whether or not
                        // its values differ.
                        process.HasChanged = true;
                        StoringProcessor.HandleStorable(process);
                        
                        count++;

                        if(count % 100 == 0)
                        {
                            SplashScreenFactory.SetProgress(count);
                            SplashScreenFactory.SetCurrentStateInfo($"{count}/{processes.Count}");
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
                this.Title = "Rescue Me";
            }
        }
    }
}
