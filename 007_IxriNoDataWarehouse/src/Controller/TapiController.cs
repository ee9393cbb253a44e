/*
 * Connects the application to a telephone line through the AddTapi TapiApp API and turns line
 * events into call popups, error messages and call history records. One instance is shared through
 * Instance and CurrentInstance. InitializeListening must run first to start TapiApp, attach the
 * handlers and open the configured line; StopListening or Destroy undo this. Incoming and outgoing
 * events count open calls and raise OnVisualCall. OnCallConnected stores a connect time per
 * formatted number, and OnCallDisconnected hands the number to CallDisconected, which writes a
 * History record marked answered or missed by that stored time. CallNumber dials from the program
 * and sets flags that steer the next outgoing event.
 */
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using Traysoft.AddTapi;

namespace IxriNo.DataWarehouse.Controller
{
    public class TapiController: ITelephonyController
    {
        #region Constants
        private const string SERIAL = "YOUR-ADDTAPI-SERIAL";

        /// <summary>
        /// Pseudo line name that Lines always lists first; when it is the configured line,
        /// CallNumber needs no successful ping and simulates the call without TAPI.
        /// </summary>
        public const string DEMO_LINE = "Demo";


        #endregion
        #region Properties
        /// <summary>
        /// Source of the configuration, current user and client that every handler reads.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Hilfsmantel Konfiguration
        /// </summary>
        public static IxriNo.DataWarehouse.Models.Config.Configuration Configuration { get; set; }

        public Window Owner { get; set; }

        /// <summary>
        /// ZÄhlt die aktuell offenen Telefonate der Leitung
        /// </summary>
        private int ActualLineOpenedCallCounter { get; set; }

        /// <summary>
        /// Set only by Instance and cleared by Destroy.
        /// </summary>
        private static TapiController _instance;

        /// <summary>
        /// Set by CallNumber when the sender is an ICallingHandler; the next OnOutgoingCall then
        /// shows no popup and clears the flag, so it covers exactly one outgoing event.
        /// </summary>
        private bool _blockNextOutgoingCall = false;

        /// <summary>
        /// Set by CallNumber; the next unblocked OnOutgoingCall reads it to choose the prefix to
        /// strip, then clears it.
        /// </summary>
        private bool _dialedByProgramm = false;

        /// <summary>
        /// The call last reported by an event, used by RedirectNumber and HangUp; cleared on
        /// disconnect, on hang-up and whenever ListenLineForName runs.
        /// </summary>
        public TapiCall ActualCall { get; set; }

        private TapiLine ActualLine { get; set; }

        /// <summary>
        /// True between InitializeListening and StopListening; Lines reads it to decide whether it
        /// must start and shut down TapiApp itself.
        /// </summary>
        private static bool TapiInitialized { get; set; }

        /// <summary>
        /// Lists DEMO_LINE followed by each TAPI line name. When no listening session is running,
        /// TapiApp is started just for this query and shut down again; while listening, the running
        /// session is left untouched.
        /// </summary>
        public static List<string> Lines
        {
            get
            {
                bool ini = false;
                if (!TapiInitialized)
                {
                    TapiApp.SerialNumber = SERIAL;
                    TapiApp.Initialize(Process.GetCurrentProcess().ProcessName);
                    ini = true;
                }

                
                List<string> lines = new List<string>();
                IList<TapiLine> tapiLines = TapiApp.Lines;
                lines.Add(DEMO_LINE);
                if (tapiLines != null)
                    for (int i = 0; i < TapiApp.Lines.Count; i++)
                    {
                        lines.Add(tapiLines[i].Name);
                    }
                if (ini) TapiApp.Shutdown();
                return lines;
            }
        }

        /// <summary>
        /// Time from Start of connection
        /// </summary>
        private Dictionary<string, DateTime> TimeForConnectedPhoneNumbers { get; set; }
        #endregion
        #region Construction
        /// <summary>
        /// Initializes a new instance of the TapiController class.
        /// </summary>
        private TapiController(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            this.Owner = owner;
            // Keyed by formatted phone number. An entry that exists from connect until disconnect
            // marks the call as answered; without one, CallDisconected records it as missed or
            // unanswered.
            TimeForConnectedPhoneNumbers = new Dictionary<string, DateTime>();
            ActualLineOpenedCallCounter = 0;
        }

