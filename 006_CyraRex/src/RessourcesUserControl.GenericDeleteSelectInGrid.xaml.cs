/*
 * Routes a generic delete request to the delete command of whichever grid is currently shown, and
 * provides public entry points that switch this control to a resource view and select a given
 * entry there. The delete handler compares _currentShownGrid against each known grid and fires the
 * matching type-specific command, logging any exception instead of letting it escape. Each select
 * method first runs that view's change-content command, if it can execute, and then sets the
 * selection on a DataGrid or passes the entry to a child user control's own select method. Two
 * helpers write or clear a translated selected-count text, and CleanUpGarbage forwards cleanup to
 * four child controls in a fixed order.
 */
namespace CyraRex
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Input;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals;

    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {
        #region Methods delete anything
        /// <summary>
        /// Handler for the generic delete command, so one delete action can serve every resource
        /// grid; the actual deletion is left to the command that belongs to the shown grid.
        /// </summary>
        private void CommandDeleteGenericExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The try wraps the whole dispatch, so an exception thrown by any type-specific delete
            // command ends here and is logged rather than propagating back into the routed command
            // system.
            try
            {
                #region general
                // Grids are matched by reference against _currentShownGrid; if it holds none of
                // the listed grids, for example null or a grid with no entry below, no delete
                // command runs and nothing happens.
                if (this._currentShownGrid == GridCrew)
                {
                    // Both arguments are null: no command parameter is passed, and for a routed
                    // command with no explicit target WPF raises it from the element that
                    // currently has keyboard focus, so the crew delete handler must be reachable
                    // from there.
                    CommandDeleteCrew.Execute(null, null);
                }
                if (this._currentShownGrid == GridTransport)
                {
                    CommandDeleteTransport.Execute(null, null);
                }
                if (this._currentShownGrid == GridAgents)
                {
                    CommandDeleteAgent.Execute(null, null);
                }
                if (this._currentShownGrid == GridTransportLicence)
                {
                    CommandDeleteDriverLicence.Execute(null, null);
                }
                if (this._currentShownGrid == GridTransportType)
                {
                    CommandDeleteTransportType.Execute(null, null);
                }
                if (this._currentShownGrid == GridTitle)
                {
                    CommandDeleteTitle.Execute(null, null);
                }
                if (this._currentShownGrid == GridProductionType)
                {
                    CommandDeleteProductionType.Execute(null, null);
                }
                if (this._currentShownGrid == GridArticleGroup)
                {
                    CommandDeleteArticleGroup.Execute(null, null);
                }
                if (this._currentShownGrid == GridTextBlock)
                {
                    CommandDeleteTextBlock.Execute(null, null);
                }
                if (this._currentShownGrid == GridTax)
                {
                    CommandDeleteTax.Execute(null, null);
                }
                if (this._currentShownGrid == GridPayment)
                {
                    CommandDeletePayment.Execute(null, null);
                }
                if (this._currentShownGrid == GridTerms)
                {
                    CommandDeleteTerm.Execute(null, null);
                }
                if (this._currentShownGrid == GridShipping)
                {
                    CommandDeleteShipping.Execute(null, null);
                }
                if (this._currentShownGrid == GridDepreciation)
                {
                    CommandDeleteDepreciation.Execute(null, null);
                }
                if (this._currentShownGrid == GridAccount)
                {
                    CommandDeleteAccount.Execute(null, null);
                }
                if (this._currentShownGrid == GridRentalScale)
                {
                    CommandDeleteRentalScale.Execute(null, null);
                }
                if (this._currentShownGrid == GridProjects)
                {
                    CommandDeleteProject.Execute(null, null);
                }
                if (this._currentShownGrid == GridWarehouse)
                {
                    CommandDeleteWarehouse.Execute(null, null);
                }
                if (this._currentShownGrid == GridWarehouseStoragePlace)
                {
                    CommandDeleteWarehouseStoragePlace.Execute(null, null);
                }
                if (this._currentShownGrid == GridSalutation)
                {
                    CommandDeleteSalutation.Execute(null, null);
                }
                #endregion
            }
            catch (Exception exception)
            {
                // Log is an extension method on Exception; the handler returns normally
                // afterwards, so the user gets no failure result back from this method.
                exception.Log();
            }
        }

        #endregion  
        #region Methods Selecting an entry

        #region Methoden die den Tab umsschalten und einen fertigen Eintrag auswählen - selectxxxxxInGrid
        /// <summary>
        /// Writes the translated "FormSelected" text followed by a space and the count into the
        /// given TextBlock; for example, with a translation of "Selected" and a count of 3 the text
        /// becomes "Selected 3".
        /// </summary>
        private void SetSelectedTextes(System.Windows.Controls.TextBlock textBlock, int count)
        {
            textBlock.Text = string.Format("{0} {1}", this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
        }
        /// <summary>
        /// Clears the selection text to an empty string, the counterpart to SetSelectedTextes.
        /// </summary>
        private void ResetSelectedTextes(System.Windows.Controls.TextBlock textBlock)
        {
            textBlock.Text = "";
        }

        /// <summary>
        /// All the Select methods follow one pattern: switch the visible content first, then set
        /// the selection, so the entry is selected in the view that has just been brought forward.
        /// </summary>
        public void SelectCrewInGrid(Crew crew)
        { 
            // The change-content command runs only when CanExecute returns true; when it does not,
            // the method still goes on to set the grid's selection, even if that grid is not the
            // one on screen.
            if (this.CommandChangeContentCrew.CanExecute(null, null))
            {
                this.CommandChangeContentCrew.Execute(null, null);
            }
            // Selection is set directly on the DataGrid's SelectedItem, so the crew object must be
            // an item of that grid for a row to become selected.
            this.DataGridCrew.SelectedItem = crew;
        }

        public void SelectCrewStatusInGrid(HireStatus hireStatus)
        {
            if (this.CommandChangeContentCrewStatus.CanExecute(null, null))
            {
                this.CommandChangeContentCrewStatus.Execute(null, null);
            }
            // For views hosted in a child user control, selection is delegated to that control's
            // own select method instead of touching a grid here.
            this.HireStatusUserControl.SelectHireStatus(hireStatus);
        }

        public void SelectCrewSkillInGrid(CrewSkill skill)
        {
            if (this.CommandChangeContentCrewSkills.CanExecute(null, null))
            {
                this.CommandChangeContentCrewSkills.Execute(null, null);
            }
            this.SkillsUserControl.SelectCrewSkill(skill);
        }

        public void SelectDriverLicenceInGrid(DriverLicence licence)
        {
            if (this.CommandChangeContentTransportLicence.CanExecute(null, null))
            {
                this.CommandChangeContentTransportLicence.Execute(null, null);
            }
            this.DataGridTransportLicences.SelectedItem = licence;
        }

        public void SelectTransportTypeInGrid(TransportType transportType)
        {
            if (this.CommandChangeContentTransportType.CanExecute(null, null))
            {
                this.CommandChangeContentTransportType.Execute(null, null);
            }
            this.DataGridTransportType.SelectedItem = transportType;
        }

        public void SelectShippingInGrid(Shipping shipping)
        {
            if (this.CommandChangeContentShipping.CanExecute(null, null))
            {
                this.CommandChangeContentShipping.Execute(null, null);
            }
            this.DataGridShipping.SelectedItem = shipping;
        }

        public void SelectPaymentInGrid(Payment payment)
        {
            if (this.CommandChangeContentPayment.CanExecute(null, null))
            {
                this.CommandChangeContentPayment.Execute(null, null);
            }
            this.DataGridPayment.SelectedItem = payment;
        }

        public void SelectTermsInGrid(Terms terms)
        {
            if (this.CommandChangeContentTerms.CanExecute(null, null))
            {
                this.CommandChangeContentTerms.Execute(null, null);
            }
            this.DataGridTerms.SelectedItem = terms;
        }

        public void SelectTaxInGrid(Tax tax)
        {
            if (this.CommandChangeContentTax.CanExecute(null, null))
            {
                this.CommandChangeContentTax.Execute(null, null);
            }
            this.DataGridTax.SelectedItem = tax;
        }

        public void SelectPersonGroupInGrid(PersonGroup personGroup)
        {
            if (this.CommandChangeContentPersonGroup.CanExecute(null, null))
            {
                this.CommandChangeContentPersonGroup.Execute(null, null);
            }
            this.PersonGroupUserControl.SelectPersonGroup(personGroup);
        }

        public void SelectTitleInGrid(Title title)
        {
            if (this.CommandChangeContentTitle.CanExecute(null, null))
            {
                this.CommandChangeContentTitle.Execute(null, null);
            }
            this.DataGridTitles.SelectedItem = title;
        }

        public void SelectTextBlockInGrid(IxriNo.DataWarehouse.Models.Storable.TextBlock textBlock)
        {
            if (this.CommandChangeContentTextBlock.CanExecute(null, null))
            {
                this.CommandChangeContentTextBlock.Execute(null, null);
            }
            this.DataGridTextBlocks.SelectedItem = textBlock;
        }

        /// <summary>
        /// Switches to the article group view and then gives keyboard focus to its tree view
        /// instead of setting a selected item.
        /// </summary>
        public void SelectArticleGroupInTreeView(ArticleGroup articleGroup)
        {
            if (this.CommandChangeContentArticleGroup.CanExecute(null, null))
            {
                this.CommandChangeContentArticleGroup.Execute(null, null);
            }
            // Focus is requested only after the content switch, so it goes to the tree view once
            // its view has been made current.
            this.TreeViewArticleGroup.Focus();
        }

        public void SelectTransportInGrid(Transport transport)
        {
            if (this.CommandChangeContentTransport.CanExecute(null, null))
            {
                this.CommandChangeContentTransport.Execute(null, null);
            }
            this.DataGridTransport.SelectedItem = transport;
        }

        public void SelectPersonUserInGrid(PersonUser personUser)
        {
            
            if (this.CommandChangeContentAgents.CanExecute(null, null))
            {
                this.CommandChangeContentAgents.Execute(null, null);
            }
            this.DataGridAgents.SelectedItem = personUser;
        }

        /// <summary>
        /// Takes no entry; it switches to the agents hierarchy view and then moves keyboard focus
        /// to that view's tree view.
        /// </summary>
        public void SelectAgentsHierarchyInTreeView()
        {
            if (this.CommandChangeContentAgentsHierarchy.CanExecute(null, null))
            {
                this.CommandChangeContentAgentsHierarchy.Execute(null, null);
            }
            this.TreeViewAgentsHierarchy.Focus();
        }

        public void SelectProductionTypeInGrid(ProductionType productionType)
        {
            if (this.CommandChangeContentProductionType.CanExecute(null, null))
            {
                this.CommandChangeContentProductionType.Execute(null, null);
            }
            this.DataGridProductionTypes.SelectedItem = productionType;
        }

        public void SelectDepreciationInGrid(Depreciation depreciation)
        {
            if (this.CommandChangeContentDepreciation.CanExecute(null, null))
            {
                this.CommandChangeContentDepreciation.Execute(null, null);
            }
            this.DataGridDepreciation.SelectedItem = depreciation;
        }

        public void SelectAccountInGrid(Account account)
        {
            if (this.CommandChangeContentAccount.CanExecute(null, null))
            {
                this.CommandChangeContentAccount.Execute(null, null);
            }
            this.DataGridAccount.SelectedItem = account;
        }

        /// <summary>
        /// Rental scales are shown by running CommandChangeContentDayFactor, and the selection is
        /// then set on DataGridRentalScale.
        /// </summary>
        public void SelectRentalScaleInGrid(RentalScale rentalScale)
        {
            if (this.CommandChangeContentDayFactor.CanExecute(null, null))
            {
                this.CommandChangeContentDayFactor.Execute(null, null);
            }
            this.DataGridRentalScale.SelectedItem = rentalScale;
        }

        public void SelectProjectInGrid(Project project)
        {
            if (this.CommandChangeContentProject.CanExecute(null, null))
            {
                this.CommandChangeContentProject.Execute(null, null);
            }
            this.DataGridProjects.SelectedItem = project;
        }

        /// <summary>
        /// Like the other child-control cases, the zip code is handed to ZipCodeUserControl after
        /// the switch, so how it is found and highlighted is decided by that control.
        /// </summary>
        public void SelectZipCodeInGrid(ZipCode zipCode)
        {
            if (this.CommandChangeContentZipCode.CanExecute(null, null))
            {
                this.CommandChangeContentZipCode.Execute(null, null);
            }
            this.ZipCodeUserControl.SelectZipCode(zipCode);
        }

        public void SelectTextBlockGroupInGrid(TextBlockGroup textBlockGroup)
        {
            if (this.CommandChangeContentTextBlockGroup.CanExecute(null, null))
            {
                this.CommandChangeContentTextBlockGroup.Execute(null, null);
            }
            this.TextBlockGroupUserControl.SelectTextBlockGroup(textBlockGroup);
        }

        public void SelectAssignmentInGrid(Assignment assignment)
        {
            if (this.CommandChangeContentAssignment.CanExecute(null, null))
            {
                this.CommandChangeContentAssignment.Execute(null, null);
            }
            this.AssignmentUserControl.SelectAssignment(assignment);
        }
        #endregion
        #endregion

        #region Clean up

        /// <summary>
        /// Forwards cleanup to the crew, transport and agent process sidebars and to the process
        /// export control, one after another; an exception in one call stops the calls that follow,
        /// since none is caught here.
        /// </summary>
        public void CleanUpGarbage()
        {
            this.CrewProcessesSidebarDetails.CleanUpGarbage();
            this.TransportProcessesSidebarDetails.CleanUpGarbage();
            this.AgentProcessesSidebarDetails.CleanUpGarbage();
            this.ProcessExportUserControl.CleanUpGarbage();
        }
        #endregion
    }

}
