/*
 * Keeps the filter choices for a device-movement view and asks the enclosing grid to redraw
 * whenever one of them changes. Initialize must run first: it stores the data collection and owner
 * window, resets every filter control to its default through InitializeFilter, and then sets
 * translated captions and tool tips. Each handler copies a control value into a Filter property
 * and then calls ReRenderDataGrid. The movement-type combo and the two check boxes have no
 * property here, so their handlers only request the redraw. ReRenderDataGrid looks for a
 * DeviceMovementUserControl ancestor and, if one is found, forwards the request. Handlers log
 * exceptions rather than letting them escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Ribbon;
using CyraRex.Handler;

namespace CyraRex.Ribbon
{
    public partial class DeviceMovementRibbon
    {
        /// <summary>
        /// Set by Initialize and used as the Owner of the person, process and article choose
        /// dialogs.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Null until Initialize runs. TextBox_KeyDown checks for this, but other handlers that use
        /// it would throw, and the exception would only be logged.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// A null filter property means nothing is chosen. InitializeFilter clears person, process
        /// and article. The chooser handlers also clear them first, so a cancelled dialog leaves
        /// them null.
        /// </summary>
        public Process FilterProcess { get; set; }
        public Person FilterPerson { get; set; }
        public ArticleSummary FilterArticleSummary { get; set; }
        public ReleaseGroup FilterReleaseGroup { get; set; }
        public BookingVariation FilterBookingVariation { get; set; }
        /// <summary>
        /// Updated only when Search is clicked or Return is pressed, not on each keystroke.
        /// InitializeFilter empties the search box but leaves this value as it was.
        /// </summary>
        public string FilterText { get; set; }
        public DateTime? FilterStart { get; set; }
        public DateTime? FilterEnd { get; set; }

        /// <summary>
        /// True only while ComboBoxPeriod_SelectionChanged writes both date pickers, so the two
        /// SelectedDateChanged events store the dates without redrawing and one redraw follows.
        /// </summary>
        private bool _filtering;

        public DeviceMovementRibbon()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            // InitializeFilter reads _dataCollection, so the field has to be assigned before this
            // call.
            InitializeFilter();
            TranslateControls(dataCollection);
        }

        /// <summary>
        /// Reads the _dataCollection field as well as the parameter, so the field must already be
        /// set, as Initialize does before calling this.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateTextBlock(TextBlockResource, "DeviceMovement");
            translator.TranslateTextBlock(TextBlockExport, "Export");
            translator.TranslateTextBlock(TextBlockImport, "Import");
            translator.TranslateTextBlock(TextBlockFilter, "Filter");

            ButtonNew.Text = translator.TranslateCode("RibbonLargeNew");
            ButtonEdit.Text = translator.TranslateCode("RibbonMediumEdit");
            ButtonDelete.Text = translator.TranslateCode("RibbonMediumDelete");
            ButtonAutoBooking.Text = translator.TranslateCode("AutoBooking");
            ButtonConfirmationCheck.Text = translator.TranslateCode("ConfirmationCheck");
            ButtonStocktaking.Text = translator.TranslateCode("Stocktaking");

            
            translator.TranslateToolTipOfButton(ButtonNew, "ToolTipNewButton");
            translator.TranslateToolTipOfButton(ButtonEdit, "ToolTipEditButton");
            translator.TranslateToolTipOfButton(ButtonDelete, "ToolTipDeleteButton");
            translator.TranslateToolTipOfButton(ButtonAutoBooking, "ToolTipAutoBooking");
            translator.TranslateToolTipOfButton(ButtonConfirmationCheck, "ToolTipConfirmationCheck");
            translator.TranslateButton(ButtonCsv, "RibbonMediumExportCSV", "ToolTipExportButtonCSV");
            translator.TranslateButton(ButtonExcel, "RibbonMediumExportExcel", "ToolTipExportButtonExcel");

           
            translator.TranslateToolTipOfButton(ButtonSearch, "ToolTipFilterSearchButton");
            translator.TranslateToolTipOfButton(ButtonSelectPerson, "SelectCustomer");
            translator.TranslateToolTipOfButton(ButtonSelectProcess, "SelectProcess");
            translator.TranslateToolTipOfButton(ButtonSelectArticle, "SelectArticle");

            // Combo tool tips, check box captions and the placeholder texts come straight from the
            // translation collection instead of from the translator.
            ComboBoxMovementType.ToolTip = _dataCollection.Configuration.TranslationCollection
                .GetTranslation("MovementType");

            ComboBoxReleaseGroup.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReleaseGroup");
            CheckBoxHidePlausible.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("HidePlausible");
            CheckBoxHideStocktaking.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("HideStocktaking");
            // These placeholder texts are the same ones InitializeFilter and the chooser handlers
            // write back whenever the matching filter is cleared.
            TextBoxPerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseCustomer");
            TextBoxArticle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseArticle");
            TextBoxProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProcess");
            ComboBoxBookingVariation.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridBookingVariation");
            ButtonSearch.Text = translator.TranslateCode("RibbonLargeSearch");
            ButtonReset.Text = translator.TranslateCode("RibbonLargeReset");

            TextBoxSearchUserControl.TranslateControls(_dataCollection, null);
        }

        public void InitializeFilter()
        {
            // Clearing ItemsSource before assigning drops the previous items and selection, so
            // repeated calls from ButtonReset_Click start from a fresh list.
            ComboBoxMovementType.ItemsSource = null;
            ComboBoxMovementType.ItemsSource = MovementTyp.GetTypes();
            // Selecting here raises ComboBoxMovementType_SelectionChanged, which requests a
            // redraw.
            ComboBoxMovementType.SelectedItem = MovementTyp.All;

            ComboBoxReleaseGroup.ItemsSource = null;
            var releaseGroups = _dataCollection.GetAllBaseReleaseGroups().OrderBy(r => r.Name).ToList();
            // A blank group with a null Hashcode at index 0 serves as the "no group" entry.
            // Selecting it sets FilterReleaseGroup to this placeholder object, not to null.
            releaseGroups.Insert(0, new ReleaseGroup
            {
                Hashcode = null
            });
            ComboBoxReleaseGroup.ItemsSource = releaseGroups;
            ComboBoxReleaseGroup.SelectedIndex = 0;
            ComboBoxBookingVariation.ItemsSource = null;
            // Unlike the movement-type and release-group combos, no item is selected after the new
            // source is assigned.
            ComboBoxBookingVariation.ItemsSource = StaticTranslatableEnumCollection<BookingVariation>.GetObjects(null);
            ComboBoxPeriod.ItemsSource = null;
            ComboBoxPeriod.ItemsSource = SpecialDateRelativeToToday.GetSpecialDates();

            TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
            TextBoxSearchUserControl.TextBoxSearch.Focus();

            FilterPerson = null;
            TextBoxPerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseCustomer");
            FilterProcess = null;
            TextBoxProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProcess");
            FilterArticleSummary = null;
            TextBoxArticle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseArticle");
            // Both check boxes default to checked, and each change raises CheckBox_CheckedChanged
            // and a redraw.
            CheckBoxHidePlausible.IsChecked = true;
            CheckBoxHideStocktaking.IsChecked = true;
            // _filtering is false here, so each cleared picker raises its own redraw.
            // ComboBoxPeriod is cleared last, and its handler ignores a null selection, so the
            // dates stay empty.
            DatePickerEnd.SelectedDate = null;
            DatePickerStart.SelectedDate = null;
            ComboBoxPeriod.SelectedItem = null;
        }

        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Only Return applies the text. The null check keeps key presses before Initialize
                // from doing anything.
                if (_dataCollection != null && e.Key == System.Windows.Input.Key.Return)
                {
                    FilterText = TextBoxSearchUserControl.TextBoxSearch.Text;
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FilterText = TextBoxSearchUserControl.TextBoxSearch.Text;

                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ButtonSelectPerson_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The old person is dropped before the dialog opens. For example, if a person was
                // set and the dialog is cancelled, the filter ends up null and the grid is redrawn
                // without it.
                FilterPerson = null;
                TextBoxPerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseCustomer");
                PersonChooseHandler personChooseHandler = new PersonChooseHandler(_dataCollection, PersonType.Customer);
                personChooseHandler.Owner = _owner;
                personChooseHandler.ShowDialog();
                // A save with no person chosen also leaves the filter cleared.
                if (personChooseHandler.Saved && personChooseHandler.CurrentPerson != null)
                {
                    FilterPerson = personChooseHandler.CurrentPerson;
                    TextBoxPerson.Text = personChooseHandler.CurrentPerson.ToString();
                }
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ButtonSelectProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // As with the person, cancelling the dialog removes any previous process filter,
                // and the grid is redrawn either way.
                FilterProcess = null;
                TextBoxProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProcess");
                ProcessChooseHandler processChooseHandler = new ProcessChooseHandler(_dataCollection, false);
                processChooseHandler.Owner = _owner;
                processChooseHandler.ShowDialog();
                if (processChooseHandler.Saved)
                {
                    TextBoxProcess.Text = processChooseHandler.CurrentProcess.ToString();
                    FilterProcess = processChooseHandler.CurrentProcess;
                }
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ButtonSelectArticle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FilterArticleSummary = null;
                TextBoxArticle.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseArticle");
                // The chooser offers only rental articles. A cancelled dialog leaves the article
                // filter cleared.
                ArticleChooseHandler articleChooseHandler = new ArticleChooseHandler(_dataCollection, new List<ArticleType>
                {
                    ArticleType.Rental
                }, true, null, true);

                articleChooseHandler.Owner = _owner;
                articleChooseHandler.ShowDialog();

                if (articleChooseHandler.Saved)
                {
                    TextBoxArticle.Text = articleChooseHandler.CurrentSummary.ToString();
                    FilterArticleSummary = articleChooseHandler.CurrentSummary;
                }
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ComboBoxReleaseGroup_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // After InitializeFilter this is the blank placeholder group. It is null only when
                // the combo has no selection.
                FilterReleaseGroup = (ReleaseGroup)ComboBoxReleaseGroup.SelectedItem;
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ComboBoxBookingVariation_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                FilterBookingVariation = ComboBoxBookingVariation.SelectedItem as BookingVariation;
                // The `as` cast yields null when nothing is selected. Undefined is mapped to null
                // too, so both cases mean no booking-variation filter.
                if (FilterBookingVariation != null && FilterBookingVariation == BookingVariation.Undefined)
                {
                    FilterBookingVariation = null;
                }
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void DatePicker_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Both dates are read again on every change from either picker, so the properties
                // always match the two pickers.
                FilterStart = DatePickerStart.SelectedDate;
                FilterEnd = DatePickerEnd.SelectedDate;
                
                if (!_filtering)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ComboBoxPeriod_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Choosing a preset sets _filtering, then writes start and end. Each write raises
                // DatePicker_SelectedDateChanged, which stores both dates but skips the redraw.
                // The flag is then cleared and one redraw runs. A null selection, as after a
                // reset, leaves the dates alone.
                if (ComboBoxPeriod.SelectedItem != null)
                {
                    var period = (SpecialDateRelativeToToday)ComboBoxPeriod.SelectedItem;
                    _filtering = true;
                    DatePickerStart.SelectedDate = period.GetStart(null);
                    DatePickerEnd.SelectedDate = period.GetEnd(null);
                    _filtering = false;
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ButtonReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // InitializeFilter already raises redraws through control events. This final call
                // redraws once every value has been reset.
                InitializeFilter();
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// The check box states are not copied into any property here. The handler only requests a
        /// redraw.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ComboBoxMovementType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        public void ReRenderDataGrid()
        {
            try
            {
                // Without a DeviceMovementUserControl ancestor the request does nothing, so
                // changes made while the ribbon is not hosted inside one do not fail.
                var deviceMovementUserControl = this.FindParent<DeviceMovementUserControl>();
                if (deviceMovementUserControl != null)
                {
                    deviceMovementUserControl.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                IxriNo.DataWarehouse.Controller.ExceptionLog.Log(ex);
            }
        }
    }
}
