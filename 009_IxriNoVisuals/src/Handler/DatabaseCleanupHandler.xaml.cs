/*
 * A WPF window that runs a one-off storage cleanup against the data held by a DataCollection.
 * Pressing Run loads the documents stored as blobs, oldest first, and passes each one together
 * with the whole list to DeduplicationController.DocumentDeduplication. It adds each returned
 * amount to a running total shown in the label and moves the progress bar forward. It then sends
 * one ANALYZE TABLE statement over a fixed list of tables. All texts, configuration and database
 * access go through the DataCollection given to the constructor, so it must be set before any
 * handler runs.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Linq;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for DatabaseCleanupHandler.xaml
    /// </summary>
    public partial class DatabaseCleanupHandler : Window
    {
        /// <summary>
        /// Set once in the constructor and read by the Run handler for translations, configuration
        /// and the database client.
        /// </summary>
        DataCollection _dataCollection;

        public DatabaseCleanupHandler(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            // Must run before the following lines, because the named controls (ProgressBar, Label,
            // ButtonClose, ButtonRun) are only created by InitializeComponent.
            InitializeComponent();

            // FindResource throws if no resource with this key is in scope, so the constructor
            // would fail. The result is cast to Brush for the Foreground property.
            ProgressBar.Foreground = (System.Windows.Media.Brush)FindResource("BackgroundBrush");
            this.Title = _dataCollection.GetTranslation("DatabaseCleanup");
            Label.Content = _dataCollection.GetTranslation("IntroDatabaseCleanup");
            ButtonClose.Text = _dataCollection.GetTranslation("ButtonClose");
            ButtonRun.Text = _dataCollection.GetTranslation("GridExecute");
        }

        /// <summary>
        /// Hooked to the tunnelling preview event, so the work starts on mouse-down rather than on
        /// a completed click. It runs synchronously inside the handler.
        /// </summary>
        private void ButtonRun_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Both buttons are disabled for the whole run. Run is never enabled again, so the
                // cleanup can run at most once per window. Close is enabled again only at the end
                // of the outer try, so if an exception escapes, the window keeps Close disabled.
                ButtonRun.IsEnabled = false;
                ButtonClose.IsEnabled = false;
                // Running total of the values returned by DocumentDeduplication; decimal so that
                // repeated additions do not drift.
                decimal savedBytesBlobStorage = 0;

                // Ordering by Created makes the loop visit older documents first. The same list
                // instance is handed to every DocumentDeduplication call along with the current
                // element.
                var blobDocuments = IxriNo.DataWarehouse.Models.Storable.Document.LoadBlobDocuments(_dataCollection.Configuration, _dataCollection.Client).OrderBy(d => d.Created).ToList();

                ProgressBar.Maximum = blobDocuments.Count;

                for (int i = 0; i < blobDocuments.Count; i++)
                {
                    savedBytesBlobStorage += DeduplicationController.DocumentDeduplication(_dataCollection, blobDocuments, blobDocuments[i]);
                    // Math.Round on a decimal uses round-half-to-even, so a total of 2.5 shows as
                    // 2 and 3.5 as 4. The translated text is appended directly after the number,
                    // with no separator added here.
                    Label.Content = Math.Round(savedBytesBlobStorage) + _dataCollection.GetTranslation("StatusDatabaseCleanup");

                    ProgressBar.Value = i;
                    // Called after each document so the new label text and progress value can be
                    // drawn while this handler is still running.
                    IxriNo.Visuals.Controller.Extensions.ForceUIUpdate();
                }

                // Inner try so a failure of the ANALYZE statement is only logged. The progress bar
                // and the Close button are still updated afterwards.
                try
                {
                    // One MySQL-style ANALYZE TABLE statement that names every table in a
                    // comma-separated list, so all of them are analysed in a single round trip. A
                    // table added to the schema is only covered if it is added to this string.
                    string command = "ANALYZE TABLE accounts, agents, articlealternatives, articleavailabilitygroups, articleconditionproperties, articleconditions, articleconditiontemplates, articlecontainerchildren, articledeliverystatushelper, articlegroupinstallationproperties, articlegrouppropertygroups, " +
                              "articlegrouprequireddocumentdefinitiongroup, articlegroups, articleinstances, articlereferences, articles, articleselectiongroups, articleselectiongroupsummaries, articleserials, articlesummaries, articlesummaryclientoverrides, articlesummarydevicechecktemplates, " +
                              "articlesummarytexts, articleusersortingnumbers, articlewebshopvariations, assignment, availabilitygroups, bankaccounts, billingbasketpositions, billingbaskets, billingsettings, bookentries, bookentryprocessrelations, bulkprices, calendarentries, cancellationreasons, cashbooks, " +
                              "cashregisterentries, clientarticlegroups, clients, competitors, costcenter, counties, cycleprocesses, dashboards, dashboardwidgets, datanorm, dayfactors, depreciations, devicecheckprotocolarticlepropertyvalues, devicecheckprotocolarticles, devicecheckprotocols, devicechecktemplateproperties, " +
                              "devicechecktemplates, devicemovements, documentreferences, documents, documenttemplate, downpayment_accountcopies, downpayment_taxcopies, downpaymentaccount_taxcopies, downpayments, driverlicences, dunning, eventdetails, examinationdategroups, examinationdates, exchangerates, " +
                              "expenditures, genericnumberassignments, hirestatus, history, holidaycounties, holidays, images, installationproperties, installationpropertypositionvalues, insurances, inventory, inventoryarticles, languageitems, legalforms, mailaccounts, mails, newsletter, newsletterarticles, " +
                              "newsletterblacklist, newslettercampaign, newsletterpropertyvalues, newsletterrecipients, noticecategories, notices, paymentplan, payments, paymenttexts, person, personaddressrelations, personclients, personcontactrelations, personcrew, personcrewcontracts, personcrewskill, personcrewtimetrackings, " +
                              "personcrewvacations, persondefaultaddresses, persondepartments, persongroup, personpersonusergroups, personrequireddocumentdefinitiongroup, personsynchronizerelations, persontitles, personuser, personusergroups, personvehicles, personwarehouses, position_accountcopies, " +
                              "position_taxcopies, positionaccount_taxcopies, positionarticles, positionconnections, positiondroppedconnections, positionfollowupconnectionarticles, positionfollowupconnections, positions, positionserials, positionsubgroups, positiontexts, positionworkunits, " +
                              "preparingarticledeliverystatushelper, preparingarticledeliverystatushelpersessions, preparingarticledeliverystatushelperusers, priorities, process_agentcopies, process_paymentcopies, process_personcopies, process_projectmanagercopies, process_shippingcopies, process_shippingreturncopies, " +
                              "process_taxcopies, process_termscopies, processalternateshippingaddresses, processconnections, processes, processexportconfigurations, processkickbackprofitshareresult, processmails, processpayments, processproject_processprojecttypecopies, processprojectprocessesgroups, processprojectprocessesgroupsprocesses, " +
                              "processprojectrequireddocumentdefinitiongroup, processprojects, processprojecttypes, processrequireddocumentdefinitiongroup, processsuppliertargetwarehouses, processtemplates, processuser, processwarehouses, processwarehouseuser, productionteamcontacts, productionteams, productiontypes, projectfeescales, " +
                              "projects, propertytranslations, regularcost, releasegroups, reminderconnections, reminderpersonusergroups, reminderpersonusers, reminders, rentalscales, reportfilterdata, reports, requireddocumentdefinitiongroups, requireddocumentdefinitiongroupscountriesrelation, " +
                              "requireddocumentdefinitiongroupsrequireddocumentsrelation, requireddocumentdefinitions, reservedarticles, reservedarticlesummaries, salutation, scancodes, scheduledtaskparameters, scheduledtasks, serialdeliverystatushelper, servicemodelerrorsolutions, servicemodeltypes, shipping, shippingtexts, " +
                              "siteorderentries, skills, smtpassignments, smtps, specialprices, sqlstatements, subgrouptemplates, supplies, synchronizinglog, sys_exportableproperties, sys_fileexportsettings, sys_flags, sys_genericnumber, sys_objectproperties, sys_processtermsexportsettings, sys_properties, sys_propertygroups, " +
                              "sys_propertyvalues, sys_requiredobjectproperties, sys_session, sys_settings, sys_settingsremindersettings, sys_settingsremindersettingspersonusersandgroups, sys_textsettings, taxes, taxtexts, templatecolumns, templateprocesstype, templateprocessvariation, templates, terms, termstexts, " +
                              "textblockgroups, textblocks, textblocktexts, timerequests, timetablecategories, timetableentries, timetableentrytemplates, timetabletemplates, titles, tourdestinations, tours, trackingidentifiers, trades, translationcollections, transportexportsettingsparts, transportexportsettingstemplates, " +
                              "transportexportsettingswarehouseshippingdurations, transportpackageimages, transportpackages, transportpackagetemplates, transportpositionarticles, transportpositions, transportpositionserials, transportpositionwarehousestorageplacearticles, transportprocesses, transportprocessprocesses, " +
                              "transportprocessshipments, transportprocesstypes, transports, transportshipmentdurations, transportshipments, transportshipmenttransportpackages, transportshipmentwarehousepersonuser, transportshippingtypes, transporttypes, unnumbers, user, userinterfacepersonusergrouprestrictions, " +
                              "userteams, utilizations, venues, warehouse, warehousearticles, warehousestorageplace, warehousestorageplacearticles, webshopgroups, workingdays, zipcode;";

                    // The using blocks dispose the command and the connection even when
                    // ExecuteNonQuery throws, before the catch below logs the exception.
                    using (var connection = _dataCollection.Client.CreateOpenConnection())
                    {
                        using (var cmd = _dataCollection.Client.CreateCommand(command, connection))
                        {
                            // Any status rows the statement returns are not read; only success or
                            // an exception matters here.
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.Log();
                }

                // Sets the bar to its maximum after the loop and the analyse step, whether or not
                // the analyse step succeeded.
                ProgressBar.Value = blobDocuments.Count;

                ButtonClose.IsEnabled = true;    
            }
            catch (Exception ex)
            {
                // Catches failures while loading or deduplicating documents. These end the run
                // early, leaving the label at the last total shown.
                ex.Log();
            }
        }

        private void ButtonClose_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Closing raises Closed, so Window_Closed runs next and gives focus back to the
                // owner.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends any splash screen still showing once this window has loaded, then brings
                // this window to the front.
                SplashScreenFactory.StopSplashScreen(true, null);
                this.Activate();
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
                // Owner is null when the window was shown without one; in that case no other
                // window is activated.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
