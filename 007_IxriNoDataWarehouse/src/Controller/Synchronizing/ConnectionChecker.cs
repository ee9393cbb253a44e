/*
 * Keeps one shared connection monitor that reports server health and the synchronization queue
 * size through bindable properties. Whichever Instance overload runs first decides the check mode,
 * either pinging a host or querying the database, and starts a background thread. Later calls
 * return the same instance and ignore their arguments. Every 60 seconds the thread sets Status and
 * StatusBrush from the check, then refreshes QueueStatusText. Both of those properties raise
 * PropertyChanged from that background thread.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Net.NetworkInformation;
using System.Data;
using IxriNo.DataWarehouse.Models.Synchronizing;
using System.Threading;
using DatabaseApi.Adapter;

namespace IxriNo.DataWarehouse.Controller.Synchronizing
{
    public class ConnectionChecker : INotifyPropertyChanged
    {
        #region "Constructor"

        /// <summary>
        /// Constructing the object immediately starts the endless monitoring thread.
        /// </summary>
        private ConnectionChecker(DataCollection dataCollection, string host)
        {
            this.CheckConnectionInfinte(dataCollection, host);
        }

        /// <summary>
        /// _instance is created on the first call only, and later calls return it whatever host
        /// they pass.
        /// </summary>
        public static ConnectionChecker Instance(DataCollection dataCollection, string host)
        {
            if (_instance == null)
            {
                _instance = new ConnectionChecker(dataCollection, host);
            }
            return _instance;
        }

        /// <summary>
        /// Monitors through database queries instead of pings, since the host argument is null.
        /// </summary>
        private ConnectionChecker(DataCollection dataCollection, DatabaseApi.Adapter.Database client)
        {
            this.CheckConnectionInfinte(dataCollection, null, client);
        }

        public static ConnectionChecker Instance(DataCollection dataCollection, DatabaseApi.Adapter.Database client)
        {
            if (_instance == null)
            {
                _instance = new ConnectionChecker(dataCollection, client);
            }
            return _instance;
        }

        #endregion

        #region "Events"

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        #region "Properties"

        public Brush StatusBrush
        {
            get
            {
                return this._statusBrush;
            }
            set
            {
                this._statusBrush = value;
                this.OnPropertyChanged("StatusBrush");
            }
        }

        public ConnectionStatus Status { get; set; }

        public string QueueStatusText
        {
            get
            {
                return this._queueStatusText;
            }
            set
            {
                this._queueStatusText = value;
                this.OnPropertyChanged("QueueStatusText");
            }
        }

        #endregion

        #region "Methods"


        /// <summary>
        /// The client takes precedence over the host. When both are null, only the queue status is
        /// refreshed. Because the thread is a background thread, it does not keep the process
        /// alive.
        /// </summary>
        private void CheckConnectionInfinte(DataCollection dataCollection, string hostParameter = null, DatabaseApi.Adapter.Database client = null)
        {
            new Thread(() =>
            {
                while (true)
                {
                    if(client != null)
                    {
                        CheckConnection(client);
                    }
                    else if(hostParameter != null)
                    {
                        CheckConnection(hostParameter);
                    }
                    CheckQueueStatus(dataCollection);
                    // The next round starts one THREAD_TIMEOUT after the previous round finished,
                    // so round time adds to the interval.
                    Thread.Sleep(THREAD_TIMEOUT);
                }
            })
            {
                Name = "ConnectionCheck",
                IsBackground = true,
            }.Start();
        }

        /// <summary>
        /// Checks the server connection by sending a custom query.
        /// </summary>
        /// <param name="client">The client.</param>
        private void CheckConnection(Database client)
        {
            // The time measured covers either a session update or a "SELECT 1=1" round trip,
            // whichever branch runs.
            DateTime start = DateTime.Now;
            DateTime? end = null;
            try
            {
                if(DataCollection.CurrentInstance != null)
                {
                    SessionController.UpdateSession(DataCollection.CurrentInstance.Client, DataCollection.CurrentInstance.Session);
                    end = DateTime.Now;
                }
                else
                {
                    using (IDbConnection conn = client.CreateOpenConnection())
                    using (IDbCommand command = client.CreateCommand("SELECT 1=1", conn))
                    {
                        IDataReader reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            // end is set once per row read, so a query that returns no rows leaves
                            // it null and the status is reported as BAD below.
                            end = DateTime.Now;
                        }
                    }
                }

                if(end.HasValue)
                {
                    TimeSpan timeNeeded = end.Value - start;
                    // Under 1000 ms is GOOD, between 1000 and 2000 ms is MEDIUM, and over 2000 ms
                    // is BAD. For example, 1500 ms gives MEDIUM and is logged as 1.5 seconds.
                    // Exactly 1000 or 2000 ms matches no branch, so Status and StatusBrush keep
                    // their previous values.
                    if (timeNeeded.TotalMilliseconds < 1000)
                    {
                        this.Status = ConnectionStatus.GOOD;
                        this.StatusBrush = Brushes.Green;
                    }
                    else if (timeNeeded.TotalMilliseconds > 1000 && timeNeeded.TotalMilliseconds < 2000)
                    {
                        this.Status = ConnectionStatus.MEDIUM;
                        this.StatusBrush = Brushes.Yellow;
                        ExceptionLog.Log($"Connection status: MEDIUM; Server response time: {timeNeeded.TotalMilliseconds / 1000} seconds");
                    }
                    else if (timeNeeded.TotalMilliseconds > 2000)
                    {
                        this.Status = ConnectionStatus.BAD;
                        this.StatusBrush = Brushes.Red;
                        ExceptionLog.Log($"Connection status: BAD; Server response time: {timeNeeded.TotalMilliseconds / 1000} seconds");
                    }
                }
                else
                {
                    this.Status = ConnectionStatus.BAD;
                    this.StatusBrush = Brushes.Red;
                    ExceptionLog.Log("Connection status: No end detected!");
                }
                

            }
            catch (System.Exception ex)
            {
                // Any failure, including opening the connection, marks the connection BAD and logs
                // the details.
                this.Status = ConnectionStatus.BAD;
                this.StatusBrush = Brushes.Red;
                ExceptionLog.Log("Connection status: Exception! Details below");
                ex.Log();
            }
        }

        private void CheckConnection(string host)
        {
            Ping ping = new Ping();
            byte[] buffer = new byte[32];
            PingOptions options = new PingOptions();

            try
            {
                // Sends 32 zero bytes with a 2000 ms timeout.
                PingReply reply = ping.Send(host, 2000, buffer, options);

                if (reply.Status == IPStatus.Success)
                {
                    this.Status = ConnectionStatus.GOOD;
                    this.StatusBrush = Brushes.Green;

                    // A successful reply slower than 1000 ms is downgraded to MEDIUM. Reply
                    // statuses other than Success and TimedOut leave the status as it was.
                    if (reply.RoundtripTime > 1000)
                    {
                        this.Status = ConnectionStatus.MEDIUM;
                        this.StatusBrush = Brushes.Yellow;
                    }
                }
                else if (reply.Status == IPStatus.TimedOut)
                {
                    this.Status = ConnectionStatus.BAD;
                    this.StatusBrush = Brushes.Red;
                }
            }
            catch
            {
                this.Status = ConnectionStatus.BAD;
                this.StatusBrush = Brushes.Red;
            }
        }

        private void CheckQueueStatus(DataCollection dataCollection)
        {
            try
            {
                // The queue size is the total of both storable collections. If any part is not
                // available yet, the exception is swallowed and the text stays as it was.
                int objectsToSynchronize = dataCollection.Storables.Count + dataCollection.LessImportantStorables.Count;

                if (objectsToSynchronize > 0)
                {
                    // The count goes before the translated text. For example, 3 gives "3 "
                    // followed by the translation of "ObjectsInQueue".
                    this.QueueStatusText = "" + objectsToSynchronize + " " + dataCollection.Configuration.TranslationCollection.GetTranslation("ObjectsInQueue");
                }
                else
                {
                    this.QueueStatusText = string.Empty;
                }
            }
            catch
            {
                //Not Available Yet or unnecessary to chack
            }
        }

        #endregion

        /// <summary>
        /// The pause between monitoring rounds is 60000 ms, one minute.
        /// </summary>
        private const int THREAD_TIMEOUT = 60000;

        /// <summary>
        /// Stays null until the first Instance call and is never reset.
        /// </summary>
        private static ConnectionChecker _instance = null;

        private Brush _statusBrush;

        private string _queueStatusText;
    }
}
