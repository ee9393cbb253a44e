/*
 * Provides the scaffolding for scheduled-task tests. StmLogin signs in a user with full rights on
 * the shared DataWarehouse fixture and puts the previous user, session and configuration user back
 * on Dispose; its first construction in a run also stores an SMTP account that points at the
 * static in-test SMTP listener. LineServer accepts TCP connections on a free loopback port and
 * hands each one to Serve on its own task. SmtpListener records the messages it accepts so tests
 * can query them or wait for them, and Pop3Listener serves a mailbox that tests fill through
 * Deliver.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;
using MimeKit;

namespace CyraRex.Tests
{
    /// <summary>
    /// A user logged in for the length of a test, as StartUpController.InitializeDataCollection sets one up
    /// (CurrentUser, Session, Configuration.User), with all rights; the session row is opened past the seat
    /// check (the fixture's session holds the one seat) and closed again at Dispose, which restores what was there before.
    /// Also points the scheduled tasks' SMTP account (settings StmSmtp, StmErrorMail) at the in-test SMTP
    /// listener Smtp, once per run.
    /// </summary>
    public sealed class StmLogin : IDisposable
    {
        /// <summary>
        /// Stored as the scheduled tasks' error-mail address, so tests can wait on Smtp for
        /// messages sent to it.
        /// </summary>
        public const string ErrorMail = "stm-errors@cyrarex.test";
        /// <summary>
        /// One listener for the whole test run; its credentials are the ones written into the
        /// stored SMTP account.
        /// </summary>
        public static readonly SmtpListener Smtp = new SmtpListener("stm-sender", "stm-secret");
        /// <summary>
        /// Guards the one-time setup so that concurrent StmLogin constructions store the account
        /// only once; _stmSmtp stays null until then.
        /// </summary>
        private static readonly object Gate = new object();
        private static Smtp _stmSmtp;

        private readonly DataCollection _dataCollection;
        private readonly PersonUser _previousUser;
        private readonly Session _previousSession;
        private readonly string _previousConfigurationUser;

        public StmLogin(DataWarehouseFixture fixture)
        {
            _dataCollection = fixture.DataCollection;
            lock (Gate)
            {
                if (_stmSmtp == null)
                {
                    // The SMTP account as the settings' SMTP dialog stores it (password encrypted), chosen for scheduled tasks.
                    _stmSmtp = new Smtp { Name = "Scheduler", Host = Smtp.Host, Port = Smtp.Port, User = Smtp.User, Password = Encrypter.EncryptString(Smtp.Password), MailAddress = "scheduler@cyrarex.test", DisplayName = "Scheduler", BccReceiver = string.Empty, IsLoaded = true };
                    // The account is stored before its Hashcode is copied into the settings, and
                    // then the settings are stored with the new account and the error address.
                    StoringProcessor.HandleStorable(_stmSmtp);
                    _dataCollection.Smtps.Add(_stmSmtp);
                    _dataCollection.IxriNoSettings.StmSmtpHashcode = _stmSmtp.Hashcode;
                    _dataCollection.IxriNoSettings.StmErrorMail = ErrorMail;
                    StoringProcessor.HandleStorable(_dataCollection.IxriNoSettings);
                }
            }
            // The user, session and configuration user in place before this login, which Dispose
            // puts back.
            _previousUser = _dataCollection.CurrentUser;
            _previousSession = _dataCollection.Session;
            _previousConfigurationUser = _dataCollection.Configuration.User;

            // A random six-character hex suffix keeps the usernames of separate logins distinct.
            User = new PersonUser { Username = "planner" + Guid.NewGuid().ToString("N").Substring(0, 6), Firstname = "Paula", Lastname = "Planner", Email = "planner@cyrarex.test", IsLoaded = true };
            // A rights bitmask with every position set, which grants all rights.
            User.CombinedRightsBitMask = new string('1', 4096);
            // The session is opened through the fixture's client under the fixture's configuration
            // identifier.
            Session = SessionController.OpenNewSession(fixture.Client, User, fixture.Configuration.Identifier);
            _dataCollection.CurrentUser = User;
            // The configuration user reads as the username followed by the session id, e.g.
            // "planner1a2b3c (SESSION-ID 7)".
            _dataCollection.Configuration.User = string.Format("{0} (SESSION-ID {1})", User.Username, Session.Id);
            _dataCollection.Session = Session;
        }

        public PersonUser User { get; }
        public Session Session { get; }

        public void Dispose()
        {
            // Ends the session opened in the constructor before the saved user, session and
            // configuration user are put back.
            SessionController.DestroySession(_dataCollection.Client, Session);
            _dataCollection.CurrentUser = _previousUser;
            _dataCollection.Session = _previousSession;
            _dataCollection.Configuration.User = _previousConfigurationUser;
        }
    }

    /// <summary>
    /// The mail servers 007's jobs talk to, as in-test listeners on 127.0.0.1 (a free port each): SMTP takes
    /// AUTH PLAIN/LOGIN and keeps every message it accepts; POP3 serves a mailbox (USER/PASS, STAT, LIST,
    /// UIDL, RETR, DELE, QUIT), deletions taking effect at QUIT.
    /// </summary>
    public abstract class LineServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system choose a free port; Port reads it back from the bound
        /// endpoint.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

        protected LineServer(string user, string password)
        {
            User = user;
            Password = password;
            _listener.Start();
            // The accept loop runs in the background; its task is discarded and ends when Dispose
            // stops the listener.
            _ = AcceptLoop();
        }

        public string Host => "127.0.0.1";
        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;
        public string User { get; }
        public string Password { get; }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                // Once the listener is stopped, AcceptTcpClientAsync throws and the loop returns,
                // which ends the server.
                try { client = await _listener.AcceptTcpClientAsync(); }
                catch { return; }
                // Each connection is served on its own task, so several clients can talk at once;
                // for that reason the subclasses lock their shared lists.
                _ = Task.Run(() =>
                {
                    using (client)
                    using (var stream = client.GetStream())
                    {
                        // Latin-1 maps each byte to one character and back, so message bytes pass
                        // through the text reader and writer unchanged.
                        var reader = new StreamReader(stream, Encoding.Latin1);
                        // Replies end in CRLF, as the mail protocols require, and AutoFlush sends
                        // each reply before the next client line is read.
                        var writer = new StreamWriter(stream, Encoding.Latin1) { NewLine = "\r\n", AutoFlush = true };
                        // A client that drops the connection ends its session quietly instead of
                        // faulting the task.
                        try { Serve(reader, writer); } catch (IOException) { }
                    }
                });
            }
        }

        protected abstract void Serve(StreamReader reader, StreamWriter writer);

        /// <summary>
        /// Returns the text after the first space, or empty when there is none: "USER bob" gives
        /// "bob", and "STAT" gives an empty string.
        /// </summary>
        protected static string Arg(string line) => line.Contains(' ') ? line.Substring(line.IndexOf(' ') + 1) : string.Empty;
        /// <summary>
        /// Decodes a base64 answer from an AUTH exchange as UTF-8 text.
        /// </summary>
        protected static string B64(string value) => Encoding.UTF8.GetString(Convert.FromBase64String(value));

        /// <summary>
        /// Stopping the listener also ends AcceptLoop; connections that are already open keep
        /// running until their client leaves.
        /// </summary>
        public void Dispose() => _listener.Stop();
    }

    public sealed class SmtpListener : LineServer
    {
        /// <summary>
        /// Messages from all connections; every access is locked because sessions run on separate
        /// tasks.
        /// </summary>
        private readonly List<MimeMessage> _received = new List<MimeMessage>();

        public SmtpListener(string user, string password) : base(user, password) { }

        /// <summary>Messages accepted so far that went to the given address (To, Cc or Bcc envelope).</summary>
        public List<MimeMessage> To(string address)
        {
            lock (_received)
            {
                // Matches against the recorded envelope recipients, ignoring case, so receivers
                // that appear only in the envelope, such as Bcc, are found too.
                return _received.Where(m => m.Headers["X-Envelope-To"].Split(',').Contains(address, StringComparer.OrdinalIgnoreCase)).ToList();
            }
        }

        /// <summary>Waits (briefly) for a message to the address beyond the ones already received; null if none comes.</summary>
        public MimeMessage WaitFor(string address, int alreadyReceived = 0, int timeoutMilliseconds = 5000)
        {
            // Polls every 20 ms until the deadline; alreadyReceived skips earlier matches, so with
            // a value of 1 the second message to the address is returned.
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (DateTime.UtcNow < end)
            {
                var found = To(address).Skip(alreadyReceived).FirstOrDefault();
                if (found != null) return found;
                Thread.Sleep(20);
            }
            return null;
        }

        protected override void Serve(StreamReader reader, StreamWriter writer)
        {
            writer.WriteLine("220 localhost ESMTP");
            // Recipients of the current transaction on this connection; MAIL clears them and DATA
            // stores them with the message.
            var recipients = new List<string>();
            bool authenticated = false;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Commands are matched on their first word, ignoring case.
                var verb = line.Split(' ')[0].ToUpperInvariant();
                switch (verb)
                {
                    case "EHLO":
                        // A dash marks a continued EHLO reply; the last line, which has no dash,
                        // ends the list, and the middle line advertises the two AUTH mechanisms.
                        writer.WriteLine("250-localhost");
                        writer.WriteLine("250-AUTH PLAIN LOGIN");
                        writer.WriteLine("250 8BITMIME");
                        break;
                    case "HELO":
                        writer.WriteLine("250 localhost");
                        break;
                    case "AUTH":
                        var parts = line.Split(' ');
                        string user, password;
                        if (parts[1].Equals("PLAIN", StringComparison.OrdinalIgnoreCase))
                        {
                            // The PLAIN token may follow on the AUTH line itself or, after an
                            // empty 334 challenge, on the next line.
                            string token = parts.Length > 2 ? parts[2] : null;
                            if (token == null) { writer.WriteLine("334 "); token = reader.ReadLine(); }
                            // A PLAIN token holds an authorization identity, a user and a password
                            // separated by NUL, so the user is field 1 and the password field 2.
                            var fields = B64(token).Split('\0');
                            user = fields[1];
                            password = fields[2];
                        }
                        else
                        {
                            // LOGIN asks for the user and then the password in two challenges;
                            // each is answered on its own line in base64.
                            writer.WriteLine("334 VXNlcm5hbWU6");
                            user = B64(reader.ReadLine());
                            writer.WriteLine("334 UGFzc3dvcmQ6");
                            password = B64(reader.ReadLine());
                        }
                        // Each AUTH replaces the previous outcome, so a failed retry leaves the
                        // connection unauthenticated.
                        authenticated = user == User && password == Password;
                        writer.WriteLine(authenticated ? "235 2.7.0 Authentication successful" : "535 5.7.8 Authentication credentials invalid");
                        break;
                    case "MAIL":
                        recipients.Clear();
                        // MAIL starts a new transaction by clearing the recipients, and is
                        // answered with 530 unless authentication has succeeded.
                        writer.WriteLine(authenticated ? "250 OK" : "530 5.7.0 Authentication required");
                        break;
                    case "RCPT":
                        recipients.Add(Arg(line).Substring(3).Trim().Trim('<', '>'));
                        writer.WriteLine("250 OK");
                        break;
                    case "DATA":
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var data = new StringBuilder();
                        string dataLine;
                        // Reads until the line that holds a single dot, which ends the message.
                        while ((dataLine = reader.ReadLine()) != null && dataLine != ".")
                        {
                            // Undoes dot-stuffing, so a line sent as "..x" is stored as ".x"; each
                            // line gets its CRLF back.
                            data.Append(dataLine.StartsWith("..") ? dataLine.Substring(1) : dataLine).Append("\r\n");
                        }
                        var message = MimeMessage.Load(new MemoryStream(Encoding.Latin1.GetBytes(data.ToString())));
                        // The envelope recipients are kept in a header of the stored message,
                        // which To and WaitFor search.
                        message.Headers.Add("X-Envelope-To", string.Join(",", recipients));
                        lock (_received) { _received.Add(message); }
                        writer.WriteLine("250 OK queued");
                        break;
                    case "QUIT":
                        writer.WriteLine("221 Bye");
                        return;
                    default:
                        // Any other command, such as RSET or NOOP, is simply acknowledged.
                        writer.WriteLine("250 OK");
                        break;
                }
            }
        }
    }

    public sealed class Pop3Listener : LineServer
    {
        /// <summary>
        /// Each message as its raw bytes, in delivery order.
        /// </summary>
        private readonly List<byte[]> _mailbox = new List<byte[]>();

        public Pop3Listener(string user, string password) : base(user, password) { }

        public void Deliver(MimeMessage message)
        {
            // Serializes the message so that RETR can send its exact bytes and LIST and STAT can
            // report their sizes.
            using var stream = new MemoryStream();
            message.WriteTo(stream);
            lock (_mailbox) { _mailbox.Add(stream.ToArray()); }
        }

        public int Count { get { lock (_mailbox) { return _mailbox.Count; } } }

        protected override void Serve(StreamReader reader, StreamWriter writer)
        {
            writer.WriteLine("+OK POP3 ready");
            var deleted = new HashSet<int>();
            string user = null;
            bool authenticated = false;
            byte[][] box;
            // A snapshot taken when the connection starts fixes the message numbers for this
            // session; messages delivered afterwards show up only in a later session.
            lock (_mailbox) { box = _mailbox.ToArray(); }
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var verb = line.Split(' ')[0].ToUpperInvariant();
                // The numeric argument, or 0 when it is missing or not a number. A number is valid
                // only if it lies in 1..box.Length and is not yet deleted; with three messages,
                // "RETR 4" is refused, and so is "RETR 2" once message 2 is deleted.
                int number = int.TryParse(Arg(line), out var n) ? n : 0;
                bool valid = number >= 1 && number <= box.Length && !deleted.Contains(number);
                switch (verb)
                {
                    case "CAPA":
                        writer.WriteLine("+OK");
                        writer.WriteLine("USER");
                        writer.WriteLine("UIDL");
                        writer.WriteLine(".");
                        break;
                    case "USER":
                        user = Arg(line);
                        writer.WriteLine("+OK");
                        break;
                    case "PASS":
                        // Checks the name from the earlier USER command together with this
                        // password.
                        authenticated = user == User && Arg(line) == Password;
                        writer.WriteLine(authenticated ? "+OK" : "-ERR invalid credentials");
                        break;
                    case "STAT":
                        // The count, and the total size in octets, of the messages not marked
                        // deleted.
                        var live = Enumerable.Range(1, box.Length).Where(i => !deleted.Contains(i)).ToList();
                        writer.WriteLine($"+OK {live.Count} {live.Sum(i => box[i - 1].Length)}");
                        break;
                    case "LIST":
                    case "UIDL":
                        // With a message number, one line answers for that message; without one, a
                        // multi-line list of all undeleted messages follows, ending in a dot.
                        if (number > 0)
                        {
                            // LIST reports the message size; UIDL reports an id formed from the
                            // number, e.g. "uid3".
                            writer.WriteLine(valid ? $"+OK {number} {(verb == "LIST" ? box[number - 1].Length.ToString() : "uid" + number)}" : "-ERR no such message");
                            break;
                        }
                        writer.WriteLine("+OK");
                        foreach (var i in Enumerable.Range(1, box.Length).Where(i => !deleted.Contains(i)))
                        {
                            writer.WriteLine($"{i} {(verb == "LIST" ? box[i - 1].Length.ToString() : "uid" + i)}");
                        }
                        writer.WriteLine(".");
                        break;
                    case "RETR":
                        if (!valid) { writer.WriteLine("-ERR no such message"); break; }
                        writer.WriteLine($"+OK {box[number - 1].Length} octets");
                        // The message is split into lines on LF after CRLF is normalized, and
                        // lines that start with a dot are dot-stuffed so the closing dot stays
                        // unambiguous; WriteLine adds the CRLF back.
                        foreach (var messageLine in Encoding.Latin1.GetString(box[number - 1]).Replace("\r\n", "\n").Split('\n'))
                        {
                            writer.WriteLine(messageLine.StartsWith(".") ? "." + messageLine : messageLine);
                        }
                        writer.WriteLine(".");
                        break;
                    case "DELE":
                        if (!valid) { writer.WriteLine("-ERR no such message"); break; }
                        // Deletion is only marked here: the message stays in the shared mailbox
                        // until QUIT, and a connection that ends without QUIT deletes nothing.
                        deleted.Add(number);
                        writer.WriteLine("+OK deleted");
                        break;
                    case "QUIT":
                        lock (_mailbox)
                        {
                            // Removes the snapshot's arrays by reference, so only the marked
                            // messages are dropped and messages delivered during the session are
                            // kept.
                            foreach (var message in deleted.Select(i => box[i - 1]))
                            {
                                _mailbox.Remove(message);
                            }
                        }
                        writer.WriteLine("+OK Bye");
                        return;
                    default:
                        // Other commands get +OK once the session is authenticated; NOOP is
                        // accepted at any time.
                        writer.WriteLine(authenticated || verb == "NOOP" ? "+OK" : "-ERR unknown command");
                        break;
                }
            }
        }
    }
}
