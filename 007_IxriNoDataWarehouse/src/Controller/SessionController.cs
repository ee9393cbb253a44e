/*
 * Tracks server-side sessions in the sys_session table and keeps a local copy of one session in a
 * file. Opening a session inserts a row with a creation time taken from the database server and an
 * expiry twelve hours later. UpdateSession pushes both DateChanged and the expiry forward, and
 * DestroySession stamps Closed and removes that session's LOCK entries from synchronizinglog. The
 * activity queries treat a session as live only if DateChanged lies within the last five minutes
 * of server time, so a session must be updated more often than that to stay listed. Every query
 * runs through the client's QueueDbCommand with a callback that binds parameters and reads results
 * into local variables captured by the callback.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Verwaltet eine Eins-zu-eins Session auf Serverseite in der Datenbank
    /// </summary>
    public class SessionController
    {
        /// <summary>
        /// Shared by SerializeSession and SerializeRestartingMetaInformation so that only one
        /// thread writes a file through them at a time; DeserializeSession does not take it.
        /// </summary>
        private static object locker = new object { };

        /// <summary>
        /// Prüft, ob aktuell eine neue Session gestartet werden kann
        /// </summary>
        public static bool NewSessionIsPossible(Database client)
        {
            // In Testumgebung Limit for sessions deactivated
            if(Synchronizing.SynchronizingLogDataAccessObject.TESTMODE)
            {
                return true;
            }

            // The limit is read before counting. If sys_settings has no row, or the callback reads
            // none, the limit stays 0 and no session is possible outside test mode.
            int maxAllowedSessions = GetMaxAllowedSessions(client);
            int count = 0;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // A session counts as active when it has not expired by the database clock and is not
            // closed. Expire is set twelve hours ahead on open and on every update.
            builder.Append("SELECT COUNT(*) AS COUNT FROM sys_session WHERE Expire > CURRENT_TIMESTAMP AND Closed IS NULL;");     // alle aktiven Sessions
            client.QueueDbCommand(builder.ToString(), (command) => 
            {
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        count = Convert.ToInt32(reader["COUNT"]);
                    }
                }
            });

            // The comparison is strictly less than. With a limit of 5 and 4 active sessions a
            // fifth may open; with 5 active it may not.
            return count < maxAllowedSessions;
        }

        /// <summary>
        /// Prüft, ob die aktuelle Session zu der Datenbank gehört
        /// </summary>
        public static bool OpenSessionBelongsToDatabase(Database client, Models.Config.Session session)
        {
            int count = 0;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Counts only open rows with this Id, so a closed session or an Id absent from this
            // database yields 0.
            builder.Append("SELECT COUNT(*) AS COUNT FROM sys_session WHERE Id = @id AND Closed IS NULL;");
            client.QueueDbCommand(builder.ToString(), (command) => {
                command.Parameters.Add(client.CreateParameter("@id", session.Id));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        count = Convert.ToInt32(reader["COUNT"]);
                    }
                }
            });

            // Only a single matching row counts as belonging; 0 or more than one returns false.
            return count == 1;
        }

        /// <summary>
        /// Gibt zurück, wieviel Sessions auf einem Database-Client laufen dürfen
        /// </summary>
        private static int GetMaxAllowedSessions(Database client)
        {
            int count = 0;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Takes column D of the first settings row. LIMIT 1 without ORDER BY leaves the choice
            // of row to the database when several exist.
            builder.Append("SELECT D FROM sys_settings LIMIT 1;");
            client.QueueDbCommand(builder.ToString(), (command) =>
            {
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Convert.ToInt32 throws on a DBNull value in D, so a row with no value
                        // there fails instead of yielding 0.
                        count = Convert.ToInt32(reader["D"]);
                    }
                }
            });

            return count;
        }

        /// <summary>
        /// Öffnet eine Session für einen Benutzer im mobileClient
        /// </summary>
        public static Models.Config.Session OpenNewMobileSession(Database client, Models.Storable.PersonUser user)
        {
            DateTime created = Synchronizing.SynchronizingLogDataAccessObject.GetServerTime(client);
            // Server time keeps expiry consistent with the CURRENT_TIMESTAMP checks; a session
            // created at 08:00 expires at 20:00.
            DateTime expire = created.AddHours(12);
            // Nothing is written to sys_session here. The mobile session carries Id 0 and
            // configuration "0", and its Created comes from the local clock while Expired is based
            // on server time.
            return new Models.Config.Session()
            {
                Id = 0,
                ConfigurationId = "0",                
                User = user,
                Expired = expire,
                Created = DateTime.Now
            };
        }

        /// <summary>
        /// Öffnet eine Session for einen Computer, der die Finalversion von Ixrino verwendet
        /// </summary>
        public static Models.Config.Session OpenNewSession(Database client, Models.Storable.PersonUser user, string configurationId)
        {
            Models.Config.Session session = null;
            // Database server time is used so that Created and Expire compare consistently with
            // the CURRENT_TIMESTAMP filters in other queries.
            DateTime created = Synchronizing.SynchronizingLogDataAccessObject.GetServerTime(client);
            DateTime expire = created.AddHours(12);
            
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("INSERT INTO sys_session( PersonHashcode, Created, Expire ) VALUES ( @user, @created, @expire );");
            // The insert leaves Id to the database; the select in the same callback reads it back.
            client.QueueDbCommand(builder.ToString(), (command) =>
            {
                command.Parameters.Add(client.CreateParameter("@user", user.Hashcode));
                // Both timestamps are formatted to whole seconds. The identical created string is
                // reused in the select below so that the new row matches exactly.
                command.Parameters.Add(client.CreateParameter("@created", created.ToString("yyyy-MM-dd HH:mm:ss"))); ;
                command.Parameters.Add(client.CreateParameter("@expire", expire.ToString("yyyy-MM-dd HH:mm:ss")));
                command.ExecuteNonQuery();

                builder = new System.Text.StringBuilder();
                builder.Append("SELECT Id FROM sys_session WHERE PersonHashcode = @user AND Created = @created;");
                command = null;
                // A fresh command is built for the select. The parameters bound to the insert
                // command are not carried over, so both are added again.
                command = client.CreateCommand(builder.ToString());
                command.Parameters.Add(client.CreateParameter("@user", user.Hashcode));
                command.Parameters.Add(client.CreateParameter("@created", created.ToString("yyyy-MM-dd HH:mm:ss")));
                using (IDataReader reader = command.ExecuteReader())
                {
                    // If several rows share this person and second, the last one read wins. If
                    // none match, session stays null and the method returns null.
                    while (reader.Read())
                    {
                        session = new Models.Config.Session();
                        session.Id = Convert.ToInt32(reader["Id"]);
                        session.ConfigurationId = configurationId;
                        session.User = user;
                        session.Expired = expire;
                        session.Created = DateTime.Now;
                    }
                }
            });

            return session;
        }

        /// <summary>
        /// Aktualisiert den Wert Changed der aktuellen Session
        /// </summary>
        public static void UpdateSession(Database client, Models.Config.Session session)
        {
            // Null arguments throw, naming the client first when both are null.
            if (client == null || session == null)
                throw new Exception(string.Format("cannot update session: {0} is null", client == null ? "client" : "session"));

            // Server time comes from DataCollection.CurrentInstance, not from the client passed
            // in. The update moves DateChanged to now and Expire to now plus twelve hours, which
            // keeps the session inside the five-minute activity window and the active-count query.
            DateTime changed = Synchronizing.SynchronizingLogDataAccessObject.GetServerTime(DataCollection.CurrentInstance);
            DateTime expire = changed.AddHours(12);
            string sqlstring = "UPDATE sys_session SET DateChanged = @changed, Expire = @expire WHERE Id = @sessionId;";
            client.QueueDbCommand(sqlstring, (command) => 
            {                
                command.Parameters.Add(client.CreateParameter("@changed", changed.ToString("yyyy-MM-dd HH:mm:ss")));
                command.Parameters.Add(client.CreateParameter("@expire", expire.ToString("yyyy-MM-dd HH:mm:ss")));
                command.Parameters.Add(client.CreateParameter("@sessionId", session.Id));
                command.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Gibt den Zeitpunkt zurück, der für die Filterung der Sessions verwendet wird
        /// (Sessions, die hier nicht mehr enthalten sind, werden nicht mehr geprüft)
        /// </summary>
        private static DateTime GetFilterDateTime()
        {
            // The cutoff is five minutes before server time. At 10:00 it is 09:55, so a session
            // last changed at 09:56 is listed and one changed at 09:54 is not.
            return Synchronizing.SynchronizingLogDataAccessObject.GetServerTime(DataCollection.CurrentInstance).AddMinutes(-5);
        }

        /// <summary>
        /// Gibt alle aktiven Sessions in der Datenbank aus
        /// </summary>
        public static Models.Config.Session[] GetActiveSessions(Database client)
        {
            // A null client yields an empty array rather than an exception.
            if (client == null)
                return new Models.Config.Session[0];

            List<Models.Config.Session> sessions = new List<Models.Config.Session>();
            
            // es werden nur Sessions zurückgegeben, die maximal 5 Minuten nicht aktualisiert sind
            DateTime filter = GetFilterDateTime();
            // Filters on DateChanged alone, and rows whose DateChanged is NULL never satisfy the
            // comparison. Only Id is filled in each returned session.
            client.QueueDbCommand("SELECT Id FROM sys_session WHERE DateChanged > @filter;", (command) =>
            {
                command.Parameters.Add(client.CreateParameter("@filter", filter.ToString("yyyy-MM-dd HH:mm:ss")));
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Models.Config.Session session = new Models.Config.Session();
                        session.Id = Convert.ToInt32(reader["Id"]);
                        sessions.Add(session);
                    }
                }
            });

            return sessions.ToArray();
        }
        
        /// <summary>
        /// Gibt alle aktiven Sessions in der Datenbank aus
        /// </summary>
        public static List<Models.Config.Session> GetFullActiveSessions(Database client)
        {
            if (client == null)
                return new List<Models.Config.Session>();

            List<Models.Config.Session> sessions = new List<Models.Config.Session>();

            // es werden nur Sessions zurückgegeben, die maximal 5 Minuten nicht aktualisiert sind
            DateTime filter = GetFilterDateTime();
            // Unlike GetActiveSessions, this also excludes closed rows and fills every session
            // field from the row.
            client.QueueDbCommand("SELECT * FROM sys_session WHERE DateChanged > @filter AND Closed IS NULL;", (command) =>
            {
                command.Parameters.Add(client.CreateParameter("@filter", filter.ToString("yyyy-MM-dd HH:mm:ss")));
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Models.Config.Session session = new Models.Config.Session();
                        session.Id = ReaderConversion.ToInt32(reader, "Id");
                        session.Created = ReaderConversion.ToNullableDateTime(reader, "Created");
                        session.Changed = ReaderConversion.ToNullableDateTime(reader, "DateChanged");
                        session.Closed = ReaderConversion.ToNullableDateTime(reader, "Closed");
                        session.Expired = ReaderConversion.ToNullableDateTime(reader, "Expire");
                        // The user is resolved from PersonHashcode through
                        // DataCollection.CurrentInstance, not through the client being queried.
                        session.User = DataCollection.CurrentInstance.GetPersonUser(ReaderConversion.ToString(reader, "PersonHashcode"));
                        sessions.Add(session);
                    }
                }
            });
            
            return sessions;
        }

        /// <summary>
        /// Schließt eine Session in der Datenbank
        /// </summary>
        public static void DestroySession(Database client, Models.Config.Session session)
        {
            // A null session returns at once, before any database or file work.
            if (session == null)
                return;

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("UPDATE sys_session SET Closed = CURRENT_TIMESTAMP WHERE Id = @sessionId;");
            // Removes LOCK entries whose User text ends with the session marker; for example, Id
            // 42 gives the pattern %(SESSION-ID 42). Both statements run in the single command
            // below, which binds @sessionId for the first.
            builder.AppendFormat("DELETE FROM synchronizinglog WHERE User LIKE \"%(SESSION-ID {0})\" AND Action = \"LOCK\";", session.Id);
            client.QueueDbCommand(builder.ToString(), (command) =>
            {
                command.Parameters.Add(client.CreateParameter("@sessionId", session.Id));
                command.ExecuteNonQuery();
            });
            
            // The local session file is deleted whichever session was closed.
            if (File.Exists(Models.AppDataFiles.SESSION_FILE_PATH))
            {
                System.IO.File.Delete(Models.AppDataFiles.SESSION_FILE_PATH);
            }
        }

        public static void SerializeSession(Models.Config.Session session, string filePath)
        {
            lock (locker)
            {
                // FileMode.Create truncates an existing file, and FileShare.None blocks other
                // opens while writing.
                IFormatter formatter = new BinaryFormatter();
                using (Stream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    formatter.Serialize(stream, session);
                }
            }
        }

        public static Models.Config.Session DeserializeSession(string filePath)
        {
            Models.Config.Session session = null;
            IFormatter formatter = new BinaryFormatter();
            // FileShare.Read lets other readers open the file at the same time; a missing file
            // throws FileNotFoundException.
            using (Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                session = (Models.Config.Session)formatter.Deserialize(stream);

                stream.Close();
            }

            return session;
        }

        /// <summary>
        /// Serializes metainformations that signals that ixrino is being restarted
        /// </summary>
        /// <param name="filePath"></param>
        public static void SerializeRestartingMetaInformation(string filePath)
        {
            lock (locker)
            {
                // File.CreateText overwrites any existing file at that path with the one-line
                // marker.
                using (TextWriter tw = File.CreateText(filePath))
                {
                    tw.WriteLine("Ixrino is restarting.");
                }
            }
        }

        /// <summary>
        /// Prüft, ob die aktuell verbundene Datenbank zum aktuellen Account gehört
        /// </summary>
        public static bool DatabaseBelongsToAccount(Database client, string masterKey)
        {
            int count = 0;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Matches the master key against column A of sys_settings.
            builder.Append("SELECT COUNT(*) AS COUNT FROM sys_settings WHERE A = @masterKey;");
            client.QueueDbCommand(builder.ToString(), (command) => {
                command.Parameters.Add(client.CreateParameter("@masterKey", masterKey));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        count = Convert.ToInt32(reader["COUNT"]);
                    }
                }
            });

            // True only when exactly one settings row holds the key; none or several give false.
            return count == 1;
        }
    }
}
