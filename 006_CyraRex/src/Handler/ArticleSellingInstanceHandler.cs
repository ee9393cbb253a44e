/*
 * Provides the editing window for a single selling article instance, where each tab's user control
 * is filled from the article and later writes its edits back into it. The constructor runs
 * Initialize, which translates the window, sets up every tab, binds the commands, prepares the
 * lock helper and restores the stored height, and then AugmentForm loads the article into the
 * tabs. Save validates and copies the tabs into the same article object in a fixed order, then
 * either stores it or, in summary-edit mode, only marks it as changed. On load the window locks
 * the article, or turns read-only if another program holds the lock, and on close it releases only
 * a lock it took itself.
 */
using System;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Hardcodet.Wpf.TaskbarNotification;
using CyraRex.Buttons;
using CyraRex.Controller;
using CyraRex.Models;
using CyraRex.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Controller.Synchronizing;

namespace CyraRex.Handler
{
	/// <summary> Interaktionslogik für ArticleSellingInstanceHandler.xaml </summary>
	public partial class ArticleSellingInstanceHandler : Window, INotificationWindow, IStorableHandlerUserControl<ArticleInstance>, IResizableWindow
	{
		#region private variables

		DataCollection _dataCollection;
		ArticleType _type;
		ArticleInstance _article;
		/// <summary>
		/// When true, Save only flags the article as changed and does not store it, leaving storage
		/// to whoever opened the window.
		/// </summary>
		bool _summaryEdit;
		/// <summary>
		/// Created in InitializeWindowLock; LockWindow and ReleaseWindow depend on it, so it must
		/// exist before the Loaded event fires.
		/// </summary>
		SynchronizingLogDataAccessObject _syncLogDao;
		/// <summary>
		/// Set only when this window took the lock, so ReleaseWindow never frees a lock held by
		/// another program.
		/// </summary>
		bool _lockedByMe;
		/// <summary>
		/// Set when another program already held the lock; CanClearLock reads it to offer the admin
		/// clear-lock button.
		/// </summary>
		bool _windowIsLocked;

		#endregion

		#region public access methods and properties

		public ArticleInstance CurrentStorable { get { return _article; } }

		public string InfoMessage { get; set; }

		public bool Saved { get; set; }

		#endregion

		#region commands
		/// <summary>
		/// Each window creates its own command instances; HandleCommandBindings binds them to
		/// handlers, buttons and key gestures.
		/// </summary>
		public RoutedCommand CommandSave = new RoutedCommand();
		public RoutedCommand CommandCancel = new RoutedCommand();
		public RoutedCommand CommandApply = new RoutedCommand();
		public RoutedCommand CommandClearLock = new RoutedCommand();
		#endregion

		public ArticleSellingInstanceHandler(DataCollection dataCollection, ArticleInstance article, bool summaryEdit = false)
		{
			InitializeComponent();
			// _article must be assigned before Initialize, because the documents and
			// article-conditions tabs receive it during setup.
			_article = article;
			Initialize(dataCollection, article.Summary.ArticleType);
			// Set after Initialize and before any Save can run; Save reads it to decide whether to
			// store the article.
			_summaryEdit = summaryEdit;
			AugmentForm(article);

			// Applied after AugmentForm so that nothing done while filling the form can re-enable
			// these controls.
			ArticleHandlerIdentificationUserControl.ImageGetArticleNumber.Visibility = Visibility.Collapsed;
			ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;
		}

		#region CommandBindings

		public void HandleCommandBindings()
		{
			// Speichern
			CommandBinding saveCB = new CommandBinding(CommandSave, SaveButton_Click, CanSave);
			this.CommandBindings.Add(saveCB);
			this.SaveButton.Command = this.CommandSave;

			CommandBinding cancelCB = new CommandBinding(CommandCancel, CancelButton_Click);
			this.CommandBindings.Add(cancelCB);
			this.CancelButton.Command = this.CommandCancel;

			CommandBinding applyCB = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
			this.CommandBindings.Add(applyCB);
			this.ApplyButton.Command = this.CommandApply;

			// Ctrl+S applies (saves and keeps the window open), Ctrl+Enter saves and closes,
			// Escape cancels and closes.
			Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
			Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
		}

		private void CanApply(object sender, CanExecuteRoutedEventArgs e)
		{
			// Follows the Apply button's enabled state, which EnableReadOnlyForm switches off for
			// read-only forms.
			e.CanExecute = this.ApplyButton.IsEnabled;
		}

		private void CanSave(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !IsReadOnly;
		}
		#endregion

		#region Initialize and Translate