        /// <summary>
        /// Returns the current instance if there is any.
        /// </summary>
        public static TapiController CurrentInstance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Returns the current instance or creates a new one from <paramref name="dataCollection"/> and <paramref name="owner"/>.
        /// </summary>
        public static TapiController Instance(DataCollection dataCollection, Window owner)
        {
            // Later calls return the first instance and ignore their arguments, so another data
            // collection or owner takes effect only after Destroy.
            if (_instance == null)
            {
                _instance = new TapiController(dataCollection, owner);
            }
            return _instance;
        }

        /// <summary>
        /// Destroys the singleton instance and shuts down the TAPI service
        /// </summary>
        public static void Destroy()
        {
            try
            {
                // If StopListening throws, the reset below is skipped and the exception is only
                // logged, so the instance stays set.
                if (_instance != null)
                    _instance.StopListening();
                _instance = null;
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
        #endregion

        #region Methods

        #region Public
        public void InitializeListening()
        {
            try
            {
                // With UseTapi off, this call instead tears down any running session.
                if (_dataCollection.Configuration.UseTapi)
                {
                    TapiApp.SerialNumber = SERIAL;
                    TapiApp.Initialize(Process.GetCurrentProcess().ProcessName);
                    TapiInitialized = true;
                    // Earlier handlers of this instance are removed first, so repeated
                    // initialization delivers each event once.
                    DetachTapiEvents();
                    TapiApp.TapiError += OnTapiError;
                    TapiApp.IncomingCall += OnIncomingCall;
                    TapiApp.OutgoingCall += OnOutgoingCall;
                    TapiApp.CallConnected += OnCallConnected;
                    TapiApp.CallDisconnected += OnCallDisconnected;
                    TapiApp.LineClosed += OnLineClosed;
                    TapiApp.LineRemoved += OnLineRemoved;

                    // Opening the configured line first closes any line held before.
                    ListenLineForName(_dataCollection.Configuration.TapiLineName);
                }
                else
                {
                    StopListening();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }

        }

        /// <summary>
        /// Closes the held line, then opens the first line whose name matches exactly
        /// (case-sensitive) and keeps it. Returns true only if a line is now held and open. A
        /// matching line that is already open is not kept, so the result is false. An empty name
        /// only closes the current line. The open-call counter and ActualCall are reset in every
        /// case, which drops any call being tracked.
        /// </summary>
        public bool ListenLineForName(string name)
        {
            if (ActualLine != null)
            {
                ActualLine.Close();
                ActualLine = null;
            }
            if (!String.IsNullOrEmpty(name))
            {
                IList<TapiLine> tapiLines = TapiApp.Lines;
                for (int i = 0; i < tapiLines.Count; i++)
                {
                    if (String.Compare(tapiLines[i].Name, name, false) == 0)
                    {
                        if (tapiLines[i].IsOpen) break;
                        tapiLines[i].RingsToAnswer = 0;
                        tapiLines[i].Open(true, null);
                        ActualLine = tapiLines[i];
                        break;
                    }
                }
            }
            ActualLineOpenedCallCounter = 0;
            ActualCall = null;
            return (ActualLine != null) && ActualLine.IsOpen;
        }

        public void StopListening()
        {
            // The line is closed only if it is open, but the handlers are detached and TapiApp is
            // shut down regardless, so no further events arrive.
            if ( ActualLine != null && ActualLine.IsOpen)
            {
                ActualLine.Close();
                ActualLine = null;
            }

            DetachTapiEvents();
            TapiApp.Shutdown();
            TapiInitialized = false;
        }

        /// <summary>
        /// Removing a handler that was never attached has no effect on a C# event, so this can run
        /// before the first initialization.
        /// </summary>
        private void DetachTapiEvents()
        {
            TapiApp.TapiError -= OnTapiError;
            TapiApp.IncomingCall -= OnIncomingCall;
            TapiApp.OutgoingCall -= OnOutgoingCall;
            TapiApp.CallConnected -= OnCallConnected;
            TapiApp.CallDisconnected -= OnCallDisconnected;
            TapiApp.LineClosed -= OnLineClosed;
            TapiApp.LineRemoved -= OnLineRemoved;
        }
        #endregion

        #region Private

        #region Tapi Events

        /// <summary>
        /// Subscribers receive the data collection, an owner window (null for TAPI outgoing
        /// events), the formatted number and the configured direction.
        /// </summary>
        public delegate void VisualCallDelegate(DataCollection dataCollection, Window owner, string phoneNumber, CallDirection callDirection);

        public event VisualCallDelegate OnVisualCall;

        public delegate void VisualCallErrorDelegate(Window owner, DataCollection dataCollection, string error);

        public event VisualCallErrorDelegate OnVisualCallError;

        /// <summary>
        /// Counts the call and holds it as ActualCall, then raises OnVisualCall unless TAPI is
        /// paused or an extension is configured that CalledID does not end with. For example, with
        /// extension 12 a call to a number ending in 312 shows a popup, but one ending in 345 does
        /// not.
        /// </summary>
        void OnIncomingCall(object sender, TapiEventArgs args)
        {
            try
            {
                // An ExceptionLog is created with this message and the configured log path when a
                // held call is about to be replaced.
                if (ActualCall != null) new ExceptionLog("Tapi ActualCall wird überschrieben", _dataCollection.Configuration.LogPath);
                ActualLineOpenedCallCounter++;
                ActualCall = args.Call;
                Thread.Sleep(500);
                // An unset prefix becomes an empty string, so the formatter always receives a
                // string.
                string removePrefix = !String.IsNullOrEmpty(_dataCollection.Configuration.RemovePrefixIncomingNumber) ? _dataCollection.Configuration.RemovePrefixIncomingNumber : string.Empty;
                string phoneNumber = PhoneNumberFormatter.Format(args.Call.CallerID, _dataCollection.Configuration.InternationDialingCode, _dataCollection.Configuration.AheadInternationalDialingCode, removePrefix);
                bool showPopup = true;
                string extension = _dataCollection.Configuration.ExtensionNumber;
                if (!String.IsNullOrEmpty(extension) && !args.Call.CalledID.EndsWith(extension))
                {
                    showPopup = false;
                }
                if (!_dataCollection.Configuration.PauseTapi && showPopup && OnVisualCall != null)
                {
                    // The sender is passed on as a Window; if it is not one, the owner argument is
                    // null.
                    OnVisualCall(_dataCollection, sender as Window, phoneNumber, Models.Enum.CallDirection.GetDirection(_dataCollection.Configuration, "INCOMING"));
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Counts and holds every outgoing call, even a blocked one, so the counter and HangUp
        /// still track calls dialed for an ICallingHandler.
        /// </summary>
        void OnOutgoingCall(object sender, TapiEventArgs args)
        {
            try
            {
                ActualLineOpenedCallCounter++;
                ActualCall = args.Call;
                if (!_blockNextOutgoingCall)
                {
                    Thread.Sleep(500);
                    string removePrefix = !String.IsNullOrEmpty(_dataCollection.Configuration.RemovePrefixIncomingNumber) ? _dataCollection.Configuration.RemovePrefixIncomingNumber : string.Empty;
                    // For a call CallNumber placed, AppendingPrefixOutgoingNumber, which
                    // CallNumber prepended, becomes the prefix to remove when no incoming prefix
                    // is configured.
                    if (_dialedByProgramm)
                    {
                        if (String.IsNullOrEmpty(removePrefix))
                        {
                            removePrefix = _dataCollection.Configuration.AppendingPrefixOutgoingNumber;
                        }
                        _dialedByProgramm = false;
                    }
                    bool showPopup = true;
                    string extension = _dataCollection.Configuration.ExtensionNumber;
                    // For outgoing calls the extension is matched against CallerID, the local
                    // side, instead of CalledID.
                    if (!String.IsNullOrEmpty(extension) && !args.Call.CallerID.EndsWith(extension))
                    {
                        showPopup = false;
                    }
                    if (showPopup && !_dataCollection.Configuration.PauseTapi)
                    {
                        string phoneNumber = PhoneNumberFormatter.Format(args.Call.CalledID, _dataCollection.Configuration.InternationDialingCode, _dataCollection.Configuration.AheadInternationalDialingCode, removePrefix);
                        if (OnVisualCall != null)
                        {
                            OnVisualCall(_dataCollection, null, phoneNumber, Models.Enum.CallDirection.GetDirection(_dataCollection.Configuration, "OUTGOING"));
                        }
                    }
                }
                else
                {
                    // The blocked event consumes the flag, so only this one popup is suppressed.
                    _blockNextOutgoingCall = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Ignored unless an incoming or outgoing event counted a call. Formats the remote number
        /// (CallerID inbound, CalledID outbound) and stores the connect time; any other direction
        /// stores nothing. If the number already has a time, that earlier call is closed out
        /// through CallDisconected, which removes the entry, so the Add below does not hit a
        /// duplicate key.
        /// </summary>
        void OnCallConnected(object sender, TapiEventArgs args)
        {
            try
            {
                if (ActualLineOpenedCallCounter <= 0) return;
                ActualCall = args.Call;
                Thread.Sleep(500);
                string removePrefix = !String.IsNullOrEmpty(_dataCollection.Configuration.RemovePrefixIncomingNumber) ? _dataCollection.Configuration.RemovePrefixIncomingNumber : string.Empty;
                string phoneNumber = null;
                if (args.Call.Direction == TapiCallDirection.Inbound)
                {
                    phoneNumber = PhoneNumberFormatter.Format(args.Call.CallerID, _dataCollection.Configuration.InternationDialingCode, _dataCollection.Configuration.AheadInternationalDialingCode, removePrefix);
                }
                else if (args.Call.Direction == TapiCallDirection.Outbound)
                {
                    phoneNumber = PhoneNumberFormatter.Format(args.Call.CalledID, _dataCollection.Configuration.InternationDialingCode, _dataCollection.Configuration.AheadInternationalDialingCode, removePrefix);
                }
                if (!string.IsNullOrEmpty(phoneNumber))
                {
                    if (TimeForConnectedPhoneNumbers.ContainsKey(phoneNumber))
                    {
                        CallDisconected(phoneNumber, args.Call.Direction);
                    }
                    TimeForConnectedPhoneNumbers.Add(phoneNumber, DateTime.Now);
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }


        /// <summary>
        /// Lowers the counter and clears ActualCall, then passes the remote number to
        /// CallDisconected. It is formatted exactly as in OnCallConnected so that the stored
        /// connect time is found.
        /// </summary>
        private void OnCallDisconnected(object sender, TapiEventArgs args)
        {
            try
            {
                if (ActualLineOpenedCallCounter <= 0) return;
                ActualLineOpenedCallCounter--;
                ActualCall = null;
                Thread.Sleep(500);
                string removePrefix = !String.IsNullOrEmpty(_dataCollection.Configuration.RemovePrefixIncomingNumber) ? _dataCollection.Configuration.RemovePrefixIncomingNumber : string.Empty;
                string phoneNumber = null;
                if (args.Call.Direction == TapiCallDirection.Inbound)
                {
                    phoneNumber = PhoneNumberFormatter.Format(args.Call.CallerID, _dataCollection.Configuration.InternationDialingCode, _dataCollection.Configuration.AheadInternationalDialingCode, removePrefix);
                }
                else if (args.Call.Direction == TapiCallDirection.Outbound)
                {
                    phoneNumber = PhoneNumberFormatter.Format(args.Call.CalledID, _dataCollection.Configuration.InternationDialingCode, _dataCollection.Configuration.AheadInternationalDialingCode, removePrefix);
                }
                if (!string.IsNullOrEmpty(phoneNumber))
                {
                    CallDisconected(phoneNumber, args.Call.Direction);
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Builds the History record for an ended call. A number without a stored connect time
        /// counts as missed (inbound) or unanswered (outbound); otherwise the record gets the
        /// connect time and the duration. The current user is the agent participant and the person
        /// looked up by number is the other side: source for inbound calls, target for outbound
        /// ones. The stored time is removed afterwards, so the next call to that number starts
        /// fresh.
        /// </summary>
        public void CallDisconected(string phoneNumber, TapiCallDirection tapiCallDirection)
        {
            try
            {
                Thread.Sleep(500);
                bool missed = false;
                if (!TimeForConnectedPhoneNumbers.ContainsKey(phoneNumber))
                {
                    missed = true;
                }
                //Dann muss der Call in die Historie
                Models.Enum.CallDirection direction = Models.Enum.CallDirection.GetDirection(_dataCollection.Configuration, "UNDEFINED");
                // Directions other than inbound and outbound keep UNDEFINED, and such calls also
                // get no Action, Source or Target below.
                if (tapiCallDirection == TapiCallDirection.Inbound)
                {
                    direction = Models.Enum.CallDirection.GetDirection(_dataCollection.Configuration, "INCOMING");
                }
                else if (tapiCallDirection == TapiCallDirection.Outbound)
                {
                    direction = Models.Enum.CallDirection.GetDirection(_dataCollection.Configuration, "OUTGOING");
                }
                string debitor;
                Models.Storable.Person p = PhoneNumberFormatter.GetPersonByPhoneNumber(_dataCollection, phoneNumber, direction, out debitor);
                Models.HistoryParticipator me = new Models.HistoryParticipator(_dataCollection.Configuration)
                {
                    Type = HistoryParticipatorType.Agent,
                    Object = _dataCollection.CurrentUser,
                    Hashcode = _dataCollection.CurrentUser.Hashcode
                };
                Models.Enum.HistoryParticipatorType type = Models.Enum.HistoryParticipatorType.Undefined;
                Models.HistoryParticipator person = new Models.HistoryParticipator(_dataCollection.Configuration);
                if (p != null)
                {

                    person.Hashcode = p.Hashcode;
                    person.Object = p;
                    // Customers and suppliers map to their own participant types; every other
                    // person type, like a number with no person found, becomes PersonUnknown.
                    type = p.PersonType == Models.Enum.PersonType.Customer ? Models.Enum.HistoryParticipatorType.Customer :
                        p.PersonType == Models.Enum.PersonType.Supplier ? Models.Enum.HistoryParticipatorType.Supplier :
                        Models.Enum.HistoryParticipatorType.PersonUnknown;
                }
                else
                {
                    type = Models.Enum.HistoryParticipatorType.PersonUnknown;
                }
                person.Type = type;

                Models.Storable.History history = new Models.Storable.History(_dataCollection.Configuration, _dataCollection.Client, _dataCollection.IxriNoSettings.EnableHistory);
                // Missed calls have no connect time and are dated at the moment of disconnect.
                history.DateTime = TimeForConnectedPhoneNumbers.ContainsKey(phoneNumber) ? TimeForConnectedPhoneNumbers[phoneNumber] : System.DateTime.Now;
                if (!missed && TimeForConnectedPhoneNumbers.ContainsKey(phoneNumber))
                {
                    // Example: connected at 10:00:00 and ended at 10:02:30.7 gives 150; the
                    // fraction of a second is cut off by the cast.
                    history.Duration = (int)(DateTime.Now - TimeForConnectedPhoneNumbers[phoneNumber]).TotalSeconds;
                }
                if (tapiCallDirection == TapiCallDirection.Inbound)
                {
                    history.Action = Models.Enum.HistoryAction.GetAction(_dataCollection.Configuration, missed ? "MISSEDCALL" : "INCOMINGCALL");
                    history.Source = person;
                    history.Target = me;
                }
                else if (tapiCallDirection == TapiCallDirection.Outbound)
                {
                    history.Action = Models.Enum.HistoryAction.GetAction(_dataCollection.Configuration, missed ? "UNANSWEREDCALL" : "OUTGOINGCALL");
                    history.Source = me;
                    history.Target = person;
                }
                // The debitor returned by the lookup is preferred over the raw number.
                history.ContactVia = !string.IsNullOrEmpty(debitor) ? debitor : phoneNumber;
                history.PersonUser = _dataCollection.CurrentUser;
                // The record is stored only when a person was found and has history enabled, so
                // calls from unknown numbers leave no entry.
                if (p != null && p.HistoryEnabled)
                {
                    IxriNo.DataWarehouse.Controller.HistoryHandlerController.AddHistory(_dataCollection, history, true);
                }
                TimeForConnectedPhoneNumbers.Remove(phoneNumber);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// A closed line is handled like any other line problem.
        /// </summary>
        void OnLineClosed(object sender, TapiEventArgs args)
        {
            try
            {
                ProblemWithLineOccured(args.Line);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// A removed line is handled like any other line problem.
        /// </summary>
        void OnLineRemoved(object sender, TapiEventArgs args)
        {
            try
            {
                ProblemWithLineOccured(args.Line);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Only events for the held line, compared by exact name, raise OnVisualCallError with the
        /// translated message; events for other lines are ignored.
        /// </summary>
        private void ProblemWithLineOccured(TapiLine line)
        {
            if (String.Compare(ActualLine.Name, line.Name, false) == 0)
            {
                OnVisualCallError(Owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("TapiLineRemovedOrClosedErrorMessage"));
            }
        }

        void OnTapiError(object sender, TapiErrorEventArgs args)
        {
            try
            {
                // The TAPI error is logged first and then treated as a line problem.
                new ExceptionLog(args.TapiError.ToString(), _dataCollection.Configuration.LogPath);
                ProblemWithLineOccured(args.Line);
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
        #endregion

        /// <summary>
        /// Transfers the held call after formatting the target like a dialed number and prepending
        /// the outgoing prefix. Without a held call, or with an empty or invalid number, nothing
        /// happens. Exceptions from Transfer are not caught in this method.
        /// </summary>
        public void RedirectNumber(string redirectNumber)
        {
            if (ActualCall != null &&
                !string.IsNullOrEmpty(redirectNumber) &&
                PhoneNumberFormatter.IsValidPhoneNumber(redirectNumber))
            {
                // Passing null as the prefix to remove means the number is only normalised to the
                // configured dialing codes.
                string phoneNumber = PhoneNumberFormatter.Format(redirectNumber, _dataCollection.Configuration.InternationDialingCode, _dataCollection.Configuration.AheadInternationalDialingCode, null);
                if (!String.IsNullOrEmpty(_dataCollection.Configuration.AppendingPrefixOutgoingNumber))
                {
                    phoneNumber = _dataCollection.Configuration.AppendingPrefixOutgoingNumber + phoneNumber;
                }
                ActualCall.Transfer(phoneNumber);
            }
        }

        /// <summary>
        /// Inititiates a call to the phone number that is passed with the function
        /// </summary>
        /// <param name="phoneNumber">Phone number that should be dialed</param>
        /// <returns>Returns false if an error occurs.</returns>
        public bool CallNumber(object sender, string phoneNumber)
        {
            // True only when Dial returned a call or the demo line simulated one; failures are
            // reported through OnVisualCallError, and exceptions are only logged.
            bool callStarted = false;
            try
            {
                bool serverIsRunning = false;
                try
                {
                    // The phone system is pinged with a 2000 ms timeout and 32 zero bytes; a
                    // failed or throwing ping counts as not running.
                    System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
                    byte[] buffer = new byte[32];
                    System.Net.NetworkInformation.PingOptions pingOptions = new System.Net.NetworkInformation.PingOptions();
                    serverIsRunning = (ping.Send(this._dataCollection.Configuration.PhoneSystemIpAddress, 2000, buffer, pingOptions).Status == System.Net.NetworkInformation.IPStatus.Success);
                }
                catch (Exception pingEx)
                {
                    pingEx.Log(null);
                }
                if (serverIsRunning || _dataCollection.Configuration.TapiLineName == DEMO_LINE)
                {
                    // Dials only while no call is counted as open; otherwise the line-in-use
                    // message is raised.
                    if (ActualLineOpenedCallCounter == 0)
                    {
                        bool lineListened = false;
                        if (_dataCollection.Configuration.TapiLineName != DEMO_LINE)
                        {
                            // Reopening the line resets the counter and ActualCall before dialing.
                            lineListened = ListenLineForName(_dataCollection.Configuration.TapiLineName);
                            // A number that is invalid for the configured dialing codes is not
                            // dialed, so callStarted stays false and the line-not-available
                            // message follows.
                            if (serverIsRunning && lineListened && ActualLine != null && PhoneNumberFormatter.IsValidPhoneNumber(phoneNumber, _dataCollection.Configuration.InternationDialingCode, _dataCollection.Configuration.AheadInternationalDialingCode))
                            {
                                phoneNumber = PhoneNumberFormatter.Format(phoneNumber, _dataCollection.Configuration.InternationDialingCode, _dataCollection.Configuration.AheadInternationalDialingCode, null);
                                if (!String.IsNullOrEmpty(_dataCollection.Configuration.AppendingPrefixOutgoingNumber))
                                {
                                    phoneNumber = _dataCollection.Configuration.AppendingPrefixOutgoingNumber + phoneNumber;
                                }
                                // These flags steer the OnOutgoingCall event that this dial
                                // triggers.
                                _blockNextOutgoingCall = sender is Models.ICallingHandler;
                                _dialedByProgramm = true;
                                TapiCall call = null;
                                // With an extension configured, the call goes out from the line
                                // address equal to it; if no address matches, the plain Dial is
                                // used.
                                if (String.IsNullOrEmpty(_dataCollection.Configuration.ExtensionNumber))
                                {
                                    call = ActualLine.Dial(phoneNumber, false);
                                }
                                else
                                {
                                    TapiAddress addr = ActualLine.Addresses.FirstOrDefault(a => a.Address == _dataCollection.Configuration.ExtensionNumber);
                                    if (addr != null)
                                    {
                                        call = ActualLine.Dial(phoneNumber, false, default(TapiMediaMode), addr);
                                        ExceptionLog.Log("TapiAdress found: " + addr.Address);
                                    }
                                    else
                                    {
                                        call = ActualLine.Dial(phoneNumber, false);
                                    }
                                }
                                callStarted = call != null;
                            }
                        }
                        else
                        {
                            // On the demo line nothing is dialed: the popup is raised directly
                            // unless blocked, and the connect time is stored at once, so a later
                            // CallDisconected records the call as answered.
                            _blockNextOutgoingCall = sender is Models.ICallingHandler;
                            _dialedByProgramm = true;
                            lineListened = true;
                            callStarted = true;
                            if (!_blockNextOutgoingCall && OnVisualCall != null) OnVisualCall(_dataCollection, sender as Window, phoneNumber, Models.Enum.CallDirection.GetDirection(_dataCollection.Configuration, "OUTGOING"));
                            TimeForConnectedPhoneNumbers.Add(phoneNumber, System.DateTime.Now);
                        }
                        // Reached after a dial attempt when the line could not be opened or no
                        // call was started.
                        if ((!callStarted || !lineListened) && OnVisualCallError != null) OnVisualCallError(Owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("TapiLineNotAvailable"));
                    }
                    else
                    {
                        if (OnVisualCallError != null) OnVisualCallError(Owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("TapiLineUsed"));
                    }
                }
                else
                {
                    // An unreachable phone system resets the counter, so the next attempt is not
                    // refused as line in use once the system answers again.
                    ActualLineOpenedCallCounter = 0;
                    if (OnVisualCallError != null) OnVisualCallError(Owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("TapiLineNotAvailable"));
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
            return callStarted;
        }

        /// <summary>
        /// Disconnects and forgets the held call; the counter is lowered only by the disconnect
        /// event that follows.
        /// </summary>
        public void HangUp(object sender)
        {
            try
            {
                if (ActualCall != null)
                {
                    ActualCall.Disconnect();
                    ActualCall = null;
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
        #endregion
        #endregion
    }
}
