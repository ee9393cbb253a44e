/*
 * Settings window logic that loads, shows and writes back the SharePoint paths, the template
 * defaults and template list, the telephony options and the STM options. The Initialize methods
 * read from _dataCollection into the controls, the Render methods copy a given Settings or
 * Configuration into them, and the Save methods copy control values back. The template list
 * buttons open TemplateHandler or change the flags on the selected Template, pass it to
 * StoringProcessor, write a history entry and rebuild the grid through RefreshDataGridTemplates.
 * Edit, copy and delete are blocked while _editRtfTemplateProcess is set.
 * ValidateTelephonySettings can untick the TAPI box, which changes what a later
 * SaveTelephonySettings stores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Helper;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using AvalonDock.Layout;

namespace CyraRex.Handler
{
	/// <summary>
	/// Logik für settings.xaml
	/// </summary>
    public partial class SettingsHandler : Window
    {
        /// <summary>
        /// Copies every SharePoint path and folder from _dataCollection.IxriNoSettings into its
        /// text box, and the activation flag into the check box. SaveSharepointSettings writes the
        /// same fields back from the same controls, so a control added here needs a matching line
        /// there.
        /// </summary>
        private void InitializeSharepointSettings()
        {
            // Sharepoint-Aktivierung
            CheckBoxSharepointActivate.IsChecked = _dataCollection.IxriNoSettings.SharepointActivated;
            TextBoxSharepointUrl.Text = _dataCollection.IxriNoSettings.SharepointUrl;
            TextBoxSharepointSiteArticle.Text = _dataCollection.IxriNoSettings.SharepointArticleSharepointSite;
            TextBoxSharepointArticleRequiredDocumentsPath.Text = _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath;

            // Sharepoint-Bezugsadressen
            TextBoxSharepointSupplierPath.Text = _dataCollection.IxriNoSettings.SharepointSupplierPath;
            TextBoxSharepointSupplierInquiryFolder.Text = _dataCollection.IxriNoSettings.SharepointSupplierInquiryFolder;
            TextBoxSharepointSupplierOfferFolder.Text = _dataCollection.IxriNoSettings.SharepointSupplierOfferFolder;
            TextBoxSharepointSupplierOrderFolder.Text = _dataCollection.IxriNoSettings.SharepointSupplierOrderFolder;
            TextBoxSharepointSupplierOrderConfirmationFolder.Text = _dataCollection.IxriNoSettings.SharepointSupplierOrderConfirmationFolder;

            // Sharepoint-Logistikadressen
            TextBoxSharepointLogisticDocumentsPath.Text = _dataCollection.IxriNoSettings.SharepointLogisticDocumentsPath;
            TextBoxSharepointDeliveryNoteFolder.Text = _dataCollection.IxriNoSettings.SharepointDeliveryNoteFolder;
            TextBoxSharepointProformaFolder.Text = _dataCollection.IxriNoSettings.SharepointProformaFolder;
            TextBoxSharepointRequiredDocumentsFolder.Text = _dataCollection.IxriNoSettings.SharepointRequiredDocumentsFolder;

            // Bauberichtsadresse
            TextBoxSharepointConstructionReportsPath.Text = _dataCollection.IxriNoSettings.SharepointConstructionReportsPath;
            TextBoxSharepointConstructionReportDailyFolder.Text = _dataCollection.IxriNoSettings.SharepointConstructionReportDailyFolder;
            TextBoxSharepointConstructionReportWeeklyFolder.Text = _dataCollection.IxriNoSettings.SharepointConstructionReportWeeklyFolder;
            TextBoxSharepointConstructionReportMonthlyFolder.Text = _dataCollection.IxriNoSettings.SharepointConstructionReportMonthlyFolder;
            TextBoxSharepointConstructionReportDelayFolder.Text = _dataCollection.IxriNoSettings.SharepointConstructionReportDelayFolder;

            TextBoxSharepointPositionlistPath.Text = _dataCollection.IxriNoSettings.SharepointPositionlistPath;
            TextBoxSharepointMsProjectPath.Text = _dataCollection.IxriNoSettings.SharepointMsProjectPath;
        }

        /// <summary>
        /// Every value is written to _dataCollection.IxriNoSettings, not to the settings argument.
        /// The order matches InitializeSharepointSettings.
        /// </summary>
        private void SaveSharepointSettings(Settings settings)
        {
            // Sharepoint-Aktivierung
            _dataCollection.IxriNoSettings.SharepointActivated = CheckBoxSharepointActivate.IsChecked.Value;
            _dataCollection.IxriNoSettings.SharepointUrl = TextBoxSharepointUrl.Text;
            _dataCollection.IxriNoSettings.SharepointArticleSharepointSite = TextBoxSharepointSiteArticle.Text;
            _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath = TextBoxSharepointArticleRequiredDocumentsPath.Text;

            // Sharepoint-Artikeladressen
            _dataCollection.IxriNoSettings.SharepointArticleSharepointSite = TextBoxSharepointSiteArticle.Text;
            _dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath = TextBoxSharepointArticleRequiredDocumentsPath.Text;

            // Sharepoint-Bezugsadressen
            _dataCollection.IxriNoSettings.SharepointSupplierPath = TextBoxSharepointSupplierPath.Text;
            _dataCollection.IxriNoSettings.SharepointSupplierInquiryFolder = TextBoxSharepointSupplierInquiryFolder.Text;
            _dataCollection.IxriNoSettings.SharepointSupplierOfferFolder = TextBoxSharepointSupplierOfferFolder.Text;
            _dataCollection.IxriNoSettings.SharepointSupplierOrderFolder = TextBoxSharepointSupplierOrderFolder.Text;
            _dataCollection.IxriNoSettings.SharepointSupplierOrderConfirmationFolder = TextBoxSharepointSupplierOrderConfirmationFolder.Text;

            // Sharepoint-Logistikadressen
            _dataCollection.IxriNoSettings.SharepointLogisticDocumentsPath = TextBoxSharepointLogisticDocumentsPath.Text;
            _dataCollection.IxriNoSettings.SharepointDeliveryNoteFolder = TextBoxSharepointDeliveryNoteFolder.Text;
            _dataCollection.IxriNoSettings.SharepointProformaFolder = TextBoxSharepointProformaFolder.Text;
            _dataCollection.IxriNoSettings.SharepointRequiredDocumentsFolder = TextBoxSharepointRequiredDocumentsFolder.Text;

            // Bauberichtsadresse
            _dataCollection.IxriNoSettings.SharepointConstructionReportsPath = TextBoxSharepointConstructionReportsPath.Text;
            _dataCollection.IxriNoSettings.SharepointConstructionReportDailyFolder = TextBoxSharepointConstructionReportDailyFolder.Text;
            _dataCollection.IxriNoSettings.SharepointConstructionReportWeeklyFolder = TextBoxSharepointConstructionReportWeeklyFolder.Text;
            _dataCollection.IxriNoSettings.SharepointConstructionReportMonthlyFolder = TextBoxSharepointConstructionReportMonthlyFolder.Text;
            _dataCollection.IxriNoSettings.SharepointConstructionReportDelayFolder = TextBoxSharepointConstructionReportDelayFolder.Text;

            // Positionslistenadresse
            _dataCollection.IxriNoSettings.SharepointPositionlistPath = TextBoxSharepointPositionlistPath.Text;
            _dataCollection.IxriNoSettings.SharepointMsProjectPath = TextBoxSharepointMsProjectPath.Text;
        }
        #region Template Tab

        /// <summary>
        /// Prepares the template tab. The three font toolbars get the data collection before any of
        /// their buttons are hidden. The grid columns are then built from the configured
        /// TemplateColumns, and only after that is the grid filled, so the rows have columns to
        /// bind to.
        /// </summary>
        private void InitializeTemplates()
        {

            // Schriftarten-Toolbars initialisieren:
            // Standard: Schriftart:
            DefaultFontToolbar.Initialize(_dataCollection);
            // Standard: Zwischensumme:
            DefaultSubtotalFontToolbar.Initialize(_dataCollection);
            // Standard: Überschrift: 
            DefaultHeadlineFontToolbar.Initialize(_dataCollection);

            //Die unterstreichung ist bei dem Ausdruck immer vorhanden.
            //Bei den Überschriften, Zwischensummen gibt es keine Schnittstelle für so eine Änderung.
            //Deshalb wirds mal ausgeblendet.
            //// Schriftart
            DefaultFontToolbar.ButtonUnderlined.Visibility = Visibility.Hidden;
            // Zwischensumme
            DefaultSubtotalFontToolbar.ButtonUnderlined.Visibility = Visibility.Hidden;
            // Überschrift
            DefaultHeadlineFontToolbar.ButtonUnderlined.Visibility = Visibility.Hidden;

            // Textausrichtung ausblenden:
            // Schriftart
            DefaultFontToolbar.ButtonAlignmentCenter.Visibility = Visibility.Hidden;
            DefaultFontToolbar.ButtonAlignmentLeft.Visibility = Visibility.Hidden;
            DefaultFontToolbar.ButtonAlignmentRight.Visibility = Visibility.Hidden;
            DefaultFontToolbar.ButtonAlignmentJustify.Visibility = Visibility.Hidden;
            //// Zwischensumme
            DefaultSubtotalFontToolbar.ButtonAlignmentCenter.Visibility = Visibility.Hidden;
            DefaultSubtotalFontToolbar.ButtonAlignmentLeft.Visibility = Visibility.Hidden;
            DefaultSubtotalFontToolbar.ButtonAlignmentRight.Visibility = Visibility.Hidden;
            DefaultSubtotalFontToolbar.ButtonAlignmentJustify.Visibility = Visibility.Hidden;
            //// Überschrift
            DefaultHeadlineFontToolbar.ButtonAlignmentCenter.Visibility = Visibility.Hidden;
            DefaultHeadlineFontToolbar.ButtonAlignmentLeft.Visibility = Visibility.Hidden;
            DefaultHeadlineFontToolbar.ButtonAlignmentRight.Visibility = Visibility.Hidden;
            DefaultHeadlineFontToolbar.ButtonAlignmentJustify.Visibility = Visibility.Hidden;

            // Spalten der Templateübersicht zeichnen:
            DataGridControls.RenderDataGridColumns(DataGridTemplates, _dataCollection.Configuration.TemplateColumns, true, 0);

            // Templateübersicht laden:
            RefreshDataGridTemplates();
        }

        /// <summary>
        /// Opens TemplateHandler modally in new mode with this window as owner. The grid is
        /// reloaded after the dialog closes, whether or not a template was created. Any exception
        /// is logged and not shown.
        /// </summary>
        private void ButtonTemplateNew_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Templatehandler in Neu öffnen
                var templateHandler = new TemplateHandler(_dataCollection, true);
                templateHandler.Owner = this;
                templateHandler.ShowDialog();
                // Templateübersicht neu zeichnen:
                RefreshDataGridTemplates();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonTemplateEdit_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Überpürft ob TemplateProzessor(_editRtfTemplateProcess) ein wert zugeschrieben wurde:
                if ((_editRtfTemplateProcess == null) && DataGridTemplates.SelectedItem != null)
                {
                    // Templatehandler zum Bearbeiten öffnen
                    var templateHandler = new TemplateHandler(_dataCollection,
                      (Template)DataGridTemplates.SelectedItem, true) { Owner = this };
                    templateHandler.ShowDialog();
                    // A history entry is written only when the handler reports that it saved.
                    // Closing without saving leaves the history unchanged, but the grid is still
                    // reloaded.
                    if (templateHandler.Saved)
                    {
                        HistoryHandlerController.CreateHistoryEdited(_dataCollection,
                            HistoryParticipatorType.Template, (Template)DataGridTemplates.SelectedItem);
                    }
                    // Templateübersicht neu zeichnen:
                    RefreshDataGridTemplates();
                }
                else
                {
                    // The error popup appears only when a template process is running. A missing
                    // selection alone is silently ignored.
                    if (_editRtfTemplateProcess != null)
                    {
                        PopupControls.ShowValidationErrorPopup(this, _dataCollection,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTemplateIsEdited"));
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Copies the selected template through a TemplateHandler that is created but never shown.
        /// The copy writes no history entry here. The same guard as editing applies.
        /// </summary>
        private void ButtonTemplateCopy_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Überpürft ob TemplateProzessor(_editRtfTemplateProcess) ein wert zugeschrieben wurde:
                if ((_editRtfTemplateProcess == null) && DataGridTemplates.SelectedItem != null)
                {
                    var template = (Template)DataGridTemplates.SelectedItem;

                    // Copy is called on a handler built in new mode, and the result is picked up
                    // by the RefreshDataGridTemplates call that follows.
                    new TemplateHandler(_dataCollection, true).Copy(template);

                    // Templateübersicht neu zeichnen:
                    RefreshDataGridTemplates();
                }
                else
                {
                    if (_editRtfTemplateProcess != null)
                    {
                        PopupControls.ShowValidationErrorPopup(this, _dataCollection,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTemplateIsEdited"));
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Löscht das Template als Storable:
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonTemplateDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Überpürft ob TemplateProzessor(_editRtfTemplateProcess) ein wert zugeschrieben wurde:
                if ((_editRtfTemplateProcess == null) && DataGridTemplates.SelectedItem != null)
                {
                    // Nothing is changed unless the user confirms the delete dialog with OK.
                    // Cancelling leaves both the template and the grid as they were.
                    if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, OwnerType.Template.DisplayName) == MessageBoxResult.OK)
                    {
                        // The template is removed from the in-memory collection right after it is
                        // marked deleted. StoringProcessor then receives the object with IsDeleted
                        // already set, and the history entry records the deletion.
                        var template = (Template)DataGridTemplates.SelectedItem;

                        // Tempate wird als gelöschter makiert:
                        template.IsDeleted = true;

                        // entfernt das Template
                        _dataCollection.Templates.Remove(template);

                        // Storinprozzessor ausführen:
                        StoringProcessor.HandleStorable(template);
                        // erstellen der History
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Template, template);
                        // Templateübersicht neu zeichnen:
                        RefreshDataGridTemplates();
                    }
                }
                else
                {
                    if (_editRtfTemplateProcess != null)
                    {
                        PopupControls.ShowValidationErrorPopup(this, _dataCollection,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageTemplateIsEdited"));
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Archives the selected template after the user confirms. Both IsArchived and HasChanged
        /// are set before StoringProcessor.HandleStorable is called, so the storing step sees the
        /// template as changed.
        /// </summary>
        private void ButtonTemplateArchive_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Alarmpopup aufrufen
                if (PopupControls.DialogueArchiveObject(this, _dataCollection.Configuration, OwnerType.Template.DisplayName) == MessageBoxResult.OK)
                {

                    var template = (Template)DataGridTemplates.SelectedItem;
                    // Archivierung zuweisen:
                    template.IsArchived = true;
                    template.HasChanged = true;

                    // Storable-Prozessor aufrufen:
                    StoringProcessor.HandleStorable(template);

                    // The order is history first, then the grid reload. After that the archive and
                    // unarchive buttons are swapped so that only the reverse action is offered.
                    HistoryHandlerController.CreateHistoryArchived(_dataCollection, HistoryParticipatorType.Template, template);
                    // Datagrid neu zeichnen:
                    RefreshDataGridTemplates();
                    // DatagridTemplates neu auswählen --> aktuallisiert rtf
                    DataGridTemplates.SelectedIndex = DataGridTemplates.SelectedIndex;

                    // Button-Visiblität umkehren:
                    ButtonTemplateArchive.Visibility = Visibility.Hidden;
                    ButtonTemplateUnArchive.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }



        /// <summary>
        /// Bei drücken des ButtonTemplateUnArchive es wird das Template "unarchived"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonTemplateUnArchive_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var template = (Template)DataGridTemplates.SelectedItem;
                // Alarmpopup aufrufen
                if (PopupControls.DialogueUnarchiveObject(this, _dataCollection.Configuration, OwnerType.Template.DisplayName, template.Name) == MessageBoxResult.OK)
                {


                    // Archivierung zuweisen:
                    template.IsArchived = false;
                    template.HasChanged = true;

                    // Storable-Prozessor aufrufen:
                    StoringProcessor.HandleStorable(template);
                    // Records the unarchive in the history before the grid is reloaded and the
                    // buttons are swapped back.
                    HistoryHandlerController.CreateHistoryUnarchived(_dataCollection, HistoryParticipatorType.Template, template);
                    // Datagrid neu zeichnen:
                    RefreshDataGridTemplates();
                    // DatagridTemplates neu auswählen --> aktuallisiert rtf
                    DataGridTemplates.SelectedIndex = DataGridTemplates.SelectedIndex;

                    // Button-Visiblität umkehren:
                    ButtonTemplateArchive.Visibility = Visibility.Visible;
                    ButtonTemplateUnArchive.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Bei check in der Checkbox werden die Templates im DataGridTemplates ausgeblendet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxHideArchivedTemplates_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshDataGridTemplates();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Bei uncheck in der Checkbox werden alle Templates im DataGridTemplates angezeigt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxHideArchivedTemplates_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshDataGridTemplates();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Bei einer Änderung der Auswahl im DataGridTemplates werden die Archivierungs-Buttons umgeschaltet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridTemplates_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.loadingScreen);
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
            try
            {
                // The null checks skip the work when the selection changes before _dataCollection
                // is set, or when the selection is cleared, for example while ItemsSource is being
                // replaced.
                if (_dataCollection != null && DataGridTemplates.SelectedItem != null)
                {
                    // Only one of the two archive buttons stays visible, chosen by the selected
                    // template's IsArchived flag.
                    if (((Template)DataGridTemplates.SelectedItem).IsArchived)
                    {
                        ButtonTemplateUnArchive.Visibility = Visibility.Visible;
                        ButtonTemplateArchive.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        ButtonTemplateArchive.Visibility = Visibility.Visible;
                        ButtonTemplateUnArchive.Visibility = Visibility.Hidden;
                    }


                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false, this);
            }

        }

        /// <summary>
        /// Übersichtsqueue für de Templates
        /// </summary>
        private void RefreshDataGridTemplates()
        {           
            // The selection is stored before ItemsSource is replaced, because the new source would
            // otherwise drop it.
            _selectedTemplate = DataGridTemplates.SelectedItem;
                        
            List<Template> templateCollection = new List<IxriNo.DataWarehouse.Models.Storable.Template>();

            // GetValueOrDefault(false) treats an unset box state as "show archived too". The
            // result is copied into a new list, so the empty list created just above is never
            // used.
            templateCollection = ClientController.GetTemplatesByPersonUser(_dataCollection.CurrentUser, CheckBoxHideArchivedTemplates.IsChecked.GetValueOrDefault(false)).ToList();

            DataGridTemplates.ItemsSource = templateCollection;
            DataGridTemplates.Items.Refresh();

            // The old item is selected again only if the new list contains it. For example, a
            // template that was just archived while the hide box is checked is no longer in the
            // list and stays unselected.
            if (_selectedTemplate != null && DataGridTemplates.Items.Contains(_selectedTemplate))
                DataGridTemplates.SelectedItem = _selectedTemplate;
        }

        /// <summary>
        /// Prüft ob das Doppeklicken aif das Datagrid passiert ist
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridTemplates_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The element directly under the mouse must sit inside a DataGridRow.
                // Double-clicks on the header or on empty grid space therefore do not start
                // editing.
                var obj = e.MouseDevice.DirectlyOver;
                if ((obj != null) && (obj is FrameworkElement))
                    if (((FrameworkElement)obj).FindAncestor<DataGridRow>() != null)
                        ButtonTemplateEdit_Click(null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Copies the template defaults from the given Settings into the controls. The default font
        /// is set field by field, while headline and subtotal fonts go through AugmentForm on their
        /// toolbars. SaveTemplateSettings reverses each step.
        /// </summary>
        private void RenderFormTemplateSettings(Settings settings)
        {
            // Schriftart
            DefaultFontToolbar.ButtonBold.IsChecked = settings.DefaultFontIsBold;
            DefaultFontToolbar.ButtonItalic.IsChecked = settings.DefaultFontIsItalic;
            // The underline state is still loaded and saved even though InitializeTemplates hides
            // the underline button, so a stored value passes through unchanged.
            DefaultFontToolbar.ButtonUnderlined.IsChecked = settings.DefaultFontIsUnderlined;
            DefaultFontToolbar.FontName = settings.DefaultFontFontName;
            DefaultFontToolbar.FontSize = settings.DefaultFontFontSize;
            DefaultFontToolbar.Alignment = settings.DefaultFontAlignment;
            // Überschrift
            // Zeichnung der Werte:
            DefaultHeadlineFontToolbar.AugmentForm(settings.HeadlineTextSetting);
            // Checkboxen
            CheckBoxDefaultHeadlineCreateEmptyRowStart.IsChecked = settings.HeadlineTextSetting.CreateEmptyRowStart;
            CheckBoxDefaultHeadlineCreateEmptyRowEnd.IsChecked = settings.HeadlineTextSetting.CreateEmptyRowEnd;

            //Default Subtotal Values
            DefaultSubtotalFontToolbar.AugmentForm(settings.SubtotalTextSetting);
            CheckBoxDefaultSubtotalCreateEmptyRowStart.IsChecked = settings.SubtotalTextSetting.CreateEmptyRowStart;
            CheckBoxDefaultSubtotalCreateEmptyRowEnd.IsChecked =
                settings.SubtotalTextSetting.CreateEmptyRowEnd;
            CheckBoxDefaultSubtotalValueIsBold.IsChecked = settings.DefaultSubtotalValueIsBold;
            CheckBoxDefaultSubtotalCreateLineAfter.IsChecked = settings.DefaultSubtotalCreateLineAfter;
            CheckBoxDefaultSubtotalCreatePagebreakAfter.IsChecked =
                settings.DefaultSubtotalCreatePagebreakAfter;
            CheckBoxDefaultResetSubtotal.IsChecked = settings.DefaultResetSubtotal;
            CheckBoxDefaultSubGroupCreatePosition.IsChecked = settings.DefaultSubGroupCreatePosition;

            // Pdf-Generierung
            CheckBoxEmbedFontsInPdf.IsChecked = settings.EmbedFontsInPdf;
        }

        /// <summary>
        /// Writes the control values back into the given Settings. The headline and subtotal
        /// toolbars write into the nested setting objects in place.
        /// </summary>
        private void SaveTemplateSettings(Settings settings)
        {
            //Default Values
            settings.DefaultFontIsBold = DefaultFontToolbar.ButtonBold.IsChecked.Value;
            settings.DefaultFontIsItalic = DefaultFontToolbar.ButtonItalic.IsChecked.Value;
            settings.DefaultFontIsUnderlined = DefaultFontToolbar.ButtonUnderlined.IsChecked.Value;
            settings.DefaultFontFontName = DefaultFontToolbar.FontName;
            settings.DefaultFontFontSize = DefaultFontToolbar.FontSize;
            settings.DefaultFontAlignment = DefaultFontToolbar.Alignment;
            // The headline toolbar saves before the empty-row flags are assigned, so the check box
            // values are the ones left on HeadlineTextSetting afterwards.
            DefaultHeadlineFontToolbar.Save(settings.HeadlineTextSetting);
            // Überschrift
            settings.HeadlineTextSetting.CreateEmptyRowStart = CheckBoxDefaultHeadlineCreateEmptyRowStart.IsChecked.Value;
            settings.HeadlineTextSetting.CreateEmptyRowEnd = CheckBoxDefaultHeadlineCreateEmptyRowEnd.IsChecked.Value;

            //Default Subtotal Values
            DefaultSubtotalFontToolbar.Save(settings.SubtotalTextSetting);
            settings.SubtotalTextSetting.CreateEmptyRowStart = CheckBoxDefaultSubtotalCreateEmptyRowStart.IsChecked.Value;
            settings.SubtotalTextSetting.CreateEmptyRowEnd =
                CheckBoxDefaultSubtotalCreateEmptyRowEnd.IsChecked.Value;
            settings.DefaultSubtotalValueIsBold = CheckBoxDefaultSubtotalValueIsBold.IsChecked.Value;
            settings.DefaultSubtotalCreateLineAfter = CheckBoxDefaultSubtotalCreateLineAfter.IsChecked.Value;
            settings.DefaultSubtotalCreatePagebreakAfter =
                CheckBoxDefaultSubtotalCreatePagebreakAfter.IsChecked.Value;
            settings.DefaultResetSubtotal = CheckBoxDefaultResetSubtotal.IsChecked.Value;
            settings.DefaultSubGroupCreatePosition = CheckBoxDefaultSubGroupCreatePosition.IsChecked.Value;

            // Pdf-Generierung
            settings.EmbedFontsInPdf = CheckBoxEmbedFontsInPdf.IsChecked.Value;
        }

        #endregion Template Tab
        #region Phone Tab

        /// <summary>
        /// Loads the telephony controls from _dataCollection.Configuration. It also enforces a
        /// default auto-close interval in the configuration itself.
        /// </summary>
        private void InitializeTelephonySettings()
        {

            CheckBoxPauseCallManager.IsChecked = _dataCollection.Configuration.PauseTapi;
            // prüft ob der Telefonanlagensynchronisation eigeschalte ist:
            CheckboxUseTapi.IsChecked = _dataCollection.Configuration.UseTapi;
            //Control Change 
            if (_dataCollection.Configuration.UseTapi)
            {
                // The Checked and Unchecked handlers are called directly with null arguments. This
                // brings the dependent controls in line with the loaded value even if assigning
                // IsChecked raised no event.
                CheckboxUseTapi_Checked(null, null);
            }
            else
            {
                CheckboxUseTapi_Unchecked(null, null);
            }

            //tapi specific options
            ComboBoxTapiLines.ItemsSource = TapiController.Lines;
            if (!string.IsNullOrEmpty(_dataCollection.Configuration.TapiLineName))
            {
                ComboBoxTapiLines.SelectedItem = _dataCollection.Configuration.TapiLineName;
            }

            TextBoxInternationalDialingCode.Text = _dataCollection.Configuration.InternationDialingCode.ToString();
            CheckBoxAheadInternationalDialingCode.IsChecked = _dataCollection.Configuration.AheadInternationalDialingCode;
            // Setzt die Ip-Adresse:
            TextBoxPhoneSystemIpAddress.Text = _dataCollection.Configuration.PhoneSystemIpAddress;
            // Setzt das Prefix:
            TextBoxPrefixIncomingNumbers.Text = _dataCollection.Configuration.RemovePrefixIncomingNumber;
            TextBoxPrefixOutgoingNumbers.Text = _dataCollection.Configuration.AppendingPrefixOutgoingNumber;
            TextBoxExtensionNumber.Text = _dataCollection.Configuration.ExtensionNumber;
            
            // Auswählen des Intervalls für das automatische Schließen des Anruf-Handlers:
            ComboBoxCloseCallingHandler.ItemsSource = GetMinutesIntervall();
            // A stored interval of 0 is replaced with 5 in the configuration object, not only in
            // the combo box. The value 5 is in the list from GetMinutesIntervall, so it is then
            // selected.
            if(_dataCollection.Configuration.CallingHandlerAutoCloseInterval == 0){
                _dataCollection.Configuration.CallingHandlerAutoCloseInterval = 5;            
            }

            // The interval is selected only when it is one of the offered values. For example, a
            // stored 7 is not in the list, so the combo box stays empty.
            if (ComboBoxCloseCallingHandler.Items.Contains(_dataCollection.Configuration.CallingHandlerAutoCloseInterval))
            {
                ComboBoxCloseCallingHandler.SelectedItem =
                    _dataCollection.Configuration.CallingHandlerAutoCloseInterval;
            }
        }

        /// <summary>
        /// Builds the auto-close choices in minutes: 1, 2 and 3, then every multiple of 5 from 5 to
        /// 60. The loop skips i = 0, giving 15 values in total.
        /// </summary>
        private List<int> GetMinutesIntervall()
        {
            List<int> minutesIntervall = new List<int>();
            minutesIntervall.Add(1);
            minutesIntervall.Add(2);
            minutesIntervall.Add(3);          
            for (int i = 0; i <= 60; i += 5)
            {
                if (i > 0)
                {
                    minutesIntervall.Add(i);
                }
            }
            return minutesIntervall;
        }

        /// <summary>
        /// Speichert die Configuration in dem aktulellen Configurationswert
        /// </summary>
        /// <param name="configuration"></param>
        private void SaveTelephonySettings(Configuration configuration)
        {
            int n = 0;
            // The change flag must be computed before UseTapi is overwritten on the next line,
            // otherwise it would always compare the new value with itself.
            _tapiEnabledStatusChanged = (configuration.UseTapi != CheckboxUseTapi.IsChecked);
            configuration.UseTapi = CheckboxUseTapi.IsChecked.Value;
            configuration.PauseTapi = CheckBoxPauseCallManager.IsChecked.Value;
            // The combo box holds the ints from GetMinutesIntervall, so SelectedItem is unboxed
            // straight to int.
            configuration.CallingHandlerAutoCloseInterval = (int)ComboBoxCloseCallingHandler.SelectedItem;
            configuration.PhoneSystemIpAddress = TextBoxPhoneSystemIpAddress.Text;
            configuration.TapiLineName = (string)ComboBoxTapiLines.SelectedItem;
            // If the text is not a number, TryParse sets n to 0, and 0 is stored as the dialing
            // code. ValidateTelephonySettings rejects such text beforehand only when TAPI is
            // enabled.
            Int32.TryParse(TextBoxInternationalDialingCode.Text, out n);
            configuration.InternationDialingCode = n;
            configuration.AheadInternationalDialingCode = CheckBoxAheadInternationalDialingCode.IsChecked.Value;
            configuration.RemovePrefixIncomingNumber = TextBoxPrefixIncomingNumbers.Text;
            configuration.AppendingPrefixOutgoingNumber = TextBoxPrefixOutgoingNumbers.Text;
            configuration.ExtensionNumber = TextBoxExtensionNumber.Text;

            // Der Tapikomponente neu starten bzw. initialisieren - an der Stelle, 
            // da sonst die Einstellungen im settings-Handler aktuallisiert werden --> einstellungen fehlerhaft
            if (_tapiEnabledStatusChanged)
                ((DashboardUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Dashboard)
                    .Content).EnableRestrictionChecks();
        }

        /// <summary>
        /// Prüft die Telefonie-Einstellungen
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool ValidateTelephonySettings(ref string errorMessage)
        {
            bool check = true;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            int n = 0;

            // prüft ob die Internationale Durchwahl nur 1-4 Zahlen hat bzw. ob diese eine Zahl ist:
            if (!Int32.TryParse(TextBoxInternationalDialingCode.Text, out n)
                || (n < 1 || n >= 10000 || TextBoxInternationalDialingCode.Text.Length > 4 || TextBoxInternationalDialingCode.Text.Length < 1))
            {
                check = false;
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidInternationalDialingCode"));
            }

            // prüft ob die IP-Adresse in die ip4v/ip6v konform ist
            IPAddress address = null;
            // IPAddress.TryParse accepts both IPv4 and IPv6 notation. An empty box fails.
            if (!IPAddress.TryParse(TextBoxPhoneSystemIpAddress.Text, out address))
            {
                check = false;
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidIpAddress"));
            }

            //Validatie Verbindung 
            if (ComboBoxTapiLines.SelectedItem == null)
            {
                check = false;
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidLine"));
            }

            // When TAPI is unchecked, every failure above is discarded and the result is true.
            check = CheckboxUseTapi.IsChecked.Value ? check : true;

            if (!check)
            {
                // A failed check unticks the TAPI box. A SaveTelephonySettings call made
                // afterwards therefore stores UseTapi as false and sets the change flag if TAPI
                // was enabled before.
                CheckboxUseTapi.IsChecked = false;
                errorMessage = errorMessage += stringBuilder.ToString();
            }
            return check;
        }

        #endregion Phone Tab

        #region STM Tab

        /// <summary>
        /// Fills the STM SMTP combo box with the current instance's SMTP entries sorted by Name.
        /// RenderFormSTMSettings selects from this list, so it relies on this having run first.
        /// </summary>
        private void InitializeSTMSettings()
        {
            ComboBoxStmSmtp.SetItems(DataCollection.CurrentInstance.Smtps.OrderBy(s => s.Name).ToList(), true);
        }

        private void RenderFormSTMSettings(Settings settings, Configuration configuration)
        {
            // STMBackgrounActivity
            CheckBoxRunSTM.IsChecked = configuration.StmBackgroundActivityIsEnabled;
            // The stored SMTP entry is selected by assigning SelectedItem, so it only takes effect
            // if that entry is among the items set in InitializeSTMSettings.
            ComboBoxStmSmtp.SelectedItem = settings.StmSmtp;
            TextBoxStmErrorMail.Text = settings.StmErrorMail;
        }



        #endregion STM Tab
    }
}
