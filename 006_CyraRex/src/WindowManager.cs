/*
 * Keeps a static list of open windows behind a lazily created singleton. Instance must run first
 * because its constructor fills the static fields that GetMain and Exit use. GetMain returns the
 * registered Main window or creates and registers one. Exit unregisters a window and, once none
 * are left, waits for pending storables before signalling background threads to stop.
 */
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;

namespace CyraRex
{
    public class WindowManager
    {
        private static DataCollection _dataCollection;
        private static ThreadUtilities _threadUtilities;

        private static List<Window> _activeWindows;

        private const int IDLE_TIMEOUT_MILLISECONDS = 10000;

        private static WindowManager _instance;

        private WindowManager(DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            _activeWindows = new List<Window>();
        }

        /// <summary>
        /// Only the first call's arguments are kept; later calls return the existing instance and
        /// ignore theirs.
        /// </summary>
        public static WindowManager Instance(DataCollection dataCollection, ThreadUtilities threadUtilities)
        {
            if (_instance == null)
            {
                _instance = new WindowManager(dataCollection, threadUtilities);
            }
            return _instance;
        }

        public static Window GetManagement(string management)
        {
            Window gotManagement = null;

            // Both branches return the main window, so every management name resolves to Main.
            if (management.ToUpper() == "ROOT")
            {
                gotManagement = GetMain();
                return gotManagement;
            }

            gotManagement = GetMain();
            return gotManagement;
        }

        public static Main GetMain()
        {
            Main main = null;
            for (int a = 0; a < _activeWindows.Count; a++)
            {
                // Exact type comparison, so only a window whose runtime type is Main itself is
                // returned.
                if (_activeWindows[a].GetType() == typeof(Main))
                {
                    main = (Main)_activeWindows[a];
                    break;
                }
            }
            if (main == null)
            {
                main = new Main(_threadUtilities, _dataCollection);
                _activeWindows.Add(main);
            }
            return main;
        }
        
        public static void Exit(Window windowToExit)
        {
            try 
            {
                if (_activeWindows.Contains(windowToExit))
                {
                    _activeWindows.Remove(windowToExit);
                }

                if (_activeWindows.Count == 0)
                {
                    if (_dataCollection.Storables.Count > 0 || _dataCollection.LessImportantStorables.Count > 0 || !StoringProcessor.Idle)
                    {
                        var waitForQueueWindow = new Handler.WaitForQueueWindow(_dataCollection);
                        waitForQueueWindow.Show();
                        // Blocks in a loop while the wait window is shown, until both storable
                        // queues are empty and the storing processor reports idle.
                        while (_dataCollection.Storables.Count > 0 || _dataCollection.LessImportantStorables.Count > 0 || !StoringProcessor.Idle) { }
                        waitForQueueWindow.Close();
                    }
                }
                // These two lines run on every Exit call, including when other windows are still
                // registered.
                _threadUtilities.IsStopped.Set();
                _threadUtilities.StopRunning = true;
            }
            catch { }
        }
    }
}
