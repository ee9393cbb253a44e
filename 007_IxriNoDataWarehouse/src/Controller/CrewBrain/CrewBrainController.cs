using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.CrewBrain
{
    /// <summary>
    /// Diese Controllerklasse implementiert Funktionen zur Anbindung von IxriNo an den Webdienst CrewBrain.
    /// </summary>
    public class CrewBrainController
    {
        /// <summary>
        /// Pushes the process to the crew-planning service only when the integration is switched
        /// on, a URL is set, the process has working days and it is an offer or a confirmation. Any
        /// exception is logged and swallowed, so a failed push never reaches the caller.
        /// </summary>
        public static void PushProcess(DataCollection dataCollection, Process process)
        {
            try
            {
                if (process != null
                    && dataCollection.IxriNoSettings.CrewBrainActivated
                    && !string.IsNullOrEmpty(dataCollection.IxriNoSettings.CrewBrainUrl)
                    && process.HasWorkingDays
                    && process.ProcessVariation.In(ProcessVariation.Offer, ProcessVariation.Confirmation))
                {
                    // An empty id means no matching offer/confirmation case, and then nothing is
                    // sent.
                    string fremdId = GetFremdId(process);

                    if (!string.IsNullOrEmpty(fremdId))
                    {
                        Projekt projekt = CreateCrewBrainProject(dataCollection, process, fremdId);

                        JsonController jsonController = new JsonController();

                        string json = jsonController.ConvertToJson(projekt);

                        string apiUrl = GetApiUrlProjekt(dataCollection, fremdId);

                        string userName = dataCollection.IxriNoSettings.CrewBrainUsername;
                        string password = Encrypter.DecryptString(dataCollection.IxriNoSettings.CrewBrainPassword);

                        // The PUT runs first so the project exists under this FremdID before a
                        // cancellation is sent for it.
                        jsonController.ExportJson(json, apiUrl, userName, password, method: "PUT");

                        // Abgesagt is only set for a future project that is archived, cancelled or
                        // deleted; such a project is then removed with DELETE after the update.
                        if (projekt.Abgesagt.HasValue)
                        {
                            jsonController.ExportJson(json, apiUrl, userName, password, method: "DELETE");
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
        /// Das Projekt von Ixrino soll keine doppelten Einträge in der Projekt-Datenbank von CrewBrain erzeugen.
        /// Deswegen muss eine FremdId für die Projekte im Zielsystem vergeben werden.
        /// Die FremdId wird aus Process Root Process Hashcode erstellt.
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        private static string GetFremdId(Process process)
        {
            string fremdId = "";
            // An offer with no root keeps its own hashcode. A confirmation derived from an offer
            // reuses the offer's hashcode, so both map to the same remote project instead of
            // creating a duplicate.
            if (process.ProcessVariation == ProcessVariation.Offer
                && string.IsNullOrEmpty(process.RootProcessHashcode))
            {
                fremdId = process.Hashcode;
            }
            else if (process.ProcessVariation == ProcessVariation.Confirmation
                && !string.IsNullOrEmpty(process.RootProcessHashcode))
            {
                Process rootProcess = process.SourceProcess;
                
                if (rootProcess != null && rootProcess.ProcessVariation == ProcessVariation.Offer)
                {
                    fremdId = rootProcess.Hashcode;
                }
                else
                {
                    // A confirmation whose source is missing or is not an offer falls back to its
                    // own hashcode.
                    fremdId = process.Hashcode;
                }
            }

            // Stays empty for an offer that has a root, or a confirmation without one.
            return fremdId;
        }

        /// <summary>
        /// Die Methode erzeugt ein Projekt nach dem Schema, in dem CrewBrain auf Projekt-Daten zugreift.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="process"></param>
        /// <param name="fremdId"></param>
        /// <returns></returns>
        private static Projekt CreateCrewBrainProject(DataCollection dataCollection, Process process, string fremdId)
        {
            Projekt projekt = new Projekt();
            projekt.Fremdsystem = "Ixrino";
            projekt.FremdID = fremdId;
            projekt.Titel = process.EventName;
            if (process.ProcessVariation == ProcessVariation.Offer)
            {
                // Status 6: Antrag
                projekt.Status = 6;
            }
            else if (process.ProcessVariation == ProcessVariation.Confirmation)
            {
                // Status 3: Aktuell
                projekt.Status = 3;
            }

            // A missing or non-numeric setting parses to 0, and then no type is sent.
            int.TryParse(dataCollection.IxriNoSettings.CrewBrainProjectTypeId, out int projectTypeId);
            // The type is sent only for processes that are not yet stored, so it is set once and
            // not overwritten on later pushes.
            if (!process.IsStored && projectTypeId > 0)
            {
                // die CrewBrain-Projekt-Art wird nur im Quellsystem gesetzt
                projekt.Typ = new Typ();
                projekt.Typ.ID = projectTypeId;
            }
            
            projekt.DatumVon = process.FirstWorkingDay;
            projekt.DatumBis = process.LastWorkingDay;
            // Past projects are never marked cancelled, even if they were archived or deleted.
            if (process.FirstWorkingDay.HasValue
                && process.FirstWorkingDay >= DateTime.Now)
            {
                if (process.IsArchived
                    || process.IsCancelled
                    || process.IsDeleted)
                {
                    projekt.Abgesagt = DateTime.Now;
                }
            }

            return projekt;
        }

        /// <summary>
        /// Die Methode erstellt die Url unter der CrewBrain auf ein bestimmtes Projekt zugreifen kann.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="fremdId"></param>
        /// <returns></returns>
        private static string GetApiUrlProjekt(DataCollection dataCollection, string fremdId)
        {
            StringBuilder sb = new StringBuilder();
            // Trimming slashes avoids a doubled "//" whether or not the configured URL ends with
            // one.
            sb.Append(dataCollection.IxriNoSettings.CrewBrainUrl?.Trim('/'));
            sb.Append("/api/projekt/FremdID:");
            sb.Append(fremdId);

            return sb.ToString();
        }
    }

    public class Projekt
    {
        public string Fremdsystem { get; set; }

        public string FremdID { get; set; }

        public string Titel { get; set; }
        
        /// <summary>
        /// Open 0, First 1, Second 2, Current 3, Fulfilled 4, Continued 5, Application 6
        /// </summary>
        public int Status { get; set; }

        public DateTime? DatumVon { get; set; }

        public DateTime? DatumBis { get; set; }

        public DateTime? Abgesagt { get; set; }

        public Typ Typ { get; set; }

        public Projekt()
        {

        }
    }

    public class Typ
    {
        public int ID { get; set; }
    }
}
