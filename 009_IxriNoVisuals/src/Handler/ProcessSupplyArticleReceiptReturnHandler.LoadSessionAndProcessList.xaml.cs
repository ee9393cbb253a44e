using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.Core.Storing.Models;
using IxriNo.Visuals.Buttons;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class ProcessSupplyArticleReceiptReturnHandler : Window
    {
        #region Hiermit soll auch mobile unterstützt werden

        #region Session Methods

        private PreparingArticleDeliveryStatusHelperSession LoadSession(
            string sessionHashcode)
        {
            // Das ist der Rückgabe Wert
            PreparingArticleDeliveryStatusHelperSession session = new PreparingArticleDeliveryStatusHelperSession();
            // Load fills the session by its key, so the hashcode must be set before Load is
            // called.
            session.Hashcode = sessionHashcode;
            _dataCollection.GenericStorableController.Load(session);
            // Diese beiden müssen wir noch geladen werden.
            session.PreparingArticleDeliveryStatusHelper = _dataCollection.GenericStorableController.LoadAll<PreparingArticleDeliveryStatusHelper>(
                sqlFilter: $"PreparingArticleDeliveryStatusHelperSessionHashcode='{sessionHashcode?.Replace("'", "''")}'");

            // Single quotes are doubled so a hashcode containing ' stays inside the string literal
            // of the where clause.
            session.PreparingArticleDeliveryStatusHelperUser = _dataCollection.GenericStorableController.LoadAll<PreparingArticleDeliveryStatusHelperUser>(
                sqlFilter: $"PreparingArticleDeliveryStatusHelperSessionHashcode='{sessionHashcode?.Replace("'", "''")}'");

            // Wenn die Session gemerged worden ist, wollen wir die Daten anpassen, damit immer die aktuellste Session angezeigt wird
            if(!string.IsNullOrEmpty(session.MergedIntoSessionHashcode) &&
                _currentSession != null && string.IsNullOrEmpty(_currentSession.MergedIntoSessionHashcode))
            {
                session.PreparingArticleDeliveryStatusHelper.ForEach(p =>
                {
                    // Helpers of a merged session are re-pointed to the session they were merged
                    // into. HasChanged marks them so HandleStorable writes them.
                    p.PreparingArticleDeliveryStatusHelperSessionHashcode = session.MergedIntoSessionHashcode;
                    p.HasChanged = true;
                });

                session.PreparingArticleDeliveryStatusHelperUser.ForEach(p =>
                {
                    // Users of the merged session are moved to the target session the same way as
                    // the helpers.
                    p.PreparingArticleDeliveryStatusHelperSessionHashcode = session.MergedIntoSessionHashcode;
                    p.HasChanged = true;
                });

                // The old session is stored while it still carries its own hashcode, so its
                // changed helpers and users are written with the merge target's hashcode. Only
                // after that does the instance switch to the target and reload it.
                StoringProcessor.HandleStorable(session);
                // Main Session überschreiben
                session.Hashcode = session.MergedIntoSessionHashcode;
                _dataCollection.GenericStorableController.Load(session);
                // Diese beiden müssen wir noch geladen werden.
                session.PreparingArticleDeliveryStatusHelper = _dataCollection.GenericStorableController.LoadAll<PreparingArticleDeliveryStatusHelper>(
                    sqlFilter: $"PreparingArticleDeliveryStatusHelperSessionHashcode='{session.Hashcode?.Replace("'", "''")}'");

                session.PreparingArticleDeliveryStatusHelperUser = _dataCollection.GenericStorableController.LoadAll<PreparingArticleDeliveryStatusHelperUser>(
                    sqlFilter: $"PreparingArticleDeliveryStatusHelperSessionHashcode='{session.Hashcode?.Replace("'", "''")}'");
            }

            // Distinct makes each source process load once, even when many helpers point to it.
            var processList = session.PreparingArticleDeliveryStatusHelper.Select(p => p.SourceProcessHashcode).Distinct().ToList();

            // Erstmal wollen wir alle Prozesse in die allSourceProcesses reinladen
            foreach (var processHash in processList)
            {
                if (!_allSourceProcesses.Any(p => p.Hashcode == processHash))
                {
                    Process p = _dataCollection.GetProcess(processHash);
                    // AddProcess runs without initialLoad, so each process loaded here is also
                    // registered in the session through HandleProcessForAdshSession.
                    AddProcess(p);
                }
            }

            // Nun gehen wir die Datensätze durch und erwecksen sie zum Leben!

            foreach (var status in _articleStatusList)
            {
                if (status.InstanceEnabled)
                {
                    // Hier die Instanzen bearbeiten
                    foreach (var wspa in status.WarehouseStoragePlaceArticles)
                    {
                        if (wspa.ArticleInstance != null)
                        {
                            // Instance articles are matched by comparing ArticleInstance with ==,
                            // while bulk articles below are matched by SourcePositionHashcode.
                            PreparingArticleDeliveryStatusHelper helper = session.PreparingArticleDeliveryStatusHelper.FirstOrDefault(p => p.IsInstanceArticle && p.ArticleInstance == wspa.ArticleInstance);
                            if (helper != null)
                            {
                                wspa.SelectedQuantity = helper.AmountSelected;
                                wspa.IsBroken = helper.IsBroken;
                                wspa.IsSelected = helper.IsSelected;
                                wspa.WarehouseStoragePlace = helper.TargetWarehouseStoragePlace;
                                wspa.TempSerialNumber = helper.SerialNumber;
                                // Every matching instance overwrites the status quantity, so the
                                // last match in WarehouseStoragePlaceArticles decides the value.
                                status.SelectedQuantity = helper.AmountSelected;
                            }
                        }
                    }
                }
                else
                {
                    // Hier nur die gesammelten Ausgeben
                    PreparingArticleDeliveryStatusHelper helper = session.PreparingArticleDeliveryStatusHelper.FirstOrDefault(p => !p.IsInstanceArticle && p.SourcePositionHashcode == status.SourcePositionHashcode);

                    if (helper != null)
                    {
                        status.SelectedQuantity = helper.AmountSelected;
                        // Only the first storage place article of a bulk status takes the quantity
                        // and target place. A null or empty list leaves just the status quantity
                        // set.
                        if(status.WarehouseStoragePlaceArticles!=null && status.WarehouseStoragePlaceArticles.Count>0)
                        {
                            status.WarehouseStoragePlaceArticles[0].SelectedQuantity = helper.AmountSelected;
                            status.WarehouseStoragePlaceArticles[0].WarehouseStoragePlace = helper.TargetWarehouseStoragePlace;
                        }
                    }
                }
            }

            foreach (var user in session.PreparingArticleDeliveryStatusHelperUser)
            {
                // Users already stored in the session are handled first, then the current user, so
                // the current user is always handled even before they join.
                HandleUserForAdshSession(session, user.PersonUser);
            }
            // Auch den anderen User holen wir noch
            HandleUserForAdshSession(session, _dataCollection.CurrentUser);
            // The user list is filled only after every user has been handled, so it shows the
            // complete set.
            FillListViewUser(session);


            return session;
        }

        #endregion

        #region ProcessList

        /// <summary>
        /// Hier handeln wir den Prozess ab
        /// </summary>
        /// <param name="process"></param>
        private void AddProcess(Process process, bool initialLoad = false)
        {
            // With initialLoad a process that is already known is processed again. Without it,
            // null or known processes are ignored.
            if (process == null || (_allSourceProcesses.Contains(process) && !initialLoad))
                return;

            // Wir müssen den Prozess noch laden, damit wir später auflösen können.
            process.Load();
            // The process has to be loaded and augmented before the conversion, because the target
            // process is built from its data.
            process.AugmentAll(_dataCollection);

            // Main Process wird noch gebraucht...
            if (TargetProcess == null)
            {
                // While no target exists, the first process becomes SourceProcess. Every later
                // process goes to AdditionalSourceProcesses, and AddUnique keeps that list free of
                // duplicates.
                SourceProcess = process;
            }
            else
            {
                if (_options.AdditionalSourceProcesses == null)
                    _options.AdditionalSourceProcesses = new List<Process>();

                _options.AdditionalSourceProcesses.AddUnique(process);
            }

            // Wir brauchen jetzt den temporären Prozess, damit wir die Status Listen bekommen, um die Artikel abziehen zu können
            Process tempProcess = ProcessController.CreateTargetProcessBaseForConversion(_dataCollection,
                process, _targetVariation, true);

            if (TargetProcess == null)
            {
                // The first converted process becomes the target, and the controls are translated
                // for its process type.
                TargetProcess = tempProcess;
                TranslateControls(TargetProcess.ProcessType, _targetVariation);
            }
            else
            {
                // Neu setzen!
                tempProcess.Positions.ForEach(p =>
                {
                    // Positions from the temporary process are moved to the shared target, so all
                    // of them belong to one TargetProcess.
                    p.Process = TargetProcess;
                });

                TargetProcess.Positions.AddRange(tempProcess.Positions);
            }

            var articleStatusList = GetArticleStatusList(TargetProcess);

            // The status list is rebuilt from the whole TargetProcess, so positions from earlier
            // processes come back again.
            articleStatusList = PrepareArticleStatusList(TargetProcess, articleStatusList);

            foreach (var articleStatus in articleStatusList)
            {
                // Only positions whose SourcePositionHashcode is not yet listed are added. Entries
                // already there keep their selected quantities.
                if (!_articleStatusList.Any(a => a.SourcePositionHashcode == articleStatus.SourcePositionHashcode))
                {
                    _articleStatusList.Add(articleStatus);
                }
            }

            // Nach dem Hinzufügen wollen wir den Prozess in die Storable Session aufnehmen.
            if(!initialLoad)
            {
                // During the initial load the process is not written into the session again.
                HandleProcessForAdshSession(process);
            }


            FillListViewProcesses();
            // The selection is set after the list is refilled, so it points at an item in the new
            // list.
            ListViewProcesses.SelectedItem = process;

            FilterDataGrid();
        }

        // Diese Methode sucht einen anderen Prozess anhand des Codes. Dann wird wieder ein Artikel von der Palette
        //  entfernt. Zudem wird die Palette geändert. Nach dem Erfolg kann der CountLeft auf 0 gesetzt werden,
        //  und der Code kann erfolgreich abgezogen werden.
        public bool SearchScanCodeAndAddProcess(string scanCode, ref decimal countLeft)
        {
            // Instances are tried first, and article summaries only when no instance gave a
            // result.
            bool foundSomething = false;

            // Nur mit Instanzen
            var instances = _dataCollection.ArticleInstances.Where(i =>
                             i.ScanCodes.Any(sc => string.Equals(sc.Code, scanCode, StringComparison.InvariantCultureIgnoreCase) ||
                             string.Equals(i.ArticleNumber, scanCode, StringComparison.InvariantCultureIgnoreCase) ||
                             string.Equals(i.SerialNumber, scanCode, StringComparison.InvariantCultureIgnoreCase))).ToList();
            if (instances.Count > 0)
            {
                // Über alle Instanzen gehen, die gefunden worden sind. In der Regel nur einer!
                foreach (ArticleInstance instance in instances)
                {
                    // Alle Helpers Laden. Dann die neueste Helper
                    ArticleDeliveryStatusHelper lastHelper = ArticleDeliveryStatusHelper.LoadLastHelperForArticle(
                            _dataCollection.Configuration, _dataCollection.Client, instance, true, false);

                    // Only instances whose last helper shows a delivered quantity above zero can
                    // be returned.
                    if (lastHelper != null && lastHelper.DeliveredQuantity > 0)
                    {
                        // Process der Helper laden, dann prüfen wir ob wir ihn nutzen können
                        Process process = _dataCollection.Processes[lastHelper.RootProcessHashcode];


                        // Wir müssen natürlich auch noch schauen, ob der Process die richtigen Kriterien erfüllt. zum Beispiep keine Anlieferung zur Baustelle ist...
                        if (CheckProcessWithLambda(process))
                        {
                            // Adding the process first fills the status list, which the following
                            // search needs.
                            AddProcess(process); // Add this Process!

                            // Wir haben den Prozess hinzugefügt, jetzt wollen wir den Artikel uns aus der Lambda Liste holen, damit wir von der Palette den Artikel having können.
                            foundSomething = FindArticleDeliveryStatusHelperAndRetriveQuantityByScanCode(scanCode, ref countLeft);

                            // Und wenn es gefunden worden ist - brechen wir die Schleife ab.
                            if (foundSomething)
                                break;
                        }
                    }
                }
            }

            // The summary search is the fallback for codes that match no returnable instance.
            if (!foundSomething)
            {
                // So langsam sollte man zu den Artikel Stämmen greifen.
                var summaries = _dataCollection.ArticleSummaries.Where(i =>
                                 i.ScanCodes.Any(sc => string.Equals(sc.Code, scanCode, StringComparison.InvariantCultureIgnoreCase) ||
                                 string.Equals(i.GetBarcode(SourceProcess?.Client), scanCode, StringComparison.InvariantCultureIgnoreCase))).ToList();
                if (summaries.Count > 0)
                {
                    // Über alle Instanzen gehen, die gefunden worden sind. In der Regel nur einer!
                    foreach (ArticleSummary summary in summaries)
                    {
                        // Alle hierzu gehörigen Artikel Status holen
                        List<ArticleDeliveryStatusHelper> helpers = ArticleDeliveryStatusHelper.LoadHelperForArticleSummary(
                            _dataCollection.Configuration, _dataCollection.Client, summary);
                        // die Helper holen wo wir Artikel ummodeln können
                        List<Process> processList = ArticleDeliveryStatusHelper.GetProcessesWithNotReturnedHelpers(_dataCollection, helpers);

                        // und dann zu guter letzt die Helper noch mit der Lambda Funktion fitlern.
                        processList = FilterProcessesWithLambda(processList);

                        // A user bound to a storage place only sees processes of that warehouse
                        // that have a LastWorkingDay.
                        if (_dataCollection.CurrentUser.WarehouseStoragePlace != null)
                        {
                            // hier wollen wir nur den Prozess aus dem Lager holen, den wir genau benötigen...
                            processList = processList.Where(p => p.TargetWarehouse == _dataCollection.CurrentUser.WarehouseStoragePlace.Warehouse
                                                           && p.LastWorkingDay != null).ToList();
                        }

                        // With exactly one candidate the process is added without asking the user.
                        if (processList.Count == 1)
                        {
                            AddProcess(processList.FirstOrDefault());

                            // Nun wollen wir die Artikel haben - dazu durchsuchen wir nun die ArticleStatusList
                            foundSomething = FindArticleDeliveryStatusHelperAndRetriveQuantityByScanCode(scanCode, ref countLeft);
                        }
                        else if (processList.Count > 0)
                        {
                            // Sortieren tun wir nach Datum
                            processList.OrderBy(p => DateTime.Now.Date - p.LastWorkingDay.Value.Date);

                            // wir haben mehrere Auswahlmöglichkeiten - und müssen den User wählen lassen?
                            var processChoose = Di.Get<IProcessChooseHandler>();
                            // The chooser's own filter grid is hidden, so only the candidates from
                            // the lambda below can be picked.
                            processChoose.FilterGridProperty.Visibility = Visibility.Collapsed;
                            processChoose.LambdaFilter += (p) =>
                            {
                                // The lambda limits the chooser to the processes found for this
                                // scan code.
                                return processList.Contains(p);
                            };
                            processChoose.Filter();
                            processChoose.Owner = this;
                            processChoose.ShowDialog();
                            // When the dialog is left without saving, nothing is added and
                            // foundSomething stays false.
                            if(processChoose.Saved)
                            {
                                AddProcess(processChoose.SelectedItem);

                                // Nun wollen wir die Artikel haben - dazu durchsuchen wir nun die ArticleStatusList
                                foundSomething = FindArticleDeliveryStatusHelperAndRetriveQuantityByScanCode(scanCode, ref countLeft);
                            }
                        }
                        // The loop over summaries stops only when something was found and the
                        // whole count has been covered. Otherwise the next summary is tried.
                        if (foundSomething && countLeft == 0)
                        {
                            break;
                        }
                    }
                }
            }

            // True means at least part of the scanned quantity was taken. Any remainder is left in
            // countLeft.
            return foundSomething;
        }

        #endregion

        #endregion

        #region Controls

        private void ListViewProcesses_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null,
                    null, null, false);

                var processHandler = Di.Get<IProcessHandlerManager>();
                processHandler.OpenProcess(this,
                    _dataCollection,
                    ListViewProcesses.SelectedItem as Process);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // The splash screen is stopped in finally, so it also closes when opening the
                // process throws.
                SplashScreenFactory.StopSplashScreen(true, this);
            }
        }

        private void CheckBoxReleaseAcceptance_CheckedChanged(
            object sender, RoutedEventArgs e)
        {
            try
            {
                // Hier wird manuell der Status auf beendet gesetzt.
                if (_currentSession != null)
                {
                    var currentUser = GetPreparingArticleDeliveryStatusHelperUserForCurrentUser();

                    if (currentUser != null)
                    {
                        // An IsChecked of null counts as unchecked and enables the controls again.
                        if (CheckBoxReleaseAcceptance.IsChecked.GetValueOrDefault())
                        {
                            // A finished user can no longer take articles, so the retrieval
                            // controls are locked.
                            currentUser.HasFinishedWork = true;
                            GridRetreivalControls.IsEnabled = false;
                            PanelRetreivalControls.IsEnabled = false;
                        }
                        else
                        {
                            currentUser.HasFinishedWork = false;
                            GridRetreivalControls.IsEnabled = true;
                            PanelRetreivalControls.IsEnabled = true;
                        }

                        // The user list is refreshed so the finished state shows right away.
                        FillListViewUser(_currentSession);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion

        #region Helpers

        private PreparingArticleDeliveryStatusHelperUser GetPreparingArticleDeliveryStatusHelperUserForCurrentUser()
        {
            if (_currentSession == null)
                return null;
            // Users without a PersonUser are skipped, and the current user is recognised by
            // Hashcode.
            return _currentSession.PreparingArticleDeliveryStatusHelperUser.FirstOrDefault(u => u.PersonUser != null && u.PersonUser.Hashcode == _dataCollection.CurrentUser.Hashcode);
        }


        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen from the opening of the window is stopped once the window is
                // loaded.
                SplashScreenFactory.StopSplashScreen(true, null);
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                foreach (var articleHelper in _articleStatusList)
                {
                    // The handlers are removed so the status objects keep no reference to the
                    // closed window.
                    articleHelper.PropertyChanged -= ArticleDeliveryStatusHelper_PropertyChanged;
                }

                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The timer is stopped first, so no sync tick runs while the closing question is
                // open.
                _dispatcherTimer?.Stop();
                if (_currentSession != null && !_currentSession.IsFinished)
                {
                    // Eventuell wollen wir ihn loslassen
                    PreparingArticleDeliveryStatusHelperUser currentUser = GetPreparingArticleDeliveryStatusHelperUserForCurrentUser();

                    // The question is only asked when the session is still open and the current
                    // user has not finished.
                    if (currentUser != null && !currentUser.HasFinishedWork)
                    {
                        // Hier muss erst Gefragt werden ob wir ihn loslassen wollen. Nur bei Ja machen wir sonne Action
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionReleaseReceipt"), _dataCollection.Configuration.TranslationCollection.GetTranslation("ReleaseReceipt"));

                        if (result == MessageBoxResult.Yes)
                        {
                            // Der User möchte also, dass wir die Entnahme "Abschließen"
                            CheckBoxReleaseAcceptance.IsChecked = true;
                        }
                        else if (result == MessageBoxResult.Cancel)
                        {
                            // Cancel keeps the window open. Every answer except Yes leaves the
                            // user's finished state unchanged.
                            e.Cancel = true;
                        }

                        // In jedem Fall müssen wir die Session updaten. egal was jetzt kommt...
                        SyncSession(null, null);
                    }
                }

                // The click handler of the chooser image is only removed when handlers are
                // attached.
                if (ProcessChooseUserControl.ImageChooseProcess.Click != null)
                {
                    // Events entfernen
                    ProcessChooseUserControl.ImageChooseProcess.Click -= ImageChooseProcess_MouseLeftButtonUp;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
