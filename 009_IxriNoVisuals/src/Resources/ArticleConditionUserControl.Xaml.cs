/*
 * Lets the user edit one ArticleCondition: its accessories, condition, flaws and packaging texts,
 * a list of condition properties, images and a linked process. Initialize must run first, because
 * it creates the working property list, stores the data collection and process handler manager,
 * and binds the four commands to their buttons. AugmentForm then loads a condition into the
 * controls. Picking a template overwrites the texts and replaces the properties with copies. The
 * process commands link, view or unlink a process through the handler manager, and Save writes the
 * control values back into the same ArticleCondition.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleConditionUserControl.xaml
    /// </summary>
    public partial class ArticleConditionUserControl : UserControl
    {
        //globale Variablen
        private DataCollection _dataCollection;
        /// <summary>
        /// Owner window for every dialog this control opens: the template handler, the process
        /// handler and the delete confirmation.
        /// </summary>
        private Window _owner;

        public ArticleCondition ArticleCondition { get; private set; }
        /// <summary>
        /// Working list of properties shown in ItemsControl. It is filled by AugmentForm or a
        /// template selection, and Save hands a copy of it to ArticleCondition.
        /// </summary>
        private List<ArticleConditionProperty> _articleConditionProperties;

        /// <summary>
        /// Currently linked process. It decides whether edit and remove are enabled and is written
        /// back to ArticleCondition in Save.
        /// </summary>
        private Process _process;
        /// <summary>
        /// May be null; then selecting a process does nothing and editing opens no dialog.
        /// </summary>
        private IProcessHandlerManager _processHandlerManager;

        /// <summary>
        /// Set only by EnableReadOnlyForm and read by CanSelectProcess and CanRemoveProcess, so the
        /// edit command ignores it.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public ArticleConditionUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must come before AugmentForm, ClearForm or either ReRender method, since those use the
        /// list and data collection created here.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, IProcessHandlerManager processHandlerManager)
        {
            InitializeComponent();

            _owner = owner;
            _dataCollection = dataCollection;
            _processHandlerManager = processHandlerManager;
            _articleConditionProperties = new List<ArticleConditionProperty>();
            ImagesUserControl.Initialize(_dataCollection, _owner, OwnerType.ArticleCondition);

            TranslateControls();

            HandleCommandBindings();
            // Fills the template ComboBox from the data collection's templates as they are now.
            ReRenderTemplateComboBox();
        }

        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);

            //Überschriften
            translator.TranslateLabel(LabelArticleName, "FormArticle");

            //Reiter
            translator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            translator.TranslateTabItem(TabItemImages, "TabItemImages");
            //Formularfelder
            translator.TranslateLabel(LabelAccessories, "FormAccessories");
            translator.TranslateLabel(LabelCondition, "FormCondition");
            translator.TranslateLabel(LabelFlaws, "FormFlaws");
            translator.TranslateLabel(LabelProperties, "FormProperties");
            translator.TranslateLabel(LabelPackaging, "FormPackaging");
            translator.TranslateLabel(LabelTemplate, "FormTemplate");
            translator.TranslateLabel(LabelProcess, "FormProcess");
        }

        /// <summary>
        /// Besides the text boxes, the flag feeds the CanExecute checks of the select and remove
        /// commands through IsReadOnly.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            TextBoxAccessories.IsEnabled = !isReadOnly;
            TextBoxCondition.IsEnabled = !isReadOnly;
            TextBoxFlaws.IsEnabled = !isReadOnly;
            TextBoxPackaging.IsEnabled = !isReadOnly;

            ItemsControl.IsEnabled = false;
        }

        /// <summary>
        /// Each command is bound in HandleCommandBindings to an Executed handler and a button.
        /// </summary>
        public RoutedCommand CommandNewTemplate = new RoutedCommand();
        public RoutedCommand CommandSelectProcess = new RoutedCommand();
        public RoutedCommand CommandRemoveProcess = new RoutedCommand();
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        //allgemeine Methoden

        /// <summary>
        /// Makes command applicable for UI / buttons.
        /// </summary>
        public void HandleCommandBindings()
        {
            //CommandBinding
            CommandBinding commandBindingChoose = new CommandBinding(CommandSelectProcess, CommandSelectProcess_Executed, CanSelectProcess);
            this.CommandBindings.Add(commandBindingChoose);
            //Button zuweisen
            ButtonChooseProcess.Command = CommandSelectProcess;

            //CommandBinding
            CommandBinding commandBindingEdit = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed, CanEditProcess);
            this.CommandBindings.Add(commandBindingEdit);
            //Button zuweisen
            ButtonEditProcess.Command = CommandEditProcess;

            //CommandBinding
            CommandBinding commandBindingRemove = new CommandBinding(CommandRemoveProcess, CommandRemoveProcess_Executed, CanRemoveProcess);
            this.CommandBindings.Add(commandBindingRemove);
            //Button zuweisen
            ButtonRemoveProcess.Command = CommandRemoveProcess;

            // No CanExecute handler is given, so WPF treats the new-template command as always
            // executable.
            CommandBinding commandBindingNewTemplate = new CommandBinding(CommandNewTemplate, ButtonNewTemplate_Click);
            this.CommandBindings.Add(commandBindingNewTemplate);
            ButtonNewTemplate.Command = CommandNewTemplate;
        }

        private void CanSelectProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Selecting requires a writable form and the PROCESS/READ right of the current user's
            // combined rights mask.
            e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ");
        }
        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs a linked process and the PROCESS/EDIT right; the dialog it opens is
            // itself set read-only.
            e.CanExecute = _process != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }
        private void CanRemoveProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // Removing checks no user right, only a writable form and a linked process.
            e.CanExecute = !IsReadOnly && _process != null;
        }

        /// <summary>
        /// articleCondition must not be null because it is dereferenced throughout. A null article
        /// only hides the name row.
        /// </summary>
        public void AugmentForm(ArticleInstance article, ArticleCondition articleCondition)
        {
            if (article != null)
            {
                TextBlockArticleName.Text = article.NameAndSerialNumber;
            }
            else
            {
                GridArticleName.Visibility = System.Windows.Visibility.Collapsed;
            }
            ArticleCondition = articleCondition;

            if (articleCondition.Process == null)
            {
                if (!String.IsNullOrEmpty(articleCondition.Process?.Hashcode))
                {
                    articleCondition.Process = _dataCollection.GetProcess(articleCondition.Process?.Hashcode);
                }
            }
            if (articleCondition.Process != null)
            {
                // When the condition has no process, _process and TextBoxProcess keep whatever an
                // earlier load or selection left in them.
                _process = ArticleCondition.Process;
                TextBoxProcess.Text = _process.ToString();
            }
            TextBoxAccessories.Text = articleCondition.Accessories;
            TextBoxCondition.Text = articleCondition.Condition;
            TextBoxFlaws.Text = articleCondition.Flaws;
            TextBoxPackaging.Text = articleCondition.Packaging;
            
            ImagesUserControl.Images = articleCondition.Images;
            // Clearing RemovedImages keeps removals made for a previously shown condition out of
            // this condition's Save.
            ImagesUserControl.RemovedImages.Clear();

            _articleConditionProperties.Clear();
            // The working list is a separate list holding the condition's property objects, so a
            // template change that clears it leaves the condition's own list unchanged.
            _articleConditionProperties.AddRange(articleCondition.ArticleConditionProperties);

            ReRenderItemsControl();
        }
        /// <summary>
        /// After this ArticleCondition is null, and Save, process selection and process removal
        /// dereference it, so a new AugmentForm is needed before those. Images are not reset here.
        /// </summary>
        public void ClearForm()
        {
            ArticleCondition = null;
            _process = null;
            TextBlockArticleName.Text = string.Empty;
            TextBoxProcess.Text = string.Empty;
            // A null selection can raise ComboBoxTemplate_SelectionChanged, which clears the
            // property list and re-renders.
            ComboBoxTemplate.SelectedItem = null;

            TextBoxAccessories.Text = string.Empty;
            TextBoxCondition.Text = string.Empty;
            TextBoxFlaws.Text = string.Empty;
            TextBoxPackaging.Text = string.Empty;
            _articleConditionProperties.Clear();

            ReRenderItemsControl();
        }

        public void HideTabItemImages()
        {
            TabItemImages.Visibility = System.Windows.Visibility.Collapsed;
        }
        public void HideProcessSelection()
        {
            GridProcess.Visibility = Visibility.Collapsed;
        }
        public void HideTemplateSelection()
        {
            GridTemplate.Visibility = Visibility.Collapsed;
        }
        public void HideArticleGrid()
        {
            GridArticleName.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// Runs through CommandNewTemplate, not a direct Click subscription.
        /// </summary>
        private void ButtonNewTemplate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                ArticleConditionTemplateHandler articleConditionTemplateHandler = new ArticleConditionTemplateHandler(_dataCollection);
                articleConditionTemplateHandler.Owner = _owner;

                articleConditionTemplateHandler.ShowDialog();
                if (articleConditionTemplateHandler.Saved)
                {
                    ReRenderTemplateComboBox();
                    // Selecting the new template raises SelectionChanged, so the form is filled
                    // from it right away.
                    ComboBoxTemplate.SelectedItem = articleConditionTemplateHandler.ArticleConditionTemplate;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Overwrites the four text boxes and replaces all properties with copies of the template's
        /// ones. A null selection only empties the property list, leaving the texts as they were.
        /// </summary>
        private void ComboBoxTemplate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                _articleConditionProperties.Clear();
                ArticleConditionBase actTemplate = (sender as ComboBox).SelectedItem as ArticleConditionBase;
                if (actTemplate == null)
                {
                    ReRenderItemsControl();
                    return;
                }
                TextBoxAccessories.Text = actTemplate.Accessories;
                TextBoxCondition.Text = actTemplate.Condition;
                TextBoxFlaws.Text = actTemplate.Flaws;
                TextBoxPackaging.Text = actTemplate.Packaging;
                foreach (var acp in actTemplate.ArticleConditionProperties)
                {
                    ArticleConditionProperty actproperty = new ArticleConditionProperty();
                    // A fresh ArticleConditionProperty is passed to acp.Clone, and that new
                    // object, not acp itself, goes into the working list.
                    acp.Clone(ref actproperty);
                    _articleConditionProperties.Add(actproperty);
                }
                ReRenderItemsControl();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandSelectProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_processHandlerManager != null)
                {
                    // A null result leaves the previous process and the condition's link
                    // untouched.
                    this._process = _processHandlerManager.SelectProcess(_owner, _dataCollection);
                    if (this._process != null)
                    {
                        TextBoxProcess.Text = _process.ToString();
                        // The link is written into ArticleCondition immediately, not only on Save.
                        ArticleCondition.Process = _process;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandEditProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._process != null)
                {
                    // Both calls use null-conditionals, so a missing manager or handler simply
                    // shows nothing.
                    var processHandler = _processHandlerManager?.GetProcessHandler(_owner, _dataCollection, _process);
                    processHandler?.EnableReadOnlyForm(true, null);
                    processHandler?.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void CommandRemoveProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an OK answer to the confirmation unlinks; the condition's Process is
                // cleared immediately.
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessLink")) == MessageBoxResult.OK)
                {
                    this._process = null;
                    ArticleCondition.Process = null;
                    TextBoxProcess.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only the condition text is required. errorMessage is always overwritten and ends up
        /// empty when valid. A text of " " passes, since it is neither null nor empty.
        /// </summary>
        public bool FormIsValid(ref string errorMessage)
        {
            bool returnValue = true;
            StringBuilder sB = new StringBuilder();
            //prüfen ob Zustand eingegeben wurde
            if (String.IsNullOrEmpty(TextBoxCondition.Text))
            {
                returnValue = false;
                sB.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCondition"));
            }

            errorMessage = sB.ToString();

            return returnValue;
        }

        /// <summary>
        /// Save performs no validation of its own and always returns true; FormIsValid is a
        /// separate call.
        /// </summary>
        public bool Save()
        {
            //member zuweisen
            ArticleCondition.Process = _process;
            ArticleCondition.Accessories = TextBoxAccessories.Text;
            ArticleCondition.Condition = TextBoxCondition.Text;
            ArticleCondition.Flaws = TextBoxFlaws.Text;
            ArticleCondition.Packaging = TextBoxPackaging.Text;
            // A copy of the control's list is handed over, so a later ClearForm or template
            // change leaves the list now held by ArticleCondition untouched.
            ArticleCondition.ArticleConditionProperties = _articleConditionProperties.ToList();
            // The image lists are taken from ImagesUserControl so the condition receives both kept
            // and removed images.
            ArticleCondition.Images = ImagesUserControl.Images;
            ArticleCondition.RemovedImages = ImagesUserControl.RemovedImages;
            return true;
        }

        public void ReRenderItemsControl()
        {
            // The display uses a new list sorted by Name, for example "Color", "Size", "Weight",
            // while the working list keeps its insertion order.
            ItemsControl.ItemsSource = _articleConditionProperties.OrderBy(acp => acp.Name).ToList();
            ItemsControl.Items.Refresh();
        }
        public void ReRenderTemplateComboBox()
        {
            // OrderBy is evaluated lazily by the ComboBox, so the method is called again after a
            // template is saved to show it.
            ComboBoxTemplate.ItemsSource = _dataCollection.ArticleConditionTemplates.OrderBy(act => act.Name);
        }
    }
}