		private void Initialize(
			DataCollection dataCollection,
			ArticleType type)
		{
			// The splash screen opened here stays up until Window_Loaded stops it, so it covers
			// all tab setup and the AugmentForm call in the constructor.
			SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Localizable);
			SplashScreenFactory.SetCurrentStateInfo(
				dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

			_dataCollection = dataCollection;
			_type = type;

			// Translation runs before the tabs are initialized; EnableReadOnlyForm may later
			// replace the notice text set here.
			Translate(dataCollection);

			InitializeTabGeneral();
			InitializeTabInfo();
			// One controller instance is shared by the documents tab and the directory-documents
			// tab.
			SharepointController sharepointController = SharepointController.InitializeSharepointControllerForArticle(_dataCollection);
			InitializeTabDocuments(sharepointController);
			InitializeTabDirectoryDocuments(sharepointController);
			InitializeTabImages();
			InitializeTabNotices();
			InitializeTabArticleConditions();
			InitializeTabEmployment();
			InitializeTabProcesses();

			HistoryUserControl.Initialize(this, this._dataCollection);
			ArticleDeliveryStatusHelperTabUserControl.Initialize(this, this._dataCollection, TabManager.GetInstantiatedTabManager());
			ArticleHandlerStatisticUserControl.Initialize(this._dataCollection, this);
			ArticlePropertyValueUserControl.Initialize(this._dataCollection, this);

			// Without the READ right on reports, the statistic tab is hidden, although its control
			// is still initialized above.
			if (!UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Reports, "READ"))
			{
				TabItemStatistic.Visibility = Visibility.Collapsed;
			}

			HandleCommandBindings();
			// Must follow HandleCommandBindings' setup style and come before the Loaded event,
			// because LockWindow uses the object created here.
			InitializeWindowLock();
			LoadWindowSize();

			EnableRestrictionChecks();
		}

		private void EnableRestrictionChecks()
		{
			RestrictionController.EnableRestrictionChecks(this.TabItemArticleConditions, OwnerType.ArticleInstance, "TabItemArticleConditions");
			RestrictionController.EnableRestrictionChecks(this.TabItemArticleDeliveryStatusHelper, OwnerType.ArticleInstance, "TabItemArticleDeliveryStatusHelper");
			RestrictionController.EnableRestrictionChecks(this.TabItemDirectoryDocuments, OwnerType.ArticleInstance, "TabItemDirectoryDocuments");
			RestrictionController.EnableRestrictionChecks(this.TabItemDocuments, OwnerType.ArticleInstance, "TabItemDocuments");
			RestrictionController.EnableRestrictionChecks(this.TabItemEmployment, OwnerType.ArticleInstance, "TabItemEmployment");
			RestrictionController.EnableRestrictionChecks(this.TabItemGeneral, OwnerType.ArticleInstance, "TabItemGeneral");
			RestrictionController.EnableRestrictionChecks(this.TabItemHistory, OwnerType.ArticleInstance, "TabItemHistory");
			RestrictionController.EnableRestrictionChecks(this.TabItemImages, OwnerType.ArticleInstance, "TabItemImages");
			RestrictionController.EnableRestrictionChecks(this.TabItemInfo, OwnerType.ArticleInstance, "TabItemInfo");
			RestrictionController.EnableRestrictionChecks(this.TabItemNotices, OwnerType.ArticleInstance, "TabItemNotices");
			RestrictionController.EnableRestrictionChecks(this.TabItemPieces, OwnerType.ArticleInstance, "TabItemPieces");
			RestrictionController.EnableRestrictionChecks(this.TabItemProcesses, OwnerType.ArticleInstance, "TabItemProcesses");
			RestrictionController.EnableRestrictionChecks(this.TabItemStatistic, OwnerType.ArticleInstance, "TabItemStatistic");
			RestrictionController.EnableRestrictionChecks(this.TabItemPropertyValues, OwnerType.ArticleInstance, "TabItemPropertyValues");
		}

		public bool IsReadOnly { get; private set; }
		public object TabToOpen { get; set; }
		public object ObjectToSelect { get; set; }

