/*
 * Wraps a ClientSelectionUserControl to edit which clients a person user is linked to, passing
 * setup, read-only state and the starting list through to it. IsValid requires at least one
 * selected client. Save turns the inner control's two lists into link records: links to removed
 * clients are flagged deleted, stored and dropped from the shared collection and the user, while
 * new links are built for selected clients the user is not yet linked to. Initialize must precede
 * IsValid, which reads the stored data collection.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    public partial class PersonHandlerClientSelectionUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        public PersonHandlerClientSelectionUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes form.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            ClientSelectionUserControl.Initialize(owner, dataCollection);
        }

        public void AugmentForm(PersonUser personUser)
        {
            // The starting list comes from ClientController; if it is null, the inner control
            // keeps its current list.
            ClientSelectionUserControl.AugmentForm(ClientController.GetClientsByPersonUser(personUser));
                
        }

        /// <summary>
        /// Sets the Details to ReadOnly to block every possible way to edit the pages.
        /// </summary>
        /// <param name="isReadOnly"></param>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            ClientSelectionUserControl.EnableReadOnlyForm(isReadOnly);
        }

        /// <summary>
        /// Returns true if the entry can be saved.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool IsValid(ref string errorMessage)
        {
            // Messages are appended after any text the caller already put in errorMessage, so
            // several sub-controls can collect into one message.
            var result = true;
            var stringBuilder = new StringBuilder();

            if (ClientSelectionUserControl.SelectedClients == null || ClientSelectionUserControl.SelectedClients.Count < 1)
            {
                result = false;
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageAtLeastOneClient"));
            }

            errorMessage = errorMessage + stringBuilder.ToString();
            return result;
        }

        /// <summary>
        /// Initiates the saving process of this sub-control
        /// </summary>
        public bool Save(PersonUser personUser)
        {
            // Selected clients that have no existing link to this user; already linked clients are
            // skipped, so they get no second link.
            var newClients = ClientSelectionUserControl.SelectedClients.Where(c => !personUser.PersonClients.Any(p => p.Client == c)).ToList();
            var removedClients = ClientSelectionUserControl.RemovedClients;
            var changesMade = false;
            // ToList snapshots the matches so the loop can remove them from
            // personUser.PersonClients without changing the sequence it is iterating.
            foreach (var puc in personUser.PersonClients.Where(p => removedClients.Any(c => c == p.Client)).ToList())
            {
                // The flag is set before storing so the stored record carries the deletion.
                puc.IsDeleted = true;
                StoringProcessor.HandleStorable(puc);
                DataCollection.CurrentInstance.PersonClients.Remove(puc);
                personUser.PersonClients.Remove(puc);
                changesMade = true;
            }

            foreach (var client in newClients)
            {
                // Each new link points to both sides and is added to the shared collection and to
                // the user, mirroring the removal steps above.
                var puc = new PersonClient
                {
                    Client = client,
                    Person = personUser,
                    IsLoaded = true
                };
                StoringProcessor.HandleStorable(puc);
                DataCollection.CurrentInstance.PersonClients.Add(puc);
                personUser.PersonClients.Add(puc);
                changesMade = true;
            }

            // False when neither list produced a change, for example when the only removed client
            // was never linked to this user.
            return changesMade;
        }
    }
}
