/*
 * Lets the user tick which installation properties belong to one article group and writes the
 * difference back as link records. Initialize must run first: it stores the data collection,
 * renders the grid columns and shows every property unticked. AugmentForm then snapshots the
 * group's existing links in _installationPropertiesBefore and pre-ticks the matching properties.
 * Save compares the current ticks with that snapshot, adding a link for each new tick and deleting
 * the link of each removed tick, and passes every changed link to StoringProcessor.HandleStorable.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    public partial class ArticleGroupInstallationPropertiesUserControl : UserControl
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Grid rows, each wrapping one installation property whose IsSelected flag Save reads.
        /// </summary>
        public List<SelectionHelper<InstallationProperty>> InstallationPropertyList { get; set; }

        private ArticleGroup CurrentStorable;

        /// <summary>
        /// Links of the current group as they stood when AugmentForm ran; Save diffs the current
        /// ticks against this snapshot.
        /// </summary>
        private List<ArticleGroupInstallationProperty> _installationPropertiesBefore;

        public ArticleGroupInstallationPropertiesUserControl()
        {
            InitializeComponent();

            this.InstallationPropertyList = new List<SelectionHelper<InstallationProperty>>();
            this._installationPropertiesBefore = new List<ArticleGroupInstallationProperty>();
        }

        public void Initialize(DataCollection dataCollection)
        {
            this._dataCollection = dataCollection;

            //generate columns
            this.DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(this.DataGrid, this._dataCollection.Configuration.SelectableInstallationPropertyColumns);

            this.InstallationPropertyList = this._dataCollection.InstallationProperties.CreateSelectableObjectList();

            this.DataGrid.ItemsSource = this.InstallationPropertyList;
        }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            this.IsReadOnly = isReadOnly;

            this.DataGrid.IsEnabled = !isReadOnly;
        }

        public void AugmentForm(ArticleGroup articleGroup)
        {
            this.CurrentStorable = articleGroup;

            // Links are matched to the group by Hashcode, not by object reference.
            this._installationPropertiesBefore = this._dataCollection.ArticleGroupInstallationProperties.Where(agip =>
                agip.ArticleGroupHashcode == this.CurrentStorable.Hashcode).ToList();

            // The predicate pre-ticks a property when any existing link carries its Hashcode; the
            // list is a new object, so ItemsSource is re-assigned below.
            this.InstallationPropertyList = this._dataCollection.InstallationProperties.CreateSelectableObjectList(prop =>
                this._installationPropertiesBefore.Any(agip =>
                    agip.InstallationPropertyHashcode == prop.Hashcode
                )
            );

            this.DataGrid.ItemsSource = this.InstallationPropertyList;
        }

        /// <summary>
        /// Any combination of ticks is accepted, so this reports valid and leaves errorMessage
        /// untouched.
        /// </summary>
        public bool FormIsValid(DataCollection dataCollection, ref string errorMessage)
        {
            return true;
        }

        /// <summary>
        /// Example: links before {A, B} and ticks now {B, C} give a new link for C, A's link
        /// flagged IsDeleted and removed, and B left alone. CurrentStorable comes from AugmentForm,
        /// so that must have run first.
        /// </summary>
        public void Save()
        {
            foreach (SelectionHelper<InstallationProperty> prop in this.InstallationPropertyList)
            {
                if (prop.IsSelected && !this._installationPropertiesBefore.Any(ip => ip.InstallationPropertyHashcode == prop.Content.Hashcode))
                {
                    ArticleGroupInstallationProperty agip = new ArticleGroupInstallationProperty
                    {
                        ArticleGroupHashcode = this.CurrentStorable.Hashcode,
                        InstallationPropertyHashcode = prop.Content.Hashcode,
                    };
                    // The new link joins the in-memory collection before it is passed on for
                    // storing.
                    this._dataCollection.ArticleGroupInstallationProperties.Add(agip);
                    StoringProcessor.HandleStorable(agip);
                }

                if (!prop.IsSelected && this._installationPropertiesBefore.Any(ip => ip.InstallationPropertyHashcode == prop.Content.Hashcode))
                {
                    ArticleGroupInstallationProperty agip = this._installationPropertiesBefore.FirstOrDefault(ip =>
                        ip.ArticleGroupHashcode == this.CurrentStorable.Hashcode &&
                        ip.InstallationPropertyHashcode == prop.Content.Hashcode);
                    if (agip != null)
                    {
                        // The flag is set before HandleStorable sees the link, while Remove drops
                        // it from the in-memory collection.
                        agip.IsDeleted = true;
                        this._dataCollection.ArticleGroupInstallationProperties.Remove(agip);
                        StoringProcessor.HandleStorable(agip);
                    }
                }   
            }
        }
    }
}
