/*
 * A control that lists the process, pack-list and report templates of one or more clients in a
 * data grid with a leading checkbox column, so the user can choose which templates are linked to a
 * template-list owner. AugmentForm builds the selectable list, pre-checking templates the owner
 * already references. Save compares the checks with the links stored for the owner: it flags
 * unchecked links as deleted, creates or updates links for newly checked templates, and passes
 * each changed link to StoringProcessor.HandleStorable. Validate requires at least one checked
 * row, while FormIsValid always succeeds.
 */
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Resources
{
    public partial class ProcessTemplatesUserControl : UserControl, IValidatable
    {
        private DataCollection _dataCollection;
        public ProcessTemplatesUserControl()
        {
            InitializeComponent();
        }
        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            // Clearing first keeps columns from piling up on repeated calls; the checkbox column
            // is inserted at index 0 after rendering so it comes first and binds to IsSelected.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.SelectableTemplateColumns, true);
            DataGrid.Columns.Insert(0, DataGridFactory.CreateCheckBoxColumn(true, "", nameof(SelectionHelper<Template>.IsSelected)));
        }

        public bool IsReadOnly { get; private set; }
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
        }
        public DataWarehouse.Models.IProcessTemplateList IProcessTemplateList { get; set; }
        public List<SelectionHelper<Template>> ProcessTemplatesList { get; set; }

        public void AugmentForm(Client client, DataWarehouse.Models.IProcessTemplateList iProcessTemplateList)
        {
            AugmentForm(new List<Client> { client }, iProcessTemplateList);
        }
        public void AugmentForm(List<Client> clients, DataWarehouse.Models.IProcessTemplateList iProcessTemplateList)
        {
            IProcessTemplateList = iProcessTemplateList;
            // A row starts checked when the owner's ProcessTemplates has an entry with that
            // template's hashcode; a null list yields null from ?.Any, which is not == true, so
            // every row starts unchecked.
            ProcessTemplatesList = DataWarehouse.Controller.ClientController.GetTemplatesByClients(clients, true).Where(t => t.OwnerType == OwnerType.Process || t.OwnerType == OwnerType.PackList || t.OwnerType == OwnerType.Rapport).CreateSelectableObjectList(t => iProcessTemplateList.ProcessTemplates?.Any(pt => pt.TemplateHashcode == t.Hashcode) == true);
            DataGrid.ItemsSource = ProcessTemplatesList;
        }

        public bool FormIsValid(DataCollection dataCollection, ref string errorMessage)
        {
            return true;
        }

        public bool Save()
        {
            try
            {
                // The links stored in the data collection for this owner's hashcode, which Save
                // compares against the grid checks; they may differ from the owner's own
                // ProcessTemplates list.
                var processTemplatesBefore = _dataCollection.GetProcessTemplatesForOwnerHashcode(IProcessTemplateList.Hashcode);
                if (IProcessTemplateList.ProcessTemplates == null)
                    IProcessTemplateList.ProcessTemplates = new List<ProcessTemplate>();
                var selectedTemplates = ProcessTemplatesList.Where(pt => pt?.IsSelected == true).Select(pth => pth.Content).ToList();
                // Hashcodes of every unchecked row, used both to retire stored links and to strip
                // the owner's list.
                var unselectedTemplateHashcodes = ProcessTemplatesList.Where(pt => !pt.IsSelected == true).Select(pth => pth.Content?.Hashcode).ToList();

                // Each stored link whose template was unchecked is flagged deleted, dropped from
                // the owner and the global collection, and handed to the storing processor so the
                // deletion is persisted.
                foreach (var pt in processTemplatesBefore.Where(pt => pt != null && unselectedTemplateHashcodes.Contains(pt.TemplateHashcode)))
                {
                    pt.IsDeleted = true;
                    IProcessTemplateList.ProcessTemplates.Remove(pt);
                    _dataCollection.ProcessTemplates.Remove(pt);
                    IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(pt);
                }
                // Also removes unchecked links that exist only in the owner's list and were not
                // among the stored ones.
                IProcessTemplateList.ProcessTemplates.RemoveAll(pt => unselectedTemplateHashcodes.Contains(pt.TemplateHashcode));
                // Only checked templates without a stored link are processed; e.g. stored A,B and
                // checked A,C gives B deleted, C linked, A untouched.
                foreach (var selectedTemplate in selectedTemplates.Where(t => t != null && !processTemplatesBefore.Any(pt => pt.TemplateHashcode == t.Hashcode)))
                {
                    var processTemplate = IProcessTemplateList.ProcessTemplates.FirstOrDefault(pt => pt.TemplateHashcode == selectedTemplate.Hashcode);
                    // A link may already sit in the owner's list without being stored for this
                    // owner; it is then reused, re-pointed to the owner and marked changed.
                    if (processTemplate == null)
                    {
                        processTemplate = new ProcessTemplate();
                        processTemplate.TemplateHashcode = selectedTemplate.Hashcode;
                        processTemplate.OwnerHashcode = IProcessTemplateList.Hashcode;
                        IProcessTemplateList.ProcessTemplates.Add(processTemplate);
                    }
                    else
                    {
                        processTemplate.OwnerHashcode = IProcessTemplateList.Hashcode;
                        processTemplate.HasChanged = true;
                    }

                    // AddUnique keeps the global collection free of a second entry for a reused
                    // link.
                    _dataCollection.ProcessTemplates.AddUnique(processTemplate);
                    IxriNo.DataWarehouse.Controller.StoringProcessor.HandleStorable(processTemplate);

                }
                return true;
            }
            catch (Exception ex)
            {
                // A failure is logged and reported as false; links removed or stored before it
                // stay so.
                ex.Log();
            }
            return false;
        }

        public bool Validate(ref string errorMessage)
        {
            bool isValid = true;
            // Seeded with the incoming message so this error is appended; errorMessage is
            // rewritten only when the check fails.
            StringBuilder errorMessageBuilder = new StringBuilder(errorMessage);
            // E.g. three rows with none checked fails and appends the translated "select a process
            // template" line.
            if (ProcessTemplatesList.Count(pt => pt.IsSelected) == 0)
            {
                isValid = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageSelectProcessTemplate"));
                errorMessage = errorMessageBuilder.ToString();
            }

            return isValid;
        }
    }
}