		/// <summary>
		/// Read-only mode disables Save and Apply and passes the flag to each editable tab control.
		/// The notice bar appears only when the form is read-only and a non-empty message is given;
		/// any other call hides it, so calling with false clears an earlier archive or lock notice.
		/// </summary>
		public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
		{
			IsReadOnly = isReadOnly;
			if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
			{
				LabelInfoNotice.Content = readOnlyMessage;
				GridInfoNotice.Visibility = Visibility.Visible;
			}
			else
			{
				GridInfoNotice.Visibility = Visibility.Collapsed;
			}

			ArticleHandlerDefinitionUserControl.EnableReadOnlyForm(isReadOnly);
			ArticleHandlerIdentificationUserControl.EnableReadOnlyForm(isReadOnly);
			ArticleHandlerMileageUserControl.EnableReadOnlyForm(isReadOnly);
			ArticleHandlerPurchasingUserControl.EnableReadOnlyForm(isReadOnly);
			ArticleHandlerWarehouseStoragePlaceUserControl.EnableReadOnlyForm(isReadOnly);
			DocumentUserControl.EnableReadOnlyForm(isReadOnly);
			ImageUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
			NoticeUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
			ArticlePropertyValueUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);

			SaveButton.IsEnabled = !isReadOnly;
			ApplyButton.IsEnabled = !isReadOnly;
		}

		private void Translate(
			DataCollection dataCollection)
		{
			ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
			controlTranslator.TranslateWindow(this, "ArticleEditor");
			
			controlTranslator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
			controlTranslator.TranslateTabItem(TabItemPieces, "TabItemPieces");
			controlTranslator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
			controlTranslator.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
			controlTranslator.TranslateTabItem(TabItemImages, "TabItemImages");
			controlTranslator.TranslateTabItem(TabItemHistory, "TabItemHistory");
			controlTranslator.TranslateTabItem(TabItemEmployment, "TabItemEmployment");
			controlTranslator.TranslateTabItem(TabItemProcesses, "TabItemProcesses");
			controlTranslator.TranslateTabItem(TabItemNotices, "TabItemNotices");
			controlTranslator.TranslateTabItem(TabItemArticleConditions, "TabItemArticleConditions");
			controlTranslator.TranslateTabItem(TabItemStatistic, "TabItemStatistics");
			controlTranslator.TranslateTabItem(TabItemArticleDeliveryStatusHelper, "TabItemArticleDeliveryStatusHelper");
			controlTranslator.TranslateTabItem(TabItemPropertyValues, "TabItemGenericProperties");

			LabelInfoNotice.Content = controlTranslator.TranslateCode("InfoNoticeArticleSingle");
			
			controlTranslator.TranslateButton(this.SaveButton, "ButtonSave");
			controlTranslator.TranslateButton(this.CancelButton, "ButtonCancel");
			controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");
		}
		#endregion

		#region AugmentForm functions (Display data)

		/// <summary>
		/// Fills every tab from the given article and sets the window title. Archived articles end
		/// with the form forced read-only, with a notice that appends the archive reason when one
		/// is stored.
		/// </summary>
		public void AugmentForm(ArticleInstance article)
		{
			Title = ArticleSummaryController.GetWindowTitle(article);

			AugmentFormGeneral(article);
			AugmentFormInfo(article);
			AugmentFormPieces(article, article?.Summary?.ArticleVariation);
			AugmentFormDocuments(article);
			AugmentFormDirectoryDocuments(article);
			AugmentFormImages(article);
			AugmentFormNotices(article);
			AugmentFormArticleConditions(article);
			AugmentFormProcesses(article);
			ArticleHandlerStatisticUserControl.PrepareData(article);
			// The history tab is tied to the article through its hashcode, with the article
			// participator type.
			HistoryUserControl.OwnerHashcode = article.Hashcode;
			HistoryUserControl.ParticipatorType = HistoryParticipatorType.Article;
			HistoryUserControl.IsHistoryEnableable = true;

			ArticleDeliveryStatusHelperTabUserControl.AugmentForm(ArticleDeliveryStatusHelper.LoadHelperForArticle(_dataCollection.Configuration, _dataCollection.Client, article));
			ArticlePropertyValueUserControl.AugmentForm(article, OwnerType.ArticleInstance, ArticleType.Selling.NumericValue, ArticleInstanceSummaryManagementType.Instance, article.Summary.ManagementType);

			if (article.IsArchived)
			{
				string archiveReasonMessage = _dataCollection.GetTranslation("InfoNoticeArticleArchived");
				if (!string.IsNullOrEmpty(article.ArchivedReason))
				{
					// Example: with an archive reason, the notice reads as the archived text, then
					// the translated reason label, then the stored reason, separated by single
					// spaces.
					archiveReasonMessage = $"{archiveReasonMessage} {_dataCollection.GetTranslation("FormReason")} {article.ArchivedReason}";
				}

				EnableReadOnlyForm(true, archiveReasonMessage);
			}
		}

		/// <summary>
		/// The variation combo box is disabled here and again in the constructor, yet a selection
		/// handler is still attached so a variation change re-evaluates the pieces tab.
		/// </summary>
		private void InitializeTabGeneral()
		{
			this.ArticleHandlerDefinitionUserControl.Initialize(this, this._dataCollection, this._type);
			this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.IsEnabled = false;
			this.ArticleHandlerIdentificationUserControl.Initialize(this, this._dataCollection, this._type, EditMode.Summary);
			this.ArticleHandlerWarehouseStoragePlaceUserControl.Initialize(this, this._dataCollection, this._type);
			this.ArticleHandlerMileageUserControl.Initialize(this, this._dataCollection, this._type);
			this.ArticleHandlerPurchasingUserControl.Initialize(this, this._dataCollection, this._type);
			this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectionChanged += ArticleVarationComboBox_SelectionChanged;
		}

		private void AugmentFormGeneral(ArticleInstance article)
		{
			ArticleHandlerDefaultImageUserControl.AugmentForm(article.Summary);
			ArticleHandlerDefinitionUserControl.AugmentForm(article.Summary);
			// The definition control is always read-only in this window, and SaveGeneral writes
			// nothing back from it, though TabGeneralIsValid still validates it.
			ArticleHandlerDefinitionUserControl.EnableReadOnlyForm(true);

			ArticleHandlerIdentificationUserControl.AugmentForm(article);
			ArticleHandlerWarehouseStoragePlaceUserControl.AugmentForm(article);
			ArticleHandlerMileageUserControl.AugmentForm(article);
			ArticleHandlerPurchasingUserControl.AugmentForm(article);
		}

		private void ArticleVarationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// A null selection happens while the combo box is cleared or refilled and is
				// ignored.
				if (this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem != null)
				{
					AugmentFormPieces(this._article, (ArticleVariation)this.ArticleHandlerDefinitionUserControl.ArticleVariationComboBox.SelectedItem);
				}
			}
			catch (Exception ex) { ex.Log(); }
		}

		/// <summary>
		/// The builder starts from the incoming text so earlier messages are kept. Both validators
		/// always run, even after the first fails, so one popup can list every error on the tab.
		/// </summary>
		private bool TabGeneralIsValid(ref string errorMessage)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(errorMessage);
			bool isValid = true;

			if (!this.ArticleHandlerDefinitionUserControl.IsValid(sb, false))
			{
				isValid = false;
			}
			if (!this.ArticleHandlerIdentificationUserControl.IsValid(sb, null))
			{
				isValid = false;
			}

			errorMessage = sb.ToString();
			return isValid;
		}

		private bool SaveGeneral(ArticleInstance article)
		{
			string errorMessage = string.Empty;
			bool result = TabGeneralIsValid(ref errorMessage);

			// Data is written into the article only when the whole tab validates.
			if (result)
			{
				this.ArticleHandlerIdentificationUserControl.Save(article);
				this.ArticleHandlerWarehouseStoragePlaceUserControl.Save(article);
				this.ArticleHandlerMileageUserControl.Save(article);
				this.ArticleHandlerPurchasingUserControl.Save(article);
				return result;
			}
			{
				this.TabControl.SelectedItem = this.TabItemGeneral;
				PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
				return result;
			}
		}

		private void InitializeTabInfo()
		{
			ArticleHandlerInfoUserControl.Initialize(this, this._dataCollection, this._type);
			ArticleHandlerInfoUserControl.EnableReadOnlyForm(true);
		}

		private void AugmentFormInfo(ArticleInstance article)
		{
			ArticleHandlerInfoUserControl.AugmentForm(article.Summary);
		}

		/// <summary>
		/// The pieces tab is shown for container variations, titled as pieces, or for articles
		/// whose summary has components, titled as components. Example: a non-container article
		/// with components gets a visible tab with the components header; a non-container without
		/// components hides the tab. The pieces control is re-initialized and refilled on every
		/// call that leaves the tab visible.
		/// </summary>
		private void AugmentFormPieces(ArticleInstance article, ArticleVariation variation)
		{
			if (variation == ArticleVariation.Container ||
				(article != null && article.Summary.HasComponents))
			{
				TabItemPieces.Visibility = Visibility.Visible;
				if (variation == ArticleVariation.Container)
				{
					TabItemPieces.Header = _dataCollection.GetTranslation("TabItemPieces");
				}
				else
				{
					TabItemPieces.Header = _dataCollection.GetTranslation("TabItemComponents");
				}
			}
			else
			{
				TabItemPieces.Visibility = Visibility.Collapsed;
			}

			if (article != null && TabItemPieces.Visibility == Visibility.Visible)
			{
				ArticleHandlerPiecesUserControl.Initialize(this, this._dataCollection, this._type, false);
				ArticleHandlerPiecesUserControl.AugmentForm(article);
			}
		}

		private bool SavePieces(ArticleInstance article)
		{
			// Always returns true; the pieces control writes into both the summary and the
			// instance.
			ArticleHandlerPiecesUserControl.Save(article.Summary, article);
			return true;
		}

		private void InitializeTabDocuments(SharepointController sharepointController)
		{
			DocumentUserControl.Initialize(_dataCollection, this, OwnerType.ArticleInstance, _article, sharepointController);
			// Changes of material grouping in the definition control are forwarded to the
			// documents control.
			this.ArticleHandlerDefinitionUserControl.MaterialGroupingCombobox.SelectionChanged += DocumentUserControl.MaterialGroupingCombobox_SelectionChanged;
		}

		private void AugmentFormDocuments(ArticleInstance article)
		{
			DocumentUserControl.Documents = article.Documents;
		}

		private bool TabDocumentsIsValid(ref string errorMessage)
		{
			return DocumentUserControl.IsValid(ref errorMessage);
		}

		private bool SaveDocuments(ArticleInstance article)
		{
			string errorMessage = string.Empty;
			bool result = TabDocumentsIsValid(ref errorMessage);

			if (result)
			{
				// The control's Save runs before its lists are read, so the article gets the
				// finished document and removed-document lists.
				DocumentUserControl.Save();
				article.Documents = DocumentUserControl.Documents;
				article.RemovedDocuments = DocumentUserControl.RemovedDocuments;
				return result;
			}
			{
				this.TabControl.SelectedItem = this.TabItemDocuments;
				PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
				return result;
			}
		}

		private void InitializeTabDirectoryDocuments(SharepointController sharepointController)
		{
			// The directory-documents tab is editable according to the user's ARTICLE EDIT right.
			DirectoryDocumentsUserControl.Initialize(_dataCollection, this, UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
				"ARTICLE", "EDIT"));
			DirectoryDocumentsUserControl.SharepointController = sharepointController;
		}

		private void AugmentFormDirectoryDocuments(ArticleInstance article)
		{
			DirectoryDocumentsUserControl.SelectedPath = article.DirectoryDocumentPath;
			DirectoryDocumentsUserControl.SourceDocuments = article.Documents;
			DirectoryDocumentsUserControl.Storable = article;
		}

		/// <summary>
		/// Runs after SaveDocuments in Save, which has just replaced article.Documents, so the
		/// directory documents are merged into that new list instead of being overwritten. It then
		/// works out the article's document folder and, if the folder changed, repoints the stored
		/// paths. It always returns true.
		/// </summary>
		private bool SaveDirectoryDocuments(ArticleInstance article)
		{
			#region Alte Dokumente ermitteln und vorhandene einfügen
			string remoteFolderPath = string.Empty;
			// Returns the local root folder and may also fill remoteFolderPath through the ref
			// argument.
			string localFolderPath = DirectoryDocumentController.GetRootFolderForStorable(_dataCollection, article, ref remoteFolderPath);

			foreach (Document doc in DirectoryDocumentsUserControl.Documents)
			{
				// Documents are matched by hashcode; one already in the list is skipped, so
				// merging twice adds nothing new.
				if (article.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
				{
					article.Documents.Add(doc);
				}
			}

			foreach (Document doc in DirectoryDocumentsUserControl.RemovedDocuments)
			{
				if (article.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
				{
					article.RemovedDocuments.Add(doc);
				}
			}
			#endregion

			#region Ordnerstruktur erstellen

			// With a SharePoint controller, the remote folder is rebuilt as site, then
			// required-documents path, then the article's path-optimized name and number,
			// replacing any value from GetRootFolderForStorable.
			if (DirectoryDocumentsUserControl.SharepointController != null)
			{
				remoteFolderPath =
					SharepointController.CombinePaths(
					SharepointController.CombinePaths(
						_dataCollection.IxriNoSettings.SharepointArticleSharepointSite,
						_dataCollection.IxriNoSettings.SharepointArticleRequiredDocumentsPath),
						article.NameAndNumberPathOptimized);
			}

			// The old path is kept to detect a folder change and to rewrite the file paths of
			// existing documents.
			string originalDirectoryDocumentPath = article.DirectoryDocumentPath;
			article.DirectoryDocumentPath =
				DirectoryDocumentController.GetDirectoryDocumentPath(
					_dataCollection,
					remoteFolderPath,
					localFolderPath,
					DirectoryDocumentsUserControl.SelectedPath,
					DirectoryDocumentsUserControl.SharepointController,
					article.DirectoryDocumentPath);

			if (originalDirectoryDocumentPath != article.DirectoryDocumentPath)
			{
				foreach (Document doc in article.Documents)
				{
					if (doc.DocumentType == DocumentType.SharepointDocument || doc.DocumentType == DocumentType.DirectoryDocument)
					{
						// Every occurrence of the old folder text in a file path is replaced by
						// the new one. Example: old folder A\X and new folder A\Y turn A\X\f.pdf
						// into A\Y\f.pdf. With no old folder, paths stay unchanged but the
						// documents are still flagged as changed.
						if (!string.IsNullOrEmpty(originalDirectoryDocumentPath))
							doc.FilePath = doc.FilePath.Replace(originalDirectoryDocumentPath, article.DirectoryDocumentPath);
						doc.HasChanged = true;
					}
				}
			}

			// The control is pointed at the final folder so a later Apply works with the new path.
			DirectoryDocumentsUserControl.SelectedPath = article.DirectoryDocumentPath;

			#endregion

			return true;
		}

		private void InitializeTabNotices()
		{
			this.NoticeUserControl.Initialize(this._dataCollection, this, OwnerType.ArticleInstance);
		}

		private void AugmentFormNotices(ArticleInstance article)
		{
			NoticeUserControl.Notices = article.Notices;
		}

		private bool SaveNotices(ArticleInstance article)
		{
			article.Notices = NoticeUserControl.Notices;
			return true;
		}

		private void InitializeTabArticleConditions()
		{
			ArticleConditionsUserControl.Initialize(_dataCollection, this, ProcessHandlerManager.Instance, _article);
		}

		private void AugmentFormArticleConditions(ArticleInstance article)
		{
			ArticleConditionsUserControl.ArticleConditions = article.ArticleConditions;
		}

		private bool SaveArticleConditions(ArticleInstance article)
		{
			article.ArticleConditions = ArticleConditionsUserControl.ArticleConditions;
			// Each condition gets a back reference to this article before the list is passed to
			// the shared collection through AddUniqueRange.
			article.ArticleConditions.ForEach(ac => ac.Article = article);
			_dataCollection.ArticleConditions.AddUniqueRange(article.ArticleConditions);
			return true;
		}

		private void InitializeTabImages()
		{
			this.ImageUserControl.Initialize(this._dataCollection, this, OwnerType.ArticleInstance);
			// When the user picks a new default image, the header image in the General tab updates
			// right away.
			this.ImageUserControl.DefaultImageChangedEvent += new ImagesUserControl.DefaultImageChangedHandler(ImageUserControl_DefaultImageChangedEvent);
		}

		void ImageUserControl_DefaultImageChangedEvent(IxriNo.DataWarehouse.Models.Storable.Image image)
		{
			try
			{
				ArticleHandlerDefaultImageUserControl.AugmentForm(image);
			}
			catch (Exception ex) { ex.Log(CurrentStorable); }
		}

		private void AugmentFormImages(ArticleInstance article)
		{
			ImageUserControl.Images = article.Images;
		}

		private bool SaveImages(ArticleInstance article)
		{
			article.Images = ImageUserControl.Images;
			article.RemovedImages = ImageUserControl.RemovedImages;
			return true;
		}

		private void InitializeTabEmployment()
		{
			// The employment control starts with no data; TabControl_SelectionChanged renders it
			// only when its tab is opened.
			PersonHandlerEmploymentUserControl.Initialize(this._dataCollection, this, null);
		}

		private void InitializeTabProcesses()
		{
			ProcessUserControl.Initialize(
				owner: this,
				_dataCollection,
				tabManager: TabManager.GetInstantiatedTabManager(),
				tabIdToRefresh: TabManagerTabs.Process.StringValue,
				enablePrintOverride: true,
				gridColumns: null);
		}

		private void AugmentFormProcesses(ArticleInstance article)
		{
			this.ProcessUserControl.DisplayProcessesForArticle(_dataCollection, article);
		}

		#endregion

		#region Validate and Save

		/// <summary>
		/// Checks only the mileage and purchasing controls; because of the &amp;&amp; operator,
		/// purchasing is not checked when mileage fails. Save does not call this method.
		/// </summary>
		public bool Validate()
		{
			return ArticleHandlerMileageUserControl.IsValid() && ArticleHandlerPurchasingUserControl.IsValid();
		}

		/// <summary>
		/// Tab data is written into the existing article in a fixed order, stopping at the first
		/// tab that fails. Tabs written before the failure stay changed on the article object;
		/// CancelButton_Click undoes this through ResetChanges. Afterwards the article is either
		/// stored or, in summary-edit mode, only flagged as changed. Returns false on validation or
		/// storage failure; storage exceptions are logged, not rethrown.
		/// </summary>
		public bool Save()
		{
			if (_article == null)
			{
				_article = new ArticleInstance();
				_article.IsLoaded = true;

				ExceptionLog.LogDebug($"Hier sollte man nicht mehr reinkommen. Bitte prüfen warum die Instanz null war, damit eine Summary übergeben werden kann");
			}

			// Captured before storing so a change in HasComponents caused by the save can be
			// detected afterwards.
			bool hasComponents = _article.Summary.HasComponents;

			#region Sichere Daten in Objekt schreiben
			// Erstmal nur bestehende Objekt anpassen
			if (!SaveGeneral(_article))
			{
				return false;
			}			
			// The pieces tab is saved only for the CONTAINER variation or for articles with
			// components, the same cases in which AugmentFormPieces shows the tab.
			if (_article.Summary.ArticleVariation.Value == "CONTAINER" ||
				_article.Summary.HasComponents)
			{
				if (!SavePieces(_article))
				{
					return false;
				}
			}
			if (!SaveDocuments(_article))
			{
				return false;
			}
			if (!SaveDirectoryDocuments(_article))
			{
				return false;
			}
			if (!SaveImages(_article))
			{
				return false;
			}
			if (!SaveNotices(_article))
			{
				return false;
			}
			if (!SaveArticleConditions(_article))
			{
				return false;
			}

			ArticlePropertyValueUserControl.Save(_article);
			#endregion

			if (!_summaryEdit)
			{
				try
				{
					SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Localizable);
					SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSave"));
					ArticleInstanceHandler.SaveSingleArticle(_dataCollection, _article);

					// If storing changed whether the article has components, the pieces tab is
					// shown, hidden or renamed to match.
					if (hasComponents != _article?.Summary?.HasComponents)
					{
						AugmentFormPieces(_article, _article.Summary?.ArticleVariation);
					}

					return true;
				}
				catch (Exception ex)
				{
					ex.Log(CurrentStorable);
					return false;
				}
				finally
				{
					// The splash screen is closed whether storing succeeds or throws.
					SplashScreenFactory.StopSplashScreen();
				}
			}
			else
			{
				// In summary-edit mode nothing is stored here; the flag tells the opener that the
				// article needs saving.
				_article.HasChanged = true;
				return true;
			}
		}

		private void SaveButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (Save())
				{
					// Saved must be set before Close so Window_Closing skips its save prompt and
					// Window_Closed refreshes the article grid.
					Saved = true;
					Close();
				}
			}
			catch (Exception ex) { ex.Log(CurrentStorable); }
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Discards changes already made to the article object, including changes left by
				// an earlier Save that failed partway.
				_article.ResetChanges();
				Close();
			}
			catch (Exception ex) { ex.Log(CurrentStorable); }
		}

		private void CommandApply_Executed(object sender, RoutedEventArgs e)
		{
			try
			{
				if (Save())
				{
					// Once set, Saved stays true even if a later Apply fails, so closing still
					// refreshes the article grid.
					Saved = true;
				}
			}
			catch (Exception ex) { ex.Log(CurrentStorable); }
		}

		private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// SelectionChanged also bubbles up from nested selectors such as combo boxes; only
				// events raised by the TabControl itself (the exact type) are handled.
				if (e.OriginalSource != null && e.OriginalSource.GetType() == typeof(TabControl))
				{
					if (TabControl.SelectedItem == TabItemEmployment)
					{
						// Employment data is rendered only when its tab is opened, for this single
						// article.
						PersonHandlerEmploymentUserControl.RenderData(new List<ArticleInstance>() { _article });
					}
				}
			}
			catch (Exception ex) { ex.Log(); }
		}

		#endregion
		#region Lock

		private void InitializeWindowLock()
		{
			_syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

			CommandBinding clearLockCB = new CommandBinding(CommandClearLock, CommandClearLock_Executed, CanClearLock);
			this.CommandBindings.Add(clearLockCB);
			// The button text comes from the translation table, because this button is not handled
			// in Translate.
			this.ButtonClearLock.Command = this.CommandClearLock;
			this.ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
		}

		private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
		{
			// Clearing a lock is possible only when another program holds the lock, an article is
			// loaded and the user holds the ADMINISTRATION ADMINISTRATE right.
			e.CanExecute = _windowIsLocked
				&& _article != null
				&& UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");

			// The clear-lock area is shown or hidden every time WPF re-evaluates this command, so
			// its visibility always follows CanExecute.
			GridClearLock.Visibility = e.CanExecute ? Visibility.Visible : Visibility.Collapsed;
		}

		private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
		{
			try
			{
				if (PopupControls.OkCancelDialogue(this, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"),
					_dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) == MessageBoxResult.OK)
				{
					// Frees the other program's lock only after the user confirms with OK; this
					// window stays read-only and does not take the lock itself.
					SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, _article);
				}
			}
			catch (Exception ex) { ex.Log(CurrentStorable); }
		}

		/// <summary>
		/// Called from Window_Loaded. If another program holds the article, the form turns
		/// read-only with a notice that names that program; otherwise this window takes the lock
		/// and records that it owns it.
		/// </summary>
		private void LockWindow()
		{
			if (_article != null)
			{
				string programm = null;
				// The ref argument receives the name of the program that holds the lock, used in
				// the notice.
				if (_syncLogDao.ObjectIsLocked(_article, ref programm))
				{
					this.EnableReadOnlyForm(true, $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({programm})");
					_windowIsLocked = true;
				}
				else
				{
					_syncLogDao.LockObject(_article);
					_lockedByMe = true;
				}
			}
		}

		private void ReleaseWindow()
		{
			// Releases only a lock taken by this window; a read-only window locked by another
			// program leaves that lock alone.
			if (_article != null && _lockedByMe)
			{
				_syncLogDao.ReleaseObject(_article);
			}
		}
		#endregion

		private void Window_SourceInitialized(object sender, EventArgs e)
		{
			try
			{
				this.HideMinimizeButton();
			}
			catch (Exception ex) { ex.Log(); }
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Ends the splash screen opened in Initialize, then takes the lock once the window
				// is fully loaded.
				SplashScreenFactory.StopSplashScreen(true);
				this.Activate();
				LockWindow();
			}
			catch (Exception ex) { ex.Log(CurrentStorable); }
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			try
			{
				// The lock is released before cleanup, so it is freed even if the owner refresh
				// that follows fails.
				ReleaseWindow();
				CleanUpGarbage();

				if (this.Owner != null)
				{
					// The article grid in the owner is refreshed only after at least one
					// successful Save or Apply.
					if (Saved)
					{
						TabManager.Instance(Owner, null, _dataCollection)
							.RefreshDataGrid(TabManagerTabs.Article);
					}
					this.Owner.Activate();
				}
			}
			catch (Exception ex) { ex.Log(CurrentStorable); }
		}

		public void LoadWindowSize()
		{
			// A stored height is used only when it is positive and within MinHeight and MaxHeight.
			// Example: a stored 0, or a height above MaxHeight, is ignored and the XAML height
			// remains.
			if (_dataCollection.Configuration.ArticleSellingSingleHandlerHeight > 0)
			{
				if (_dataCollection.Configuration.ArticleSellingSingleHandlerHeight >= this.MinHeight
					&& _dataCollection.Configuration.ArticleSellingSingleHandlerHeight <= this.MaxHeight)
				{
					this.Height = _dataCollection.Configuration.ArticleSellingSingleHandlerHeight;
				}
			}
		}

		public void SaveWindowSize()
		{
			// Runs on every size change, so the configuration always holds the latest height.
			_dataCollection.Configuration.ArticleSellingSingleHandlerHeight = this.Height;
		}

		private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			try
			{
				SaveWindowSize();
			}
			catch (Exception ex) { ex.Log(CurrentStorable); }
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// The prompt appears only for an editable, unarchived, unsaved article whose user
				// has save-on-close questions turned on.
				if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved && _article != null && !_article.IsArchived && !IsReadOnly)
				{
					MessageBoxResult res = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);
					if (res == MessageBoxResult.Yes)
					{
						// Yes saves and closes, or keeps the window open if Save fails; No closes
						// without saving; Cancel keeps the window open.
						if (Save())
						{
							Saved = true;
						}
						else
						{
							e.Cancel = true;
						}
					}
					else if (res == MessageBoxResult.Cancel)
					{
						e.Cancel = true;
					}
				}
			}
			catch (Exception ex) { ex.Log(CurrentStorable); }
		}

		/// <summary>
		/// Releases resources held by the processes, employment and directory-documents controls
		/// when the window closes.
		/// </summary>
		private void CleanUpGarbage()
		{
			this.ProcessUserControl.CleanUpGarbage();
			this.PersonHandlerEmploymentUserControl.CleanUpGarbage();
			this.DirectoryDocumentsUserControl.CleanUpGarbage();
		}
	}
}
