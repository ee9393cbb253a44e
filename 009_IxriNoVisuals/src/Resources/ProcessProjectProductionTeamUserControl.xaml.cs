/*
 * Lists every production type of the data collection, sorted by name, and drives the
 * SelectedProductionTeamUserControl that each item's template holds. Initialize must be called
 * first: it hooks the container generator and sets the items source. Once the containers exist,
 * the status handler initializes each child and replays any augment or read-only state recorded
 * before that point. EnableReadOnlyForm, AugmentForm and AugmentCurrentCustomer store their
 * arguments in fields and pass them on at once only if containers are already generated, so they
 * may be called before or after generation. Save asks each child in turn and stops after the first
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using Wpf = IxriNo.Visuals;


namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ProcessProjectProductionTeamUserControl.xaml
    /// </summary>
    public partial class ProcessProjectProductionTeamUserControl : UserControl
    {
        #region Fields
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// Set by AugmentForm, and the customer also by AugmentCurrentCustomer; the status handler
        /// reads both when containers appear later.
        /// </summary>
        private Person _currentCustomer;
        private List<ProductionTeam> _productionTeams;

        /// <summary>
        /// Stays false until containers exist; until then public methods only record state, since
        /// ContainerFromItem cannot yet resolve the items.
        /// </summary>
        private bool _containerGenerated;
        private bool _isAugmented;
        private bool _isReadOnly;
        #endregion

        #region Constructor
        public ProcessProjectProductionTeamUserControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Private methods
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            try
            {
                // StatusChanged also fires for other generator states; only ContainersGenerated
                // means every item has a container that can be searched.
                if (ItemsControlProductionTypes.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    if (ItemsControlProductionTypes.Items == null) return;
                    ExecuteForeachItemContainer((pt, u) =>
                    {
                        u.Initialize(_owner, _dataCollection, pt);
                        if (_isAugmented)
                        {
                            // Matches a team by the hashcode of its production type; teams without
                            // a ProductionType never match, and with no match the child receives
                            // null.
                            var productionTeam = _productionTeams.FirstOrDefault(t => t.ProductionType?.Hashcode == pt.Hashcode);
                            u.AugmentForm(_currentCustomer, productionTeam);
                        }

                        // Only true is replayed here, because false is the child's starting state
                        // and needs no call.
                        if (_isReadOnly)
                        {
                            u.EnableReadOnlyForm(_isReadOnly);
                        }
                    });
                    // Set after the loop, so an exception inside it leaves the flag false and
                    // later calls keep only recording state.
                    _containerGenerated = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Public Methods
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            // The handler is attached before ItemsSource is assigned, so the generation that the
            // new source starts is observed.
            ItemsControlProductionTypes.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            // ToList takes a sorted snapshot, so later changes to ProductionTypeCollection do not
            // reach this list.
            ItemsControlProductionTypes.ItemsSource = dataCollection.ProductionTypeCollection.OrderBy(pt => pt.Name).ToList();
        }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            _isReadOnly = isReadOnly;
            if (_containerGenerated)
            {
                ExecuteForeachItemContainer((pt, u) =>
                {
                    u.EnableReadOnlyForm(isReadOnly);
                });
            }
        }

        public void AugmentForm(Person currentCustomer, List<ProductionTeam> productionTeams)
        {
            _currentCustomer = currentCustomer;
            _productionTeams = productionTeams;

            // Set even when containers are not generated yet, so the status handler applies the
            // augmentation once they are.
            _isAugmented = true;
            if (_containerGenerated)
            {
                ExecuteForeachItemContainer((pt, u) =>
                {
                    var productionTeam = productionTeams.FirstOrDefault(t => t.ProductionType?.Hashcode == pt.Hashcode);
                    u.AugmentForm(currentCustomer, productionTeam);
                });
            }
        }

        public void AugmentCurrentCustomer(Person currentCustomer)
        {
            _currentCustomer = currentCustomer;
            // Before AugmentForm has run, the customer is only stored, and a later AugmentForm
            // replaces it with its own argument.
            if (_containerGenerated && _isAugmented)
            {
                ExecuteForeachItemContainer((pt, u) =>
                {
                    u.AugmentCurrentCustomer(currentCustomer);
                });
            }
        }

        public bool Save(ProcessProject processProject)
        {
            // Stays true when nothing is saved because containers or augmentation are missing.
            // Children answering true, false, true give false, and the third is never asked.
            var saved = true;
            if (_containerGenerated && _isAugmented)
            {
                ExecuteForeachItemContainer((pt, u) =>
                {
                    if (saved)
                    {
                        saved = u.Save(processProject);
                    }
                });
            }
            return saved;
        }

        private void ExecuteForeachItemContainer(Action<ProductionType, SelectedProductionTeamUserControl> action)
        {
            // Walks items in display order, which is by name; items that are not ProductionType
            // are skipped.
            for (int i = 0; i < ItemsControlProductionTypes.Items.Count; i++)
            {
                var productionType = ItemsControlProductionTypes.Items[i] as ProductionType;
                if (productionType != null)
                {
                    var cp = (ContentPresenter)ItemsControlProductionTypes.ItemContainerGenerator.ContainerFromItem(ItemsControlProductionTypes.Items[i]);
                    // Applying the template makes sure the named child exists before FindName
                    // searches for it.
                    cp.ApplyTemplate();

                    // Searches the template's name scope inside this presenter; an item whose
                    // template lacks the named control is skipped silently.
                    var ssl = cp.ContentTemplate.FindName("SelectedProductionTeamUserControl", cp) as SelectedProductionTeamUserControl;
                    if (ssl != null)
                    {
                        action.Invoke(productionType, ssl);
                    }
                }
            }
        }
        #endregion

    }
}
