/*
 * Handles application startup, application-wide window behaviour and exception logging.
 * App_Startup reads an optional test-mode flag, hooks app-domain exception logging, builds
 * StartUp, and registers two class handlers that run on the Loaded event of every Window. One
 * handler focuses the first usable rich-text control or TextBox found by a depth-first visual-tree
 * search. The other uses cached reflection on framework-internal members to empty the layout
 * manager's pending automation-event list. Arguments from a second instance reach
 * SignalExternalCommandLineArgs and are routed by file extension to the shared ProcessUserControl
 * instance.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Properties;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace CyraRex
{
    public partial class App : Application
    {
        public const string APPLICATION_NAME = "IXRINO_SALES_AND_RENT";
        /// <summary>
        /// Always returns true, whether or not any argument was acted on.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            // handle command line arguments of second instance 
            HandleImportRealizzer(args);
            return true;
        }

        public static void HandleImportRealizzer(IList<string> arguments)
        {
            if (arguments != null && arguments.Count > 0)
            {
                foreach (string str in arguments)
                {
                    // The match is case-sensitive, so "job.realjob" is handed on but "JOB.REALJOB"
                    // is ignored.
                    if (str.EndsWith(".realjob"))
                    {
                        // When no ProcessUserControl instance exists yet, matching files are
                        // dropped, not queued.
                        if (ProcessUserControl.Instance != null)
                        {
                            ProcessUserControl.Instance.HandleImportRealizzerFile(str);
                        }
                    }
                }
            }
        }
        
        [STAThread]
        private void App_Startup(object sender, StartupEventArgs e)
        {
            // Only the first argument is checked, after upper-casing, so "/testmode=1" and
            // "/TESTMODE=10" both turn test mode on.
            if (e.Args.Length > 0 && e.Args[0].ToUpper().StartsWith("/TESTMODE=1"))
            {
                IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject.TESTMODE = true;
                
            }
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            AppContext.SetSwitch("Switch.MS.Internal.DoNotInvokeInWeakEventTableShutdownListener", true);
            StartUp startUp = new StartUp(e);
            // Class handlers fire for every Window loaded from now on, so both handlers below
            // apply to all dialogs without per-window wiring.
            EventManager.RegisterClassHandler(typeof(Window), FrameworkElement.LoadedEvent, new RoutedEventHandler(SelectFirstTextBoxOnLoad));
            EventManager.RegisterClassHandler(typeof(Window), FrameworkElement.LoadedEvent, new RoutedEventHandler(Window_RemoveAutomationEvents));            
        }

        #region LayoutManager Error Event Remover
        /// <summary>
        /// These reflection members are looked up on the first Loaded event and reused afterwards,
        /// with assembly acting as the "already resolved" marker.
        /// </summary>
        private Assembly assembly = null;
        private Type contextLayoutManagerType = null;
        private MethodInfo fromMethod = null;
        private PropertyInfo automationEventsProperty = null;
        private FieldInfo countField = null;
        private FieldInfo headField = null;
        private MethodInfo removeMethod = null;

        private void Window_RemoveAutomationEvents(object sender, RoutedEventArgs e)
        {
            // Stop-gap measure to avoid .NET 4.8 exceptions caused by the ContextLayoutManager class
            try
            {
                object contextLayoutManager = null, eventsManager = null;

                if (assembly == null)
                {
                    assembly = Assembly.GetAssembly(typeof(ContentElement));

                    contextLayoutManagerType = assembly.GetType("System.Windows.ContextLayoutManager");
                    fromMethod = contextLayoutManagerType.GetMethod("From", BindingFlags.NonPublic | BindingFlags.Static);
                    // The manager is fetched for this application's Dispatcher on every call,
                    // because only the member lookups are cached.
                    contextLayoutManager = fromMethod.Invoke(null, [Dispatcher]);
                    automationEventsProperty = contextLayoutManager.GetType().GetProperty("AutomationEvents", BindingFlags.NonPublic | BindingFlags.Instance);
                    eventsManager = automationEventsProperty.GetValue(contextLayoutManager, null);
                    countField = eventsManager.GetType().GetField("_count", BindingFlags.NonPublic | BindingFlags.Instance);
                    headField = eventsManager.GetType().GetField("_head", BindingFlags.NonPublic | BindingFlags.Instance);
                    removeMethod = eventsManager.GetType().GetMethod("Remove", BindingFlags.NonPublic | BindingFlags.Instance);
                }
                else
                {
                    contextLayoutManager = fromMethod.Invoke(null, [Dispatcher]);
                    eventsManager = automationEventsProperty.GetValue(contextLayoutManager, null);
                }

                // The loop ends only once each Remove call has brought the internal count down to
                // zero, always taking the current head entry.
                while ((int)countField.GetValue(eventsManager) > 0)
                {
                    object head = headField.GetValue(eventsManager);
                    removeMethod.Invoke(eventsManager, [head]);
                }
            }
            catch(Exception ex)
            {
                // Any reflection failure is only logged, so the window still finishes loading.
                ex.Log();
            }
        }
        #endregion

        private void SelectFirstTextBoxOnLoad(object sender, RoutedEventArgs e)
        {
            try
            {
                // A rich-text control takes priority; a TextBox is searched for only when none is
                // found.
                RtfTextBlockUserControl? rtf = GetRtfTextBlockUserControl(sender as Window);
                if (rtf != null)
                {
                    rtf.RichTextBoxText.Focus();
                }
                else
                {
                    TextBox? textBox = GetFirstTextBox(sender as Window);
                    if (textBox != null)
                        textBox.Focus();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public static RtfTextBlockUserControl? GetRtfTextBlockUserControl(Visual parent)
        {
            RtfTextBlockUserControl? control = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); ++i)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(parent, i);
                control = child as RtfTextBlockUserControl;
                // When this child is not the control itself, its subtree is searched depth-first
                // before the next sibling.
                if (control == null)
                    control = GetRtfTextBlockUserControl(child);
                // The search stops at the first enabled match; otherwise the result of the last
                // child examined is kept, which may be a disabled control or null.
                if (control != null && control.IsEnabled)
                    break;
            }
            return control;
        }

        /// <summary>
        /// Returns the first TextBox it finds on the visual tree.
        /// </summary>
        /// <param name="parent">The visual tree to look for textboxes. Possibly you want Window.</param>
        /// <returns>TextBox or null if not found.</returns>
        public static TextBox? GetFirstTextBox(Visual parent)
        {
            TextBox? box = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); ++i)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(parent, i);
                // A MultiSelectComboBox and its whole subtree are skipped, so TextBoxes inside it
                // never receive initial focus.
                if((child as MultiSelectComboBox)!= null)
                {
                    continue;
                }
                box = child as TextBox;
                if (box == null)
                    box = GetFirstTextBox(child);
                // Only an enabled, editable box ends the search; if none exists, the value from
                // the last child examined is returned, possibly a read-only or disabled box.
                if (box != null && box.IsEnabled && !box.IsReadOnly)
                    break;
            }
            return box;
        }
        
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                new ExceptionLog(e?.Exception?.ToString(), AppDataFiles.LOG_FILE_PATH);
                // Marking the exception handled keeps the dispatcher running instead of ending the
                // application.
                e.Handled = true;
            }
            catch
            {
            }
        }
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // If the thrown object is not an Exception, only the prefix text is logged.
                new ExceptionLog("Unhandled exception:" + (e?.ExceptionObject as Exception)?.ToString(), AppDataFiles.LOG_FILE_PATH);
            }
            catch
            { }
        }

    }

}
