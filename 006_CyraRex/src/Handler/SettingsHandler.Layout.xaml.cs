/*
 * Builds the settings window in code as a Grid with two columns and two rows. The left column
 * holds a vertical stack of navigation buttons, the right column holds one overlapping Grid per
 * settings page, and the bottom row holds a footer of action buttons. InitializeComponent drives
 * construction top-down and calls one Build method per page in a fixed order. Each Build method
 * creates controls through the helpers Add, Row, Page and AddTab and stores each control in a
 * field with the same name. Handlers are attached right after their control exists, so the fields
 * are only usable once InitializeComponent has run.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.Visuals.Resources;
using CyraRex.Buttons;

namespace CyraRex.Handler
{
	public partial class SettingsHandler : Window
	{
		/// <summary>
		/// Replaces the window's Content with a freshly built tree and fills the control fields as
		/// a side effect. Loaded and Closed are subscribed first, before any page exists. Both use
		/// +=, so running the method a second time would attach each handler twice. It would also
		/// swap in a second tree and repoint the fields at the newer controls, while anything still
		/// holding the old controls keeps them.
		/// </summary>
		public void InitializeComponent()
		{
			Loaded += Window_Loaded;
			Closed += Window_Closed;

			Grid root = new Grid();
			root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			root.ColumnDefinitions.Add(new ColumnDefinition());
			root.RowDefinitions.Add(new RowDefinition());
			root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			Content = root;

			StackPanel navigation = new StackPanel();
			root.Children.Add(navigation);
			BuildNavigation(navigation);

			Grid pages = new Grid();
			Grid.SetColumn(pages, 1);
			root.Children.Add(pages);
			BuildWelcome(pages);
			BuildLocalization(pages);
			BuildClients(pages);
			BuildBankAccounts(pages);
			BuildGenericNumbers(pages);
			BuildWorkflow(pages);
			BuildRequiredFields(pages);
			BuildReminders(pages);
			BuildExportSettings(pages);
			BuildNetworkPathSettings(pages);
			BuildTimeRequests(pages);
			BuildSharepoint(pages);
			BuildTemplates(pages);
			BuildTelephony(pages);
			BuildSTM(pages);
			BuildCashRegister(pages);
			BuildProcessScreens(pages);
			BuildOfficeScreens(pages);
			BuildScreenAutomation(pages);
			BuildInterfaces(pages);

			StackPanel footer = Row(root);
			Grid.SetRow(footer, 1);
			Grid.SetColumnSpan(footer, 2);
			BuildFooter(footer);
		}

		/// <summary>
		/// Creates a control of type T with the given Name, appends it to the end of
		/// parent.Children and returns it, so the caller can keep it in a field and attach
		/// handlers. The new() constraint limits T to types with a public parameterless
		/// constructor. The FrameworkElement constraint is what makes Name settable. Callers pass
		/// nameof(field), which keeps Name equal to the field name even after a rename.
		/// </summary>
		private static T Add<T>(Panel parent, string name) where T : FrameworkElement, new()
		{
			// Name must be empty or a valid identifier, and WPF throws an ArgumentException
			// otherwise; nameof of a field always yields a valid identifier. Setting Name from
			// code does not call RegisterName, so FindName on the window locates these controls
			// only if they are registered separately. The returned field is the direct handle.
			T element = new T { Name = name };
			// Children are appended, so the order of Add calls inside a Build method is the
			// on-screen order within that panel. An element that already has a logical parent
			// cannot be added to another one. Creating a new T on each call keeps that exception
			// from happening here.
			parent.Children.Add(element);
			return element;
		}

		/// <summary>
		/// Returns a horizontal StackPanel already appended to parent, which the Build methods fill
		/// left to right, usually with a Label, an editor and sometimes an info Image. Separate row
		/// StackPanels share no column sizing. So the editor in each row starts wherever that row's
		/// own Label ends, and consecutive rows line up only if their Labels happen to be equally
		/// wide.
		/// </summary>
		private static StackPanel Row(Panel parent)
		{
			StackPanel row = new StackPanel { Orientation = Orientation.Horizontal };
			parent.Children.Add(row);
			return row;
		}

		/// <summary>
		/// Builds the scrollable body of a page: a vertical StackPanel inside an unnamed
		/// ScrollViewer, which is added to the page Grid. It returns the StackPanel, so callers add
		/// rows to it rather than to the Grid. Inside the ScrollViewer the panel is measured with
		/// unlimited height, and with Auto visibility the scroll bar appears only when the rows are
		/// taller than the viewport. For example, 40 rows of 30 pixels need 1200 pixels and will
		/// scroll in a 660-pixel area.
		/// </summary>
		private static StackPanel Page(Grid grid)
		{
			StackPanel panel = new StackPanel();
			// The ScrollViewer is not kept in any field, so it can be reached only through the
			// page Grid's Children. HorizontalScrollBarVisibility keeps its ScrollViewer default
			// of Disabled. The content is therefore measured to the viewport width, and a
			// horizontal row wider than the page is clipped rather than scrolled sideways.
			grid.Children.Add(new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = panel });
			return panel;
		}

		/// <summary>
		/// Gives tabItem a fresh StackPanel as its Content, appends the item to tabControl.Items
		/// and returns the panel for the caller to fill. The caller creates the TabItem itself, so
		/// it can store it in a named field before the tab is added. Tabs appear in the order
		/// AddTab is called.
		/// </summary>
		private static StackPanel AddTab(TabControl tabControl, TabItem tabItem)
		{
			StackPanel panel = new StackPanel();
			tabItem.Content = panel;
			tabControl.Items.Add(tabItem);
			return panel;
		}

		/// <summary>
		/// Fills the left column with twenty Buttons, which matches the twenty page Build calls in
		/// InitializeComponent. They are stacked vertically in the order listed. This method sets
		/// neither Content nor Click, so each button shows no caption and does nothing until those
		/// are assigned.
		/// </summary>
		private void BuildNavigation(Panel navigation)
		{
			ButtonWelcome = Add<Button>(navigation, nameof(ButtonWelcome));
			// By position this is the second button, and the second page built is
			// GridLocalization. Button and page names therefore do not match for this pair, so a
			// lookup that derives a page name from a button name would not find this page.
			ButtonGeneralSettings = Add<Button>(navigation, nameof(ButtonGeneralSettings));
			ButtonClients = Add<Button>(navigation, nameof(ButtonClients));
			ButtonBankAccounts = Add<Button>(navigation, nameof(ButtonBankAccounts));
			ButtonGenericNumbers = Add<Button>(navigation, nameof(ButtonGenericNumbers));
			ButtonWorkflow = Add<Button>(navigation, nameof(ButtonWorkflow));
			ButtonRequiredFields = Add<Button>(navigation, nameof(ButtonRequiredFields));
			ButtonReminders = Add<Button>(navigation, nameof(ButtonReminders));
			ButtonExportSettings = Add<Button>(navigation, nameof(ButtonExportSettings));
			ButtonNetworkPathSettings = Add<Button>(navigation, nameof(ButtonNetworkPathSettings));
			ButtonSharepoint = Add<Button>(navigation, nameof(ButtonSharepoint));
			ButtonTimeRequests = Add<Button>(navigation, nameof(ButtonTimeRequests));
			ButtonTemplates = Add<Button>(navigation, nameof(ButtonTemplates));
			ButtonTelephony = Add<Button>(navigation, nameof(ButtonTelephony));
			ButtonSTM = Add<Button>(navigation, nameof(ButtonSTM));
			ButtonCashRegister = Add<Button>(navigation, nameof(ButtonCashRegister));
			ButtonProcessScreens = Add<Button>(navigation, nameof(ButtonProcessScreens));
			ButtonOfficeScreens = Add<Button>(navigation, nameof(ButtonOfficeScreens));
			ButtonScreenAutomation = Add<Button>(navigation, nameof(ButtonScreenAutomation));
			ButtonInterfaces = Add<Button>(navigation, nameof(ButtonInterfaces));
		}

		/// <summary>
		/// The smallest page: a page Grid whose scrollable panel holds a headline TextBlock and an
		/// intro TextBlock. No Text is set on either one here, so the page renders empty until the
		/// fields receive text.
		/// </summary>
		private void BuildWelcome(Panel pages)
		{
			// Each page starts the same way. Add<Grid> puts the page Grid into pages, then Page
			// wraps the page's content panel in a ScrollViewer inside that Grid. Only the Grid is
			// kept in a field, so it is the one handle that covers the whole page, for example
			// when changing its Visibility.
			GridWelcome = Add<Grid>(pages, nameof(GridWelcome));
			StackPanel panel = Page(GridWelcome);
			TextBlockWelcomeHeadline = Add<TextBlock>(panel, nameof(TextBlockWelcomeHeadline));
			TextBlockWelcomeIntro = Add<TextBlock>(panel, nameof(TextBlockWelcomeIntro));
		}

		/// <summary>
		/// Builds ten label-and-editor rows of regional settings. Seven of the editors are
		/// ComboBoxes that share ComboBoxLocalizations_SelectionChanged. The two NumericUpDownInt
		/// controls and the DatePicker get no handler here.
		/// </summary>
		private void BuildLocalization(Panel pages)
		{
			GridLocalization = Add<Grid>(pages, nameof(GridLocalization));
			StackPanel panel = Page(GridLocalization);
			// row is reassigned through Row(panel) before each setting, so each Label and editor
			// pair in this method lands in its own horizontal StackPanel.
			StackPanel row;
			TextBlockLocalizationHeadline = Add<TextBlock>(panel, nameof(TextBlockLocalizationHeadline));
			row = Row(panel);
			LabelLanguage = Add<Label>(row, nameof(LabelLanguage));
			ComboBoxLanguage = Add<ComboBox>(row, nameof(ComboBoxLanguage));
			// The handler is subscribed right after creation, before any items or selection exist.
			// In WPF, SelectionChanged also fires on programmatic changes. So filling or
			// preselecting these boxes after this point runs the shared handler once for each box
			// whose selection changes.
			ComboBoxLanguage.SelectionChanged += ComboBoxLocalizations_SelectionChanged;
			row = Row(panel);
			LabelUILanguage = Add<Label>(row, nameof(LabelUILanguage));
			ComboBoxUILanguage = Add<ComboBox>(row, nameof(ComboBoxUILanguage));
			ComboBoxUILanguage.SelectionChanged += ComboBoxLocalizations_SelectionChanged;
			row = Row(panel);
			LabelDateFormat = Add<Label>(row, nameof(LabelDateFormat));
			ComboBoxDateFormat = Add<ComboBox>(row, nameof(ComboBoxDateFormat));
			ComboBoxDateFormat.SelectionChanged += ComboBoxLocalizations_SelectionChanged;
			row = Row(panel);
			LabelUnitFormat = Add<Label>(row, nameof(LabelUnitFormat));
			ComboBoxUnitFormat = Add<ComboBox>(row, nameof(ComboBoxUnitFormat));
			ComboBoxUnitFormat.SelectionChanged += ComboBoxLocalizations_SelectionChanged;
			row = Row(panel);
			LabelCurrency = Add<Label>(row, nameof(LabelCurrency));
			ComboBoxCurrency = Add<ComboBox>(row, nameof(ComboBoxCurrency));
			ComboBoxCurrency.SelectionChanged += ComboBoxLocalizations_SelectionChanged;
			row = Row(panel);
			LabelDecimals = Add<Label>(row, nameof(LabelDecimals));
			// Decimals is edited with a NumericUpDownInt rather than a ComboBox, so changes to it
			// do not pass through the shared SelectionChanged handler.
			NumericUpDownDecimals = Add<NumericUpDownInt>(row, nameof(NumericUpDownDecimals));
			row = Row(panel);
			LabelCountry = Add<Label>(row, nameof(LabelCountry));
			ComboBoxCountry = Add<ComboBox>(row, nameof(ComboBoxCountry));
			ComboBoxCountry.SelectionChanged += ComboBoxLocalizations_SelectionChanged;
			row = Row(panel);
			LabelPricePresentation = Add<Label>(row, nameof(LabelPricePresentation));
			ComboBoxPricePresentation = Add<ComboBox>(row, nameof(ComboBoxPricePresentation));
			ComboBoxPricePresentation.SelectionChanged += ComboBoxLocalizations_SelectionChanged;
			row = Row(panel);
			LabelGlobalScanTimeout = Add<Label>(row, nameof(LabelGlobalScanTimeout));
			NumericUpDownGlobalScanTimeout = Add<NumericUpDownInt>(row, nameof(NumericUpDownGlobalScanTimeout));
			row = Row(panel);
			LabelBusinessYearStart = Add<Label>(row, nameof(LabelBusinessYearStart));
			// DatePickerBusinessYearStart is the only date editor on this page and gets no event
			// subscription here.
			DatePickerBusinessYearStart = Add<DatePicker>(row, nameof(DatePickerBusinessYearStart));
		}

		/// <summary>
		/// The page body is delegated to ClientsUserControl. The field and the type share that
		/// name: C# resolves the generic argument as the type and the assignment target as the
		/// field, so inside this class ClientsUserControl refers to the field instance.
		/// </summary>
		private void BuildClients(Panel pages)
		{
			GridClients = Add<Grid>(pages, nameof(GridClients));
			StackPanel panel = Page(GridClients);
			TextBlockClients = Add<TextBlock>(panel, nameof(TextBlockClients));
			ClientsUserControl = Add<ClientsUserControl>(panel, nameof(ClientsUserControl));
		}

		/// <summary>
		/// Builds a DataGrid listing with a row of New, Edit, Copy and Delete buttons beneath it.
		/// Three grid events are wired here. The four buttons get no Click handler in this method.
		/// </summary>
		private void BuildBankAccounts(Panel pages)
		{
			GridBankAccounts = Add<Grid>(pages, nameof(GridBankAccounts));
			StackPanel panel = Page(GridBankAccounts);
			TextBlockBankAccountsHeadline = Add<TextBlock>(panel, nameof(TextBlockBankAccountsHeadline));
			DataGridBankAccounts = Add<DataGrid>(panel, nameof(DataGridBankAccounts));
			DataGridBankAccounts.SelectionChanged += DataGridTemplates_SelectionChanged;
			// MouseDoubleClick is raised for a double click anywhere inside the DataGrid,
			// including headers and empty space below the rows. The handler cannot rely on a row
			// having been hit just because it ran.
			DataGridBankAccounts.MouseDoubleClick += DataGridBankAccounts_MouseDoubleClick_1;
			// PreviewKeyDown is the tunnelling event, so DataGridBankAccounts_KeyDown sees each
			// key before the DataGrid's own key handling, such as Delete or Enter. If the handler
			// marks the event handled, the grid never reacts to that key.
			DataGridBankAccounts.PreviewKeyDown += DataGridBankAccounts_KeyDown;
			// The button row is built after the grid, so it appears directly below the grid in the
			// page panel.
			StackPanel row = Row(panel);
			// These small button types are passed as T to Add. The constraints on Add mean each
			// must be a FrameworkElement with a public parameterless constructor.
			ButtonBankAccountNew = Add<ButtonNewSmall>(row, nameof(ButtonBankAccountNew));
			ButtonBankAccountEdit = Add<ButtonEditSmall>(row, nameof(ButtonBankAccountEdit));
			ButtonBankAccountCopy = Add<ButtonCopySmall>(row, nameof(ButtonBankAccountCopy));
			ButtonBankAccountDelete = Add<ButtonDeleteSmall>(row, nameof(ButtonBankAccountDelete));
		}

		/// <summary>
		/// Builds a page with a headline and a TabControl of five tabs. The General and Article
		/// number tabs hold rows of Label, ComboBox and ButtonEditMicro. The process, article
		/// barcode and storage barcode tabs each host a single user control, two of them under a
		/// headline.
		/// </summary>
		private void BuildGenericNumbers(Panel pages)
		{
			GridGenericNumbers = Add<Grid>(pages, nameof(GridGenericNumbers));
			StackPanel panel = Page(GridGenericNumbers);
			StackPanel row;
			TextBlockGenericNumberHeadline = Add<TextBlock>(panel, nameof(TextBlockGenericNumberHeadline));
			// The TabControl is a local variable and gets no Name, so the TabItem fields are the
			// only stored way to reach individual tabs.
			TabControl tabs = new TabControl();
			panel.Children.Add(tabs);

			// TabItems are created with new rather than Add<T> because Add<T> appends to a Panel's
			// Children, and a tab has to go into the TabControl's Items.
			TabItemGenericNumbersGeneral = new TabItem { Name = nameof(TabItemGenericNumbersGeneral) };
			StackPanel general = AddTab(tabs, TabItemGenericNumbersGeneral);
			TextBlockGenericNumberHeadlineGeneral = Add<TextBlock>(general, nameof(TextBlockGenericNumberHeadlineGeneral));
			// The General tab holds twelve rows of the same three parts, with each ButtonEditMicro
			// right of its ComboBox in the same row. Neither the combo boxes nor the micro buttons
			// get handlers here.
			row = Row(general);
			LabelGenericNumberCustomerNumber = Add<Label>(row, nameof(LabelGenericNumberCustomerNumber));
			ComboBoxGenericNumberCustomerNumber = Add<ComboBox>(row, nameof(ComboBoxGenericNumberCustomerNumber));
			ButtonEditGenericNumberCustomerNumber = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberCustomerNumber));
			row = Row(general);
			LabelGenericNumberSupplierNumber = Add<Label>(row, nameof(LabelGenericNumberSupplierNumber));
			ComboBoxGenericNumberSupplierNumber = Add<ComboBox>(row, nameof(ComboBoxGenericNumberSupplierNumber));
			ButtonEditGenericNumberSupplierNumber = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberSupplierNumber));
			row = Row(general);
			LabelGenericNumberEmployeeNumber = Add<Label>(row, nameof(LabelGenericNumberEmployeeNumber));
			ComboBoxGenericNumberEmployeeNumber = Add<ComboBox>(row, nameof(ComboBoxGenericNumberEmployeeNumber));
			ButtonEditGenericNumberEmployeeNumber = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberEmployeeNumber));
			row = Row(general);
			LabelGenericNumberDebtorNumber = Add<Label>(row, nameof(LabelGenericNumberDebtorNumber));
			ComboBoxGenericNumberDebtorNumber = Add<ComboBox>(row, nameof(ComboBoxGenericNumberDebtorNumber));
			ButtonEditGenericNumberDebtorNumber = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberDebtorNumber));
			row = Row(general);
			LabelGenericNumberCreditorNumber = Add<Label>(row, nameof(LabelGenericNumberCreditorNumber));
			ComboBoxGenericNumberCreditorNumber = Add<ComboBox>(row, nameof(ComboBoxGenericNumberCreditorNumber));
			ButtonEditGenericNumberCreditorNumber = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberCreditorNumber));
			row = Row(general);
			LabelGenericNumberProject = Add<Label>(row, nameof(LabelGenericNumberProject));
			ComboBoxGenericNumberProject = Add<ComboBox>(row, nameof(ComboBoxGenericNumberProject));
			ButtonEditGenericNumberProject = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberProject));
			row = Row(general);
			LabelGenericNumberDeviceCheckProtocol = Add<Label>(row, nameof(LabelGenericNumberDeviceCheckProtocol));
			ComboBoxGenericNumberDeviceCheckProtocol = Add<ComboBox>(row, nameof(ComboBoxGenericNumberDeviceCheckProtocol));
			ButtonEditGenericNumberDeviceCheckProtocol = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberDeviceCheckProtocol));
			row = Row(general);
			LabelGenericNumberTransportProcess = Add<Label>(row, nameof(LabelGenericNumberTransportProcess));
			ComboBoxGenericNumberTransportProcess = Add<ComboBox>(row, nameof(ComboBoxGenericNumberTransportProcess));
			ButtonEditGenericNumberTransportProcess = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberTransportProcess));
			row = Row(general);
			LabelGenericNumberTransportShipment = Add<Label>(row, nameof(LabelGenericNumberTransportShipment));
			ComboBoxGenericNumberTransportShipment = Add<ComboBox>(row, nameof(ComboBoxGenericNumberTransportShipment));
			ButtonEditGenericNumberTransportShipment = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberTransportShipment));
			row = Row(general);
			LabelGenericNumberTransportPackage = Add<Label>(row, nameof(LabelGenericNumberTransportPackage));
			ComboBoxGenericNumberTransportPackage = Add<ComboBox>(row, nameof(ComboBoxGenericNumberTransportPackage));
			ButtonEditGenericNumberTransportPackage = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberTransportPackage));
			row = Row(general);
			LabelGenericNumberCashBook = Add<Label>(row, nameof(LabelGenericNumberCashBook));
			ComboBoxGenericNumberCashBook = Add<ComboBox>(row, nameof(ComboBoxGenericNumberCashBook));
			ButtonEditGenericNumberCashBook = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberCashBook));
			row = Row(general);
			LabelGenericNumberArticleLocationProtocol = Add<Label>(row, nameof(LabelGenericNumberArticleLocationProtocol));
			ComboBoxGenericNumberArticleLocationProtocol = Add<ComboBox>(row, nameof(ComboBoxGenericNumberArticleLocationProtocol));
			ButtonEditGenericNumberArticleLocationProtocol = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberArticleLocationProtocol));

			TabItemGenericNumbersProcess = new TabItem { Name = nameof(TabItemGenericNumbersProcess) };
			StackPanel process = AddTab(tabs, TabItemGenericNumbersProcess);
			// The process tab has no headline; its panel holds only
			// GenericNumberProcessAssignmentsUserControl.
			GenericNumberProcessAssignmentsUserControl = Add<GenericNumberProcessAssignmentsUserControl>(process, nameof(GenericNumberProcessAssignmentsUserControl));

			TabItemGenericNumbersArticleNumber = new TabItem { Name = nameof(TabItemGenericNumbersArticleNumber) };
			StackPanel article = AddTab(tabs, TabItemGenericNumbersArticleNumber);
			TextBlockGenericNumberHeadlineArticle = Add<TextBlock>(article, nameof(TextBlockGenericNumberHeadlineArticle));
			// Eight article rows follow, using the same Label, ComboBox and ButtonEditMicro layout
			// as the General tab.
			row = Row(article);
			LabelGenericNumberRentalArticle = Add<Label>(row, nameof(LabelGenericNumberRentalArticle));
			ComboBoxGenericNumberRentalArticle = Add<ComboBox>(row, nameof(ComboBoxGenericNumberRentalArticle));
			ButtonEditGenericNumberRentalArticle = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberRentalArticle));
			row = Row(article);
			LabelGenericNumberSellingArticle = Add<Label>(row, nameof(LabelGenericNumberSellingArticle));
			ComboBoxGenericNumberSellingArticle = Add<ComboBox>(row, nameof(ComboBoxGenericNumberSellingArticle));
			ButtonEditGenericNumberSellingArticle = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberSellingArticle));
			row = Row(article);
			LabelGenericNumberCrewArticle = Add<Label>(row, nameof(LabelGenericNumberCrewArticle));
			ComboBoxGenericNumberCrewArticle = Add<ComboBox>(row, nameof(ComboBoxGenericNumberCrewArticle));
			ButtonEditGenericNumberCrewArticle = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberCrewArticle));
			row = Row(article);
			LabelGenericNumberTransportArticle = Add<Label>(row, nameof(LabelGenericNumberTransportArticle));
			ComboBoxGenericNumberTransportArticle = Add<ComboBox>(row, nameof(ComboBoxGenericNumberTransportArticle));
			ButtonEditGenericNumberTransportArticle = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberTransportArticle));
			row = Row(article);
			LabelGenericNumberConsumableArticle = Add<Label>(row, nameof(LabelGenericNumberConsumableArticle));
			ComboBoxGenericNumberConsumableArticle = Add<ComboBox>(row, nameof(ComboBoxGenericNumberConsumableArticle));
			ButtonEditGenericNumberConsumableArticle = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberConsumableArticle));
			row = Row(article);
			LabelGenericNumberInventoryArticle = Add<Label>(row, nameof(LabelGenericNumberInventoryArticle));
			ComboBoxGenericNumberInventoryArticle = Add<ComboBox>(row, nameof(ComboBoxGenericNumberInventoryArticle));
			ButtonEditGenericNumberInventoryArticle = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberInventoryArticle));
			row = Row(article);
			LabelGenericNumberServiceArticle = Add<Label>(row, nameof(LabelGenericNumberServiceArticle));
			ComboBoxGenericNumberServiceArticle = Add<ComboBox>(row, nameof(ComboBoxGenericNumberServiceArticle));
			ButtonEditGenericNumberServiceArticle = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberServiceArticle));
			row = Row(article);
			LabelGenericNumberStocklessArticle = Add<Label>(row, nameof(LabelGenericNumberStocklessArticle));
			ComboBoxGenericNumberStocklessArticle = Add<ComboBox>(row, nameof(ComboBoxGenericNumberStocklessArticle));
			ButtonEditGenericNumberStocklessArticle = Add<ButtonEditMicro>(row, nameof(ButtonEditGenericNumberStocklessArticle));

			TabItemGenericNumbersArticleBarcode = new TabItem { Name = nameof(TabItemGenericNumbersArticleBarcode) };
			StackPanel articleBarcode = AddTab(tabs, TabItemGenericNumbersArticleBarcode);
			TextBlockGenericNumberHeadlineArticleBarcodeGenericNumbers = Add<TextBlock>(articleBarcode, nameof(TextBlockGenericNumberHeadlineArticleBarcodeGenericNumbers));
			ArticleBarcodeGenericNumberUserControl = Add<ArticleBarcodeGenericNumberUserControl>(articleBarcode, nameof(ArticleBarcodeGenericNumberUserControl));

			TabItemGenericNumbersStorageBarcode = new TabItem { Name = nameof(TabItemGenericNumbersStorageBarcode) };
			StackPanel storageBarcode = AddTab(tabs, TabItemGenericNumbersStorageBarcode);
			TextBlockGenericNumberHeadlineStorageBarcodeGenericNumbers = Add<TextBlock>(storageBarcode, nameof(TextBlockGenericNumberHeadlineStorageBarcodeGenericNumbers));
			// The storage barcode tab uses the ArticleBarcodeGenericNumberUserControl type again.
			// The two tabs hold two separate instances, told apart by their fields and Names.
			StorageBarcodeGenericNumberUserControl = Add<ArticleBarcodeGenericNumberUserControl>(storageBarcode, nameof(StorageBarcodeGenericNumberUserControl));
		}

		/// <summary>
		/// Puts a search control above one named StackPanel, then fills that panel with twelve
		/// sections in sequence. Each section helper appends headlines and rows to the same panel,
		/// so moving a call moves its whole block on screen. Sections are set apart from each other
		/// only by their headline TextBlocks.
		/// </summary>
		private void BuildWorkflow(Panel pages)
		{
			GridWorkflow = Add<Grid>(pages, nameof(GridWorkflow));
			StackPanel page = Page(GridWorkflow);
			// SearchTextBoxUserControl is written with its full namespace, so it comes from
			// IxriNo.Visuals.Ribbon.Resources and not from the IxriNo.Visuals.Resources namespace
			// imported at the top.
			TextBoxSearchUserControl = Add<IxriNo.Visuals.Ribbon.Resources.SearchTextBoxUserControl>(page, nameof(TextBoxSearchUserControl));
			// WorkflowStackPanel is the only content panel kept in a field. Its direct children
			// are the section headlines and the row StackPanels. The individual Labels, CheckBoxes
			// and other editors sit one level deeper, inside those rows.
			WorkflowStackPanel = Add<StackPanel>(page, nameof(WorkflowStackPanel));
			BuildWorkflowDefaults(WorkflowStackPanel);
			BuildWorkflowReleaseAndConversion(WorkflowStackPanel);
			BuildWorkflowOffersAndOrders(WorkflowStackPanel);
			BuildWorkflowInvoicesAndAutomation(WorkflowStackPanel);
			BuildWorkflowMisc(WorkflowStackPanel);
			BuildWorkflowAvailabilityAndStatus(WorkflowStackPanel);
			BuildWorkflowExportValidation(WorkflowStackPanel);
			BuildWorkflowInstanceValidation(WorkflowStackPanel);
			BuildWorkflowDocumentsAndSupplies(WorkflowStackPanel);
			BuildWorkflowArticlesAndInventory(WorkflowStackPanel);
			BuildWorkflowPersons(WorkflowStackPanel);
			BuildWorkflowAccounting(WorkflowStackPanel);
		}

		/// <summary>
		/// Opens the workflow panel with two headlines, then adds fourteen rows of process
		/// defaults. The rows mix CheckBoxes with info Images, paired hour and minute ComboBoxes,
		/// NumericUpDownInt day counts, ComboBoxes for dates and billing type, and a DatePicker. No
		/// events are subscribed in this section.
		/// </summary>
		private void BuildWorkflowDefaults(Panel panel)
		{
			StackPanel row;
			TextBlockProcessesHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessesHeadline));
			TextBlockProcessDefaultsHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessDefaultsHeadline));
			row = Row(panel);
			LabelDefaultProcessVariation = Add<Label>(row, nameof(LabelDefaultProcessVariation));
			ComboBoxDefaultProcessVariation = Add<ComboBox>(row, nameof(ComboBoxDefaultProcessVariation));
			row = Row(panel);
			LabelProcessAutoCommission = Add<Label>(row, nameof(LabelProcessAutoCommission));
			CheckBoxProcessAutoCommission = Add<CheckBox>(row, nameof(CheckBoxProcessAutoCommission));
			ImageInfoNoticeProcessAutoCommission = Add<Image>(row, nameof(ImageInfoNoticeProcessAutoCommission));
			row = Row(panel);
			LabelWorkingDaysDefaultStartTime = Add<Label>(row, nameof(LabelWorkingDaysDefaultStartTime));
			// The start time spans two ComboBoxes in one row, hours then minutes, with no
			// separator control between them. The end time below uses the same pair.
			ComboBoxWorkingDaysDefaultStartTimeHours = Add<ComboBox>(row, nameof(ComboBoxWorkingDaysDefaultStartTimeHours));
			ComboBoxWorkingDaysDefaultStartTimeMinutes = Add<ComboBox>(row, nameof(ComboBoxWorkingDaysDefaultStartTimeMinutes));
			row = Row(panel);
			LabelWorkingDaysDefaultEndTime = Add<Label>(row, nameof(LabelWorkingDaysDefaultEndTime));
			ComboBoxWorkingDaysDefaultEndTimeHours = Add<ComboBox>(row, nameof(ComboBoxWorkingDaysDefaultEndTimeHours));
			ComboBoxWorkingDaysDefaultEndTimeMinutes = Add<ComboBox>(row, nameof(ComboBoxWorkingDaysDefaultEndTimeMinutes));
			row = Row(panel);
			LabelWorkingDaysDefaultStartPackingDays = Add<Label>(row, nameof(LabelWorkingDaysDefaultStartPackingDays));
			// The field name spells Updown with a lower-case d, while the similar fields in this
			// class use UpDown. Name copies the field name through nameof, so any lookup by string
			// must use this spelling.
			NumericUpdownWorkingDaysDefaultStartPackingDays = Add<NumericUpDownInt>(row, nameof(NumericUpdownWorkingDaysDefaultStartPackingDays));
			row = Row(panel);
			LabelWorkingDaysDefaultEndPackingDays = Add<Label>(row, nameof(LabelWorkingDaysDefaultEndPackingDays));
			NumericUpdownWorkingDaysDefaultEndPackingDays = Add<NumericUpDownInt>(row, nameof(NumericUpdownWorkingDaysDefaultEndPackingDays));
			row = Row(panel);
			LabelAskWorkingDaysOnProcessCopy = Add<Label>(row, nameof(LabelAskWorkingDaysOnProcessCopy));
			CheckBoxAskWorkingDaysOnProcessCopy = Add<CheckBox>(row, nameof(CheckBoxAskWorkingDaysOnProcessCopy));
			row = Row(panel);
			LabelWorkingDaysEqualsExpectedInvoiceDate = Add<Label>(row, nameof(LabelWorkingDaysEqualsExpectedInvoiceDate));
			ComboboxWorkingDaysInvoiceDate = Add<ComboBox>(row, nameof(ComboboxWorkingDaysInvoiceDate));
			row = Row(panel);
			LabelWorkingDaysEqualsDeliveryDate = Add<Label>(row, nameof(LabelWorkingDaysEqualsDeliveryDate));
			ComboboxWorkingDaysDeliveryDate = Add<ComboBox>(row, nameof(ComboboxWorkingDaysDeliveryDate));
			row = Row(panel);
			LabelWriteDeliveryDateWithSupplyArticleDeliverytime = Add<Label>(row, nameof(LabelWriteDeliveryDateWithSupplyArticleDeliverytime));
			CheckBoxWriteDeliveryDateWithSupplyArticleDeliveryTime = Add<CheckBox>(row, nameof(CheckBoxWriteDeliveryDateWithSupplyArticleDeliveryTime));
			ImageInfoNoticeWriteDeliveryDateWithSupplyArticleDeliverytime = Add<Image>(row, nameof(ImageInfoNoticeWriteDeliveryDateWithSupplyArticleDeliverytime));
			row = Row(panel);
			LabelAutoSetDeliveryDate = Add<Label>(row, nameof(LabelAutoSetDeliveryDate));
			// The AutoSetDeliveryDate row ends with a second Label after the number. The row reads
			// label, value, unit label from left to right.
			NumericAutoSetDeliveryDate = Add<NumericUpDownInt>(row, nameof(NumericAutoSetDeliveryDate));
			LabelAutoSetDeliveryDateDays = Add<Label>(row, nameof(LabelAutoSetDeliveryDateDays));
			row = Row(panel);
			LabelProjectManagerAsCommissionPartner = Add<Label>(row, nameof(LabelProjectManagerAsCommissionPartner));
			CheckBoxProjectManagerAsCommissionPartner = Add<CheckBox>(row, nameof(CheckBoxProjectManagerAsCommissionPartner));
			ImageInfoNoticeProjectManagerAsCommissionPartner = Add<Image>(row, nameof(ImageInfoNoticeProjectManagerAsCommissionPartner));
			row = Row(panel);
			LabelDefaultBillingType = Add<Label>(row, nameof(LabelDefaultBillingType));
			ComboBoxDefaultBillingType = Add<ComboBox>(row, nameof(ComboBoxDefaultBillingType));
			row = Row(panel);
			LabelInvoiceBackdating = Add<Label>(row, nameof(LabelInvoiceBackdating));
			DateInvoiceBackdating = Add<DatePicker>(row, nameof(DateInvoiceBackdating));
		}

		/// <summary>
		/// Appends three headed groups to the workflow panel: release processes (seven CheckBox
		/// rows), conversion behaviour (four rows) and position rules (seven rows). Some rows end
		/// with an Image after the CheckBox. None of the controls get handlers here.
		/// </summary>
		private void BuildWorkflowReleaseAndConversion(Panel panel)
		{
			StackPanel row;
			TextBlockProcessReleaseProcessesHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessReleaseProcessesHeadline));
			row = Row(panel);
			LabelUseReleaseProcessForConfirmation = Add<Label>(row, nameof(LabelUseReleaseProcessForConfirmation));
			CheckBoxUseReleaseProcessForConfirmation = Add<CheckBox>(row, nameof(CheckBoxUseReleaseProcessForConfirmation));
			row = Row(panel);
			LabelUseReleaseProcessForOrder = Add<Label>(row, nameof(LabelUseReleaseProcessForOrder));
			CheckBoxUseReleaseProcessForOrder = Add<CheckBox>(row, nameof(CheckBoxUseReleaseProcessForOrder));
			row = Row(panel);
			LabelUseReleaseProcessForInvoice = Add<Label>(row, nameof(LabelUseReleaseProcessForInvoice));
			CheckBoxUseReleaseProcessForInvoice = Add<CheckBox>(row, nameof(CheckBoxUseReleaseProcessForInvoice));
			row = Row(panel);
			LabelIncomingInvoiceAutomaticlyRelease = Add<Label>(row, nameof(LabelIncomingInvoiceAutomaticlyRelease));
			// IncomingInvoiceAutomaticlyRelease is a CheckBox even though its field and Name lack
			// the CheckBox prefix of the rows around it.
			IncomingInvoiceAutomaticlyRelease = Add<CheckBox>(row, nameof(IncomingInvoiceAutomaticlyRelease));
			row = Row(panel);
			LabelUseReleaseProcessForFAExport = Add<Label>(row, nameof(LabelUseReleaseProcessForFAExport));
			CheckBoxUseReleaseProcessForFAExport = Add<CheckBox>(row, nameof(CheckBoxUseReleaseProcessForFAExport));
			row = Row(panel);
			LabelUseReleaseProcessForDispo = Add<Label>(row, nameof(LabelUseReleaseProcessForDispo));
			CheckBoxUseReleaseProcessForDispo = Add<CheckBox>(row, nameof(CheckBoxUseReleaseProcessForDispo));
			row = Row(panel);
			LabelUseReleaseProcessForDeviceChecks = Add<Label>(row, nameof(LabelUseReleaseProcessForDeviceChecks));
			// The Label's name ends in DeviceChecks and the CheckBox's in DeviceCheck. Removing
			// the Label and CheckBox prefixes does not give matching names for this pair.
			CheckBoxUseReleaseProcessForDeviceCheck = Add<CheckBox>(row, nameof(CheckBoxUseReleaseProcessForDeviceCheck));

			// Headlines are TextBlocks added straight to the section panel, not into a row. Each
			// one spans the panel width above the rows that follow it.
			TextBlockProcessConversionHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessConversionHeadline));
			row = Row(panel);
			LabelSetDefaultUserOnProcessCreation = Add<Label>(row, nameof(LabelSetDefaultUserOnProcessCreation));
			CheckBoxSetDefaultUserOnProcessCreation = Add<CheckBox>(row, nameof(CheckBoxSetDefaultUserOnProcessCreation));
			row = Row(panel);
			LabelUpdateProcessDateOnCopy = Add<Label>(row, nameof(LabelUpdateProcessDateOnCopy));
			CheckBoxUpdateProcessDateOnCopy = Add<CheckBox>(row, nameof(CheckBoxUpdateProcessDateOnCopy));
			row = Row(panel);
			LabelArchiveSourceProcessAutomatically = Add<Label>(row, nameof(LabelArchiveSourceProcessAutomatically));
			CheckBoxArchiveSourceProcessAutomatically = Add<CheckBox>(row, nameof(CheckBoxArchiveSourceProcessAutomatically));
			ImageArchiveSourceProcessAutomatically = Add<Image>(row, nameof(ImageArchiveSourceProcessAutomatically));
			row = Row(panel);
			LabelOverwriteAgentOnConversion = Add<Label>(row, nameof(LabelOverwriteAgentOnConversion));
			CheckBoxOverwriteAgentOnConversion = Add<CheckBox>(row, nameof(CheckBoxOverwriteAgentOnConversion));
			ImageOverwriteAgentOnConversion = Add<Image>(row, nameof(ImageOverwriteAgentOnConversion));

			TextBlockProcessPositionsHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessPositionsHeadline));
			row = Row(panel);
			LabelRestrictPositionsToSubGroupEndPoint = Add<Label>(row, nameof(LabelRestrictPositionsToSubGroupEndPoint));
			CheckBoxRestrictPositionsToSubGroupEndPoint = Add<CheckBox>(row, nameof(CheckBoxRestrictPositionsToSubGroupEndPoint));
			row = Row(panel);
			LabelRestrictCrewPositionsToSinglePerson = Add<Label>(row, nameof(LabelRestrictCrewPositionsToSinglePerson));
			CheckBoxRestrictCrewPositionsToSinglePerson = Add<CheckBox>(row, nameof(CheckBoxRestrictCrewPositionsToSinglePerson));
			row = Row(panel);
			LabelAllowEditPositionAccount = Add<Label>(row, nameof(LabelAllowEditPositionAccount));
			CheckBoxAllowEditPositionAccount = Add<CheckBox>(row, nameof(CheckBoxAllowEditPositionAccount));
			row = Row(panel);
			LabelRemoveEmptyPositionSubGroupsInDeliveryNote = Add<Label>(row, nameof(LabelRemoveEmptyPositionSubGroupsInDeliveryNote));
			CheckBoxRemoveEmptyPositionSubGroupsInDeliveryNote = Add<CheckBox>(row, nameof(CheckBoxRemoveEmptyPositionSubGroupsInDeliveryNote));
			ImageInfoNoticeRemoveEmptyPositionSubGroupsInDeliveryNote = Add<Image>(row, nameof(ImageInfoNoticeRemoveEmptyPositionSubGroupsInDeliveryNote));
			row = Row(panel);
			LabelAdditionalInstancesSelectable = Add<Label>(row, nameof(LabelAdditionalInstancesSelectable));
			CheckBoxAdditionalInstancesSelectable = Add<CheckBox>(row, nameof(CheckBoxAdditionalInstancesSelectable));
			ImageAdditionalInstancesSelectable = Add<Image>(row, nameof(ImageAdditionalInstancesSelectable));
			row = Row(panel);
			LabelPositionSyncDataIncludePrices = Add<Label>(row, nameof(LabelPositionSyncDataIncludePrices));
			CheckBoxPositionSyncDataIncludePrices = Add<CheckBox>(row, nameof(CheckBoxPositionSyncDataIncludePrices));
			row = Row(panel);
			LabelPurchasingPriceSyncToOrderDefaultValue = Add<Label>(row, nameof(LabelPurchasingPriceSyncToOrderDefaultValue));
			CheckBoxPurchasingPriceSyncToOrderDefaultValue = Add<CheckBox>(row, nameof(CheckBoxPurchasingPriceSyncToOrderDefaultValue));
		}

		/// <summary>
		/// Adds the offer, order and receipt note groups. Three wirings happen here: the offer
		/// validity ComboBox goes to the shared localization selection handler, the offer
		/// reservation CheckBox gets an Unchecked handler, and a TextBlock becomes the ToolTip of
		/// the client order info Image.
		/// </summary>
		private void BuildWorkflowOffersAndOrders(Panel panel)
		{
			StackPanel row;
			TextBlockProcessOfferHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessOfferHeadline));
			row = Row(panel);
			LabelOfferValidity = Add<Label>(row, nameof(LabelOfferValidity));
			ComboBoxOfferValidity = Add<ComboBox>(row, nameof(ComboBoxOfferValidity));
			// ComboBoxOfferValidity shares ComboBoxLocalizations_SelectionChanged with the seven
			// Localization page boxes. That handler also runs for this box and receives it as
			// sender.
			ComboBoxOfferValidity.SelectionChanged += ComboBoxLocalizations_SelectionChanged;
			// LabelWeeks follows the ComboBox in the same row and serves as a unit caption.
			LabelWeeks = Add<Label>(row, nameof(LabelWeeks));
			row = Row(panel);
			LabelCancellationReasonOffer = Add<Label>(row, nameof(LabelCancellationReasonOffer));
			CheckBoxCancellationReasonOffer = Add<CheckBox>(row, nameof(CheckBoxCancellationReasonOffer));
			ImageInfoNoticeCancellationReasonOffer = Add<Image>(row, nameof(ImageInfoNoticeCancellationReasonOffer));
			row = Row(panel);
			LabelEnableReservationForOffers = Add<Label>(row, nameof(LabelEnableReservationForOffers));
			CheckBoxEnableReservationForOffers = Add<CheckBox>(row, nameof(CheckBoxEnableReservationForOffers));
			// Only Unchecked is subscribed. The handler runs whenever IsChecked becomes false,
			// including when code sets it to false after it was true or null. Checking the box
			// raises nothing that is handled here.
			CheckBoxEnableReservationForOffers.Unchecked += CheckBoxEnableReservationForOffers_Unchecked;
			row = Row(panel);
			LabelEnablePacklistExportForOffers = Add<Label>(row, nameof(LabelEnablePacklistExportForOffers));
			CheckBoxEnablePacklistExportForOffers = Add<CheckBox>(row, nameof(CheckBoxEnablePacklistExportForOffers));
			row = Row(panel);
			LabelAutoGenerateFoldersOnOfferCreation = Add<Label>(row, nameof(LabelAutoGenerateFoldersOnOfferCreation));
			// The folder setting is free text in a TextBox; nothing in this method restricts or
			// validates what is typed.
			TextBoxAutoGenerateFoldersOnOfferCreation = Add<TextBox>(row, nameof(TextBoxAutoGenerateFoldersOnOfferCreation));

			TextBlockProcessOrdersHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessOrdersHeadline));
			row = Row(panel);
			LabelAllowOrderingOffer = Add<Label>(row, nameof(LabelAllowOrderingOffer));
			CheckBoxAllowOrderingOffer = Add<CheckBox>(row, nameof(CheckBoxAllowOrderingOffer));
			row = Row(panel);
			LabelResetOrderPositionPricesForQuickIncomingInvoice = Add<Label>(row, nameof(LabelResetOrderPositionPricesForQuickIncomingInvoice));
			CheckBoxResetOrderPositionPricesForQuickIncomingInvoice = Add<CheckBox>(row, nameof(CheckBoxResetOrderPositionPricesForQuickIncomingInvoice));
			row = Row(panel);
			LabelClientOrder = Add<Label>(row, nameof(LabelClientOrder));
			CheckBoxClientOrder = Add<CheckBox>(row, nameof(CheckBoxClientOrder));
			ImageInfoClientOrder = Add<Image>(row, nameof(ImageInfoClientOrder));
			// The tooltip TextBlock is created with new rather than Add<T> so that it never joins
			// a panel. An element can have only one logical parent, and this one becomes the
			// ToolTip content of ImageInfoClientOrder instead. Keeping it in a field lets its Text
			// change later without building a new tooltip.
			ImageInfoClientOrderTextBlock = new TextBlock { Name = nameof(ImageInfoClientOrderTextBlock) };
			ImageInfoClientOrder.ToolTip = ImageInfoClientOrderTextBlock;
			row = Row(panel);
			LabelArchiveExternalArticles = Add<Label>(row, nameof(LabelArchiveExternalArticles));
			CheckBoxArchiveExternalArticles = Add<CheckBox>(row, nameof(CheckBoxArchiveExternalArticles));

			// Receipt notes form the last group of this section: four CheckBox rows, one of them
			// with an info Image.
			TextBlockProcessReceiptNotesHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessReceiptNotesHeadline));
			row = Row(panel);
			LabelReceiptWithMultipleUser = Add<Label>(row, nameof(LabelReceiptWithMultipleUser));
			CheckBoxReceiptWithMultipleUser = Add<CheckBox>(row, nameof(CheckBoxReceiptWithMultipleUser));
			row = Row(panel);
			LabelReceiptInfoOnPosition = Add<Label>(row, nameof(LabelReceiptInfoOnPosition));
			CheckBoxReceiptInfoOnPosition = Add<CheckBox>(row, nameof(CheckBoxReceiptInfoOnPosition));
			row = Row(panel);
			LabelReturnArticlesOnCommission = Add<Label>(row, nameof(LabelReturnArticlesOnCommission));
			CheckBoxReturnArticlesOnCommission = Add<CheckBox>(row, nameof(CheckBoxReturnArticlesOnCommission));
			ImageInfoReturnArticlesOnCommission = Add<Image>(row, nameof(ImageInfoReturnArticlesOnCommission));
			row = Row(panel);
			LabelUseAutomaticLackQuantityStockMovement = Add<Label>(row, nameof(LabelUseAutomaticLackQuantityStockMovement));
			CheckBoxUseAutomaticLackQuantityStockMovement = Add<CheckBox>(row, nameof(CheckBoxUseAutomaticLackQuantityStockMovement));
		}

		/// <summary>
		/// Adds invoice rules, automation switches and time-tracking switches.
		/// CheckBoxPartialRuntimeInvoices is the only control wired here, and both of its state
		/// changes go to one handler.
		/// </summary>
		private void BuildWorkflowInvoicesAndAutomation(Panel panel)
		{
			StackPanel row;
			TextBlockProcessInvoicesHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessInvoicesHeadline));
			row = Row(panel);
			LabelValidateBillingInformationForOrders = Add<Label>(row, nameof(LabelValidateBillingInformationForOrders));
			CheckBoxValidateBillingInformationForOrders = Add<CheckBox>(row, nameof(CheckBoxValidateBillingInformationForOrders));
			row = Row(panel);
			LabelGroupCollectiveInvoice = Add<Label>(row, nameof(LabelGroupCollectiveInvoice));
			CheckBoxGroupCollectiveInvoice = Add<CheckBox>(row, nameof(CheckBoxGroupCollectiveInvoice));
			row = Row(panel);
			LabelCollectiveInvoiceDelivery = Add<Label>(row, nameof(LabelCollectiveInvoiceDelivery));
			ComboBoxCollectiveInvoiceDeliveryDate = Add<ComboBox>(row, nameof(ComboBoxCollectiveInvoiceDeliveryDate));
			row = Row(panel);
			LabelPartialRuntimeInvoices = Add<Label>(row, nameof(LabelPartialRuntimeInvoices));
			CheckBoxPartialRuntimeInvoices = Add<CheckBox>(row, nameof(CheckBoxPartialRuntimeInvoices));
			// Checked and Unchecked both go to CheckBoxPartialRuntimeInvoices_CheckedChanged, so
			// the handler runs on each change between checked and unchecked and has to read
			// IsChecked to learn the new state. Setting IsChecked from code after this point
			// triggers it as well.
			CheckBoxPartialRuntimeInvoices.Checked += CheckBoxPartialRuntimeInvoices_CheckedChanged;
			CheckBoxPartialRuntimeInvoices.Unchecked += CheckBoxPartialRuntimeInvoices_CheckedChanged;
			ImageInfoPartialRuntimeInvoices = Add<Image>(row, nameof(ImageInfoPartialRuntimeInvoices));
			row = Row(panel);
			LabelDownPaymentsReduceInvoiceAmount = Add<Label>(row, nameof(LabelDownPaymentsReduceInvoiceAmount));
			CheckBoxDownPaymentsReduceInvoiceAmount = Add<CheckBox>(row, nameof(CheckBoxDownPaymentsReduceInvoiceAmount));
			row = Row(panel);
			LabelForceEInvoice = Add<Label>(row, nameof(LabelForceEInvoice));
			// ForceEInvoice is a ComboBox, unlike the CheckBox rows around it.
			ComboBoxForceEInvoice = Add<ComboBox>(row, nameof(ComboBoxForceEInvoice));

			TextBlockProcessAutomateHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessAutomateHeadline));
			row = Row(panel);
			LabelAutomateOfferReminder = Add<Label>(row, nameof(LabelAutomateOfferReminder));
			CheckBoxAutomateOfferReminder = Add<CheckBox>(row, nameof(CheckBoxAutomateOfferReminder));
			row = Row(panel);
			LabelAutomaticReservingOfPositions = Add<Label>(row, nameof(LabelAutomaticReservingOfPositions));
			CheckBoxAutomaticReservingOfPositions = Add<CheckBox>(row, nameof(CheckBoxAutomaticReservingOfPositions));
			row = Row(panel);
			LabelAutomaticCommissionCalculation = Add<Label>(row, nameof(LabelAutomaticCommissionCalculation));
			CheckBoxAutomaticCommissionCalculation = Add<CheckBox>(row, nameof(CheckBoxAutomaticCommissionCalculation));
			ImageInfoNoticeAutomaticCommissionCalculation = Add<Image>(row, nameof(ImageInfoNoticeAutomaticCommissionCalculation));
			row = Row(panel);
			LabelAutomaticSetCustomerInvoiceEmailOnProcess = Add<Label>(row, nameof(LabelAutomaticSetCustomerInvoiceEmailOnProcess));
			CheckBoxAutomaticSetCustomerInvoiceEmailOnProcess = Add<CheckBox>(row, nameof(CheckBoxAutomaticSetCustomerInvoiceEmailOnProcess));
			ImageInfoAutomaticSetCustomerInvoiceEmailOnProcess = Add<Image>(row, nameof(ImageInfoAutomaticSetCustomerInvoiceEmailOnProcess));

			// The time-tracking group has two CheckBox rows, each followed by an info Image.
			TextBlockProcessTimetrackingHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessTimetrackingHeadline));
			row = Row(panel);
			LabelTimeTrackingRoundToQuarterHours = Add<Label>(row, nameof(LabelTimeTrackingRoundToQuarterHours));
			CheckBoxTimeTrackingRoundToQuarterHours = Add<CheckBox>(row, nameof(CheckBoxTimeTrackingRoundToQuarterHours));
			ImageInfoTimeTrackingRoundToQuarterHours = Add<Image>(row, nameof(ImageInfoTimeTrackingRoundToQuarterHours));
			row = Row(panel);
			LabelTimeTrackingAutoGenerateTtps = Add<Label>(row, nameof(LabelTimeTrackingAutoGenerateTtps));
			CheckBoxTimeTrackingAutoGenerateTtps = Add<CheckBox>(row, nameof(CheckBoxTimeTrackingAutoGenerateTtps));
			ImageInfoTimeTrackingAutoGenerateTtps = Add<Image>(row, nameof(ImageInfoTimeTrackingAutoGenerateTtps));
		}

		/// <summary>
		/// Adds thirteen miscellaneous rows under one headline. The day factor uses
		/// NumericUpDownDecimal, the serial addendum length uses NumericUpDownInt, and the
		/// remaining editors are CheckBoxes. None are wired here.
		/// </summary>
		private void BuildWorkflowMisc(Panel panel)
		{
			StackPanel row;
			TextBlockProcessMiscHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessMiscHeadline));
			row = Row(panel);
			LabelDefaultConfigurablePositionDayFactor = Add<Label>(row, nameof(LabelDefaultConfigurablePositionDayFactor));
			NumericUpDownDefaultConfigurablePositionDayFactor = Add<NumericUpDownDecimal>(row, nameof(NumericUpDownDefaultConfigurablePositionDayFactor));
			row = Row(panel);
			LabelInstallationdatesAcceptionWorkflow = Add<Label>(row, nameof(LabelInstallationdatesAcceptionWorkflow));
			CheckBoxInstallationdatesAcceptionWorkflow = Add<CheckBox>(row, nameof(CheckBoxInstallationdatesAcceptionWorkflow));
			ImageInfoNoticeInstallationdatesAcceptionWorkflow = Add<Image>(row, nameof(ImageInfoNoticeInstallationdatesAcceptionWorkflow));
			row = Row(panel);
			LabelUseSerialAddendum = Add<Label>(row, nameof(LabelUseSerialAddendum));
			CheckBoxUseSerialAddendum = Add<CheckBox>(row, nameof(CheckBoxUseSerialAddendum));
			row = Row(panel);
			LabelSerialAddendumMaxLength = Add<Label>(row, nameof(LabelSerialAddendumMaxLength));
			// The maximum length sits on its own row directly under the UseSerialAddendum
			// CheckBox. This method adds no handler linking the two, so the number's enabled state
			// does not follow the CheckBox here.
			NumericUpDownSerialAddendumMaxLength = Add<NumericUpDownInt>(row, nameof(NumericUpDownSerialAddendumMaxLength));
			row = Row(panel);
			LabelDefaultHandlerForSellingProcesses = Add<Label>(row, nameof(LabelDefaultHandlerForSellingProcesses));
			// UseShortHandlerSellingProcesses is a CheckBox with no CheckBox prefix, paired with
			// LabelDefaultHandlerForSellingProcesses, whose suffix differs from it.
			UseShortHandlerSellingProcesses = Add<CheckBox>(row, nameof(UseShortHandlerSellingProcesses));
			row = Row(panel);
			LabelAllowDeliveryNotesWithoutAssigningDevices = Add<Label>(row, nameof(LabelAllowDeliveryNotesWithoutAssigningDevices));
			CheckBoxAllowDeliveryNotesWithoutAssigningDevices = Add<CheckBox>(row, nameof(CheckBoxAllowDeliveryNotesWithoutAssigningDevices));
			row = Row(panel);
			LabelRentalWithoutWorkingDays = Add<Label>(row, nameof(LabelRentalWithoutWorkingDays));
			CheckBoxRentalWithoutWorkingDays = Add<CheckBox>(row, nameof(CheckBoxRentalWithoutWorkingDays));
			row = Row(panel);
			LabelRestrictTransportPlanning = Add<Label>(row, nameof(LabelRestrictTransportPlanning));
			CheckBoxRestrictTransportPlanning = Add<CheckBox>(row, nameof(CheckBoxRestrictTransportPlanning));
			row = Row(panel);
			LabelSupplierArticlePositionAutoUpdate = Add<Label>(row, nameof(LabelSupplierArticlePositionAutoUpdate));
			CheckBoxSupplierArticlePositionAutoUpdate = Add<CheckBox>(row, nameof(CheckBoxSupplierArticlePositionAutoUpdate));
			ImageSupplierArticlePositionAutoUpdate = Add<Image>(row, nameof(ImageSupplierArticlePositionAutoUpdate));
			row = Row(panel);
			LabelShowColorBarInProcessHandler = Add<Label>(row, nameof(LabelShowColorBarInProcessHandler));
			CheckBoxShowColorBarInProcessHandler = Add<CheckBox>(row, nameof(CheckBoxShowColorBarInProcessHandler));
			row = Row(panel);
			LabelKeepNonOverwrittenBaseDataOnContactChange = Add<Label>(row, nameof(LabelKeepNonOverwrittenBaseDataOnContactChange));
			CheckBoxKeepNonOverwrittenBaseDataOnContactChange = Add<CheckBox>(row, nameof(CheckBoxKeepNonOverwrittenBaseDataOnContactChange));
			row = Row(panel);
			LabelKeepNonOverwrittenBaseDataOnAddressChange = Add<Label>(row, nameof(LabelKeepNonOverwrittenBaseDataOnAddressChange));
			CheckBoxKeepNonOverwrittenBaseDataOnAddressChange = Add<CheckBox>(row, nameof(CheckBoxKeepNonOverwrittenBaseDataOnAddressChange));
			row = Row(panel);
			LabelProcessShowCustomerBalance = Add<Label>(row, nameof(LabelProcessShowCustomerBalance));
			CheckBoxProcessShowCustomerBalance = Add<CheckBox>(row, nameof(CheckBoxProcessShowCustomerBalance));
		}

		/// <summary>
		/// Adds availability validation, SEPA and process status groups. The temporary warehouse
		/// switch is the only wired control, with separate Checked and Unchecked handlers. The six
		/// status ComboBoxes after it get no handlers.
		/// </summary>
		private void BuildWorkflowAvailabilityAndStatus(Panel panel)
		{
			StackPanel row;
			TextBlockProcessAvailabilityValidation = Add<TextBlock>(panel, nameof(TextBlockProcessAvailabilityValidation));
			row = Row(panel);
			LabelAutomateProcessValidation = Add<Label>(row, nameof(LabelAutomateProcessValidation));
			CheckBoxAutomateProcessValidation = Add<CheckBox>(row, nameof(CheckBoxAutomateProcessValidation));
			ImageInfoNoticeAutomateProcessValidation = Add<Image>(row, nameof(ImageInfoNoticeAutomateProcessValidation));
			row = Row(panel);
			LabelEnableTemporaryWarehouseAvailabilityCalculation = Add<Label>(row, nameof(LabelEnableTemporaryWarehouseAvailabilityCalculation));
			CheckBoxEnableTemporaryWarehouseAvailabilityCalculation = Add<CheckBox>(row, nameof(CheckBoxEnableTemporaryWarehouseAvailabilityCalculation));
			// Separate handlers for Checked and Unchecked give each direction its own code path.
			// Setting IsChecked from code after construction raises whichever of the two matches
			// the new value.
			CheckBoxEnableTemporaryWarehouseAvailabilityCalculation.Checked += CheckBoxEnableTemporaryWarehouseAvailabilityCalculation_Checked;
			CheckBoxEnableTemporaryWarehouseAvailabilityCalculation.Unchecked += CheckBoxEnableTemporaryWarehouseAvailabilityCalculation_Unchecked;
			ImageInfoNoticeEnableTemporaryWarehouseAvailabilityCalculation = Add<Image>(row, nameof(ImageInfoNoticeEnableTemporaryWarehouseAvailabilityCalculation));
			row = Row(panel);
			LabelCalculateTemporaryWarehouseAvailability = Add<Label>(row, nameof(LabelCalculateTemporaryWarehouseAvailability));
			CheckBoxCalculateTemporaryWarehouseAvailability = Add<CheckBox>(row, nameof(CheckBoxCalculateTemporaryWarehouseAvailability));
			ImageInfoNoticeCalculateTemporaryWarehouseAvailability = Add<Image>(row, nameof(ImageInfoNoticeCalculateTemporaryWarehouseAvailability));
			row = Row(panel);
			LabelAvailabilityOverviewIncludeOffersWithProbability = Add<Label>(row, nameof(LabelAvailabilityOverviewIncludeOffersWithProbability));
			// The offer probability setting is a NumericUpDownInt followed by an info Image. It is
			// the only numeric editor in this section.
			NumericUpDownAvailabilityOverviewIncludeOffersWithProbability = Add<NumericUpDownInt>(row, nameof(NumericUpDownAvailabilityOverviewIncludeOffersWithProbability));
			ImageInfoAvailabilityOverviewIncludeOffersWithProbability = Add<Image>(row, nameof(ImageInfoAvailabilityOverviewIncludeOffersWithProbability));
			row = Row(panel);
			LabelAutomateCalculateCollisionsOffer = Add<Label>(row, nameof(LabelAutomateCalculateCollisionsOffer));
			CheckBoxAutomateCalculateCollisionsOffer = Add<CheckBox>(row, nameof(CheckBoxAutomateCalculateCollisionsOffer));
			row = Row(panel);
			LabelAutomateCalculateCollisionsConfirmation = Add<Label>(row, nameof(LabelAutomateCalculateCollisionsConfirmation));
			CheckBoxAutomateCalculateCollisionsConfirmation = Add<CheckBox>(row, nameof(CheckBoxAutomateCalculateCollisionsConfirmation));

			// The SEPA group mixes CheckBoxes with the free-text TextBoxSEPAReasonFormat. Three of
			// its four rows end with an info Image.
			TextBlockSEPAHeadline = Add<TextBlock>(panel, nameof(TextBlockSEPAHeadline));
			row = Row(panel);
			LabelGroupSEPAData = Add<Label>(row, nameof(LabelGroupSEPAData));
			CheckBoxGroupSEPAData = Add<CheckBox>(row, nameof(CheckBoxGroupSEPAData));
			ImageInfoNoticeGroupSEPAData = Add<Image>(row, nameof(ImageInfoNoticeGroupSEPAData));
			row = Row(panel);
			LabelSEPAReasonFormat = Add<Label>(row, nameof(LabelSEPAReasonFormat));
			TextBoxSEPAReasonFormat = Add<TextBox>(row, nameof(TextBoxSEPAReasonFormat));
			ImageInfoNoticeSEPAReasonFormat = Add<Image>(row, nameof(ImageInfoNoticeSEPAReasonFormat));
			row = Row(panel);
			LabelSEPABatchBooking = Add<Label>(row, nameof(LabelSEPABatchBooking));
			CheckBoxSEPABatchBooking = Add<CheckBox>(row, nameof(CheckBoxSEPABatchBooking));
			row = Row(panel);
			LabelSEPABlockWarnings = Add<Label>(row, nameof(LabelSEPABlockWarnings));
			CheckBoxSEPABlockWarnings = Add<CheckBox>(row, nameof(CheckBoxSEPABlockWarnings));
			ImageInfoNoticeSEPABlockWarnings = Add<Image>(row, nameof(ImageInfoNoticeSEPABlockWarnings));

			TextBlockProcessAutomationHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessAutomationHeadline));
			row = Row(panel);
			// LabelSetProcessStatus pairs with CheckBoxProcessStatus, and the row's Image is named
			// ImageInfoNoticeProcessAutomation. The three parts of this row share no common
			// suffix.
			LabelSetProcessStatus = Add<Label>(row, nameof(LabelSetProcessStatus));
			CheckBoxProcessStatus = Add<CheckBox>(row, nameof(CheckBoxProcessStatus));
			ImageInfoNoticeProcessAutomation = Add<Image>(row, nameof(ImageInfoNoticeProcessAutomation));
			// Six ComboBoxes follow in this order: partial invoice, invoice, delivery note,
			// partial delivery note, archive and cancel. Partial invoice comes before invoice, but
			// delivery note comes before partial delivery note.
			row = Row(panel);
			LabelProcessStatusAfterPartialInvoice = Add<Label>(row, nameof(LabelProcessStatusAfterPartialInvoice));
			ComboBoxProcessStatusAfterPartialInvoice = Add<ComboBox>(row, nameof(ComboBoxProcessStatusAfterPartialInvoice));
			row = Row(panel);
			LabelProcessStatusAfterInvoice = Add<Label>(row, nameof(LabelProcessStatusAfterInvoice));
			ComboBoxProcessStatusAfterInvoice = Add<ComboBox>(row, nameof(ComboBoxProcessStatusAfterInvoice));
			row = Row(panel);
			LabelProcessStatusAfterDeliveryNote = Add<Label>(row, nameof(LabelProcessStatusAfterDeliveryNote));
			ComboBoxProcessStatusAfterDeliveryNote = Add<ComboBox>(row, nameof(ComboBoxProcessStatusAfterDeliveryNote));
			row = Row(panel);
			LabelProcessStatusAfterPartialDeliveryNote = Add<Label>(row, nameof(LabelProcessStatusAfterPartialDeliveryNote));
			ComboBoxProcessStatusAfterPartialDeliveryNote = Add<ComboBox>(row, nameof(ComboBoxProcessStatusAfterPartialDeliveryNote));
			row = Row(panel);
			LabelProcessStatusAfterArchive = Add<Label>(row, nameof(LabelProcessStatusAfterArchive));
			ComboBoxProcessStatusAfterArchive = Add<ComboBox>(row, nameof(ComboBoxProcessStatusAfterArchive));
			row = Row(panel);
			LabelProcessStatusAfterCancel = Add<Label>(row, nameof(LabelProcessStatusAfterCancel));
			ComboBoxProcessStatusAfterCancel = Add<ComboBox>(row, nameof(ComboBoxProcessStatusAfterCancel));
		}

		/// <summary>
		/// Adds four groups: export validation (six rows), position validation (two rows), person
		/// validation (nine rows) and dimension checks (three rows). Most rows are Label, CheckBox
		/// and info Image; the two position validation rows have no Image. Nothing is wired here.
		/// </summary>
		private void BuildWorkflowExportValidation(Panel panel)
		{
			StackPanel row;
			TextBlockExportValidationHeadline = Add<TextBlock>(panel, nameof(TextBlockExportValidationHeadline));
			row = Row(panel);
			LabelAllowProcessExportDespiteValidationErrors = Add<Label>(row, nameof(LabelAllowProcessExportDespiteValidationErrors));
			CheckBoxAllowProcessExportDespiteValidationErrors = Add<CheckBox>(row, nameof(CheckBoxAllowProcessExportDespiteValidationErrors));
			ImageInfoNoticeAllowProcessExportDespiteValidationErrors = Add<Image>(row, nameof(ImageInfoNoticeAllowProcessExportDespiteValidationErrors));
			row = Row(panel);
			LabelAllowProcessExportDespiteValidationErrorsOffersInquiries = Add<Label>(row, nameof(LabelAllowProcessExportDespiteValidationErrorsOffersInquiries));
			CheckBoxAllowProcessExportDespiteValidationErrorsOffersInquiries = Add<CheckBox>(row, nameof(CheckBoxAllowProcessExportDespiteValidationErrorsOffersInquiries));
			ImageInfoNoticeAllowProcessExportDespiteValidationErrorsOffersInquiries = Add<Image>(row, nameof(ImageInfoNoticeAllowProcessExportDespiteValidationErrorsOffersInquiries));
			row = Row(panel);
			LabelAllowProcessExportDespiteValidationErrorsConfirmationsOrders = Add<Label>(row, nameof(LabelAllowProcessExportDespiteValidationErrorsConfirmationsOrders));
			CheckBoxAllowProcessExportDespiteValidationErrorsConfirmationsOrders = Add<CheckBox>(row, nameof(CheckBoxAllowProcessExportDespiteValidationErrorsConfirmationsOrders));
			ImageInfoNoticeAllowProcessExportDespiteValidationErrorsConfirmationsOrders = Add<Image>(row, nameof(ImageInfoNoticeAllowProcessExportDespiteValidationErrorsConfirmationsOrders));
			row = Row(panel);
			LabelShowValidationMessageOnExport = Add<Label>(row, nameof(LabelShowValidationMessageOnExport));
			CheckBoxShowValidationMessageOnExport = Add<CheckBox>(row, nameof(CheckBoxShowValidationMessageOnExport));
			ImageInfoNoticeShowValidationMessageOnExport = Add<Image>(row, nameof(ImageInfoNoticeShowValidationMessageOnExport));
			row = Row(panel);
			LabelLockDeleteExportedConfirmations = Add<Label>(row, nameof(LabelLockDeleteExportedConfirmations));
			CheckBoxLockDeleteExportedConfirmations = Add<CheckBox>(row, nameof(CheckBoxLockDeleteExportedConfirmations));
			ImageInfoNoticeLockDeleteExportedConfirmations = Add<Image>(row, nameof(ImageInfoNoticeLockDeleteExportedConfirmations));
			row = Row(panel);
			LabelReminderEscalationWorkflow = Add<Label>(row, nameof(LabelReminderEscalationWorkflow));
			CheckBoxReminderEscalationWorkflow = Add<CheckBox>(row, nameof(CheckBoxReminderEscalationWorkflow));
			ImageInfoNoticeReminderEscalationWorkflow = Add<Image>(row, nameof(ImageInfoNoticeReminderEscalationWorkflow));

			TextBlockPositionValidationHeadline = Add<TextBlock>(panel, nameof(TextBlockPositionValidationHeadline));
			row = Row(panel);
			// Postion in these field names is spelled without the i. Name copies the spelling
			// through nameof, so string lookups must use it as written.
			LabelValidatePostionHasAccount = Add<Label>(row, nameof(LabelValidatePostionHasAccount));
			CheckBoxValidatePostionHasAccount = Add<CheckBox>(row, nameof(CheckBoxValidatePostionHasAccount));
			row = Row(panel);
			LabelValidatePostionHasCostCenter = Add<Label>(row, nameof(LabelValidatePostionHasCostCenter));
			CheckBoxValidatePostionHasCostCenter = Add<CheckBox>(row, nameof(CheckBoxValidatePostionHasCostCenter));

			TextBlockPersonValidationHeadline = Add<TextBlock>(panel, nameof(TextBlockPersonValidationHeadline));
			row = Row(panel);
			LabelValidatePaymentTerms = Add<Label>(row, nameof(LabelValidatePaymentTerms));
			CheckBoxValidatePaymentTerms = Add<CheckBox>(row, nameof(CheckBoxValidatePaymentTerms));
			ImageInfoNoticeValidatePaymentTerms = Add<Image>(row, nameof(ImageInfoNoticeValidatePaymentTerms));
			row = Row(panel);
			LabelValidateIsBlocked = Add<Label>(row, nameof(LabelValidateIsBlocked));
			CheckBoxValidateIsBlocked = Add<CheckBox>(row, nameof(CheckBoxValidateIsBlocked));
			ImageInfoNoticeValidateIsBlocked = Add<Image>(row, nameof(ImageInfoNoticeValidateIsBlocked));
			row = Row(panel);
			LabelValidateReminder = Add<Label>(row, nameof(LabelValidateReminder));
			CheckBoxValidateReminder = Add<CheckBox>(row, nameof(CheckBoxValidateReminder));
			ImageInfoNoticeValidateReminder = Add<Image>(row, nameof(ImageInfoNoticeValidateReminder));
			row = Row(panel);
			LabelTemporaryLockCustomer = Add<Label>(row, nameof(LabelTemporaryLockCustomer));
			CheckBoxTemporaryLockCustomer = Add<CheckBox>(row, nameof(CheckBoxTemporaryLockCustomer));
			ImageInfoNoticeTemporaryLockCustomer = Add<Image>(row, nameof(ImageInfoNoticeTemporaryLockCustomer));
			row = Row(panel);
			LabelValidateCreditLimit = Add<Label>(row, nameof(LabelValidateCreditLimit));
			CheckBoxValidateCreditLimit = Add<CheckBox>(row, nameof(CheckBoxValidateCreditLimit));
			ImageInfoNoticeValidateCreditLimit = Add<Image>(row, nameof(ImageInfoNoticeValidateCreditLimit));
			row = Row(panel);
			LabelValidateDrivers = Add<Label>(row, nameof(LabelValidateDrivers));
			CheckBoxValidateDrivers = Add<CheckBox>(row, nameof(CheckBoxValidateDrivers));
			ImageInfoNoticeValidateDrivers = Add<Image>(row, nameof(ImageInfoNoticeValidateDrivers));
			row = Row(panel);
			LabelValidatePersonInstances = Add<Label>(row, nameof(LabelValidatePersonInstances));
			CheckBoxValidatePersonInstances = Add<CheckBox>(row, nameof(CheckBoxValidatePersonInstances));
			ImageInfoNoticeValidatePersonInstances = Add<Image>(row, nameof(ImageInfoNoticeValidatePersonInstances));
			row = Row(panel);
			LabelValidatePersonUserLimits = Add<Label>(row, nameof(LabelValidatePersonUserLimits));
			CheckBoxValidatePersonUserLimits = Add<CheckBox>(row, nameof(CheckBoxValidatePersonUserLimits));
			ImageInfoNoticeValidatePersonUserLimits = Add<Image>(row, nameof(ImageInfoNoticeValidatePersonUserLimits));
			row = Row(panel);
			LabelCrewConfirmationStatusChanged = Add<Label>(row, nameof(LabelCrewConfirmationStatusChanged));
			CheckBoxCrewConfirmationStatusChanged = Add<CheckBox>(row, nameof(CheckBoxCrewConfirmationStatusChanged));
			ImageInfoNoticeCrewConfirmationStatusChanged = Add<Image>(row, nameof(ImageInfoNoticeCrewConfirmationStatusChanged));

			// TextBlockDimensions heads three dimension checks in this order: weight, length and
			// volume.
			TextBlockDimensions = Add<TextBlock>(panel, nameof(TextBlockDimensions));
			row = Row(panel);
			LabelValidateDimensionsWeight = Add<Label>(row, nameof(LabelValidateDimensionsWeight));
			CheckBoxValidateDimensionsWeight = Add<CheckBox>(row, nameof(CheckBoxValidateDimensionsWeight));
			ImageInfoNoticeValidateDimensionsWeight = Add<Image>(row, nameof(ImageInfoNoticeValidateDimensionsWeight));
			row = Row(panel);
			LabelValidateDimensionsLength = Add<Label>(row, nameof(LabelValidateDimensionsLength));
			CheckBoxValidateDimensionsLength = Add<CheckBox>(row, nameof(CheckBoxValidateDimensionsLength));
			ImageInfoNoticeValidateDimensionsLength = Add<Image>(row, nameof(ImageInfoNoticeValidateDimensionsLength));
			row = Row(panel);
			LabelValidateDimensionsVolume = Add<Label>(row, nameof(LabelValidateDimensionsVolume));
			CheckBoxValidateDimensionsVolume = Add<CheckBox>(row, nameof(CheckBoxValidateDimensionsVolume));
			ImageInfoNoticeValidateDimensionsVolume = Add<Image>(row, nameof(ImageInfoNoticeValidateDimensionsVolume));
		}

		/// <summary>
		/// Adds two groups of Label, CheckBox and Image rows: nine instance checks and eight
		/// assignment checks. Most Image fields use the ImageInfoNotice prefix, but the FiFo and
		/// ReservationsIgnoreOverbookings rows use Image alone.
		/// </summary>
		private void BuildWorkflowInstanceValidation(Panel panel)
		{
			StackPanel row;
			TextBlockInstances = Add<TextBlock>(panel, nameof(TextBlockInstances));
			row = Row(panel);
			LabelValidateMinimumMargin = Add<Label>(row, nameof(LabelValidateMinimumMargin));
			CheckBoxValidateMinimumMargin = Add<CheckBox>(row, nameof(CheckBoxValidateMinimumMargin));
			ImageInfoNoticeValidateMinimumMargin = Add<Image>(row, nameof(ImageInfoNoticeValidateMinimumMargin));
			row = Row(panel);
			LabelValidateInstancesDeviceCheckDuringRuntime = Add<Label>(row, nameof(LabelValidateInstancesDeviceCheckDuringRuntime));
			CheckBoxValidateInstancesDeviceCheckDuringRuntime = Add<CheckBox>(row, nameof(CheckBoxValidateInstancesDeviceCheckDuringRuntime));
			ImageInfoNoticeValidateInstancesDeviceCheckDuringRuntime = Add<Image>(row, nameof(ImageInfoNoticeValidateInstancesDeviceCheckDuringRuntime));
			row = Row(panel);
			LabelValidateInstancesBroken = Add<Label>(row, nameof(LabelValidateInstancesBroken));
			CheckBoxValidateInstancesBroken = Add<CheckBox>(row, nameof(CheckBoxValidateInstancesBroken));
			ImageInfoNoticeValidateInstancesBroken = Add<Image>(row, nameof(ImageInfoNoticeValidateInstancesBroken));
			row = Row(panel);
			LabelValidateInstancesRentalFullyReturned = Add<Label>(row, nameof(LabelValidateInstancesRentalFullyReturned));
			CheckBoxValidateInstancesRentalFullyReturned = Add<CheckBox>(row, nameof(CheckBoxValidateInstancesRentalFullyReturned));
			ImageInfoNoticeValidateInstancesRentalFullyReturned = Add<Image>(row, nameof(ImageInfoNoticeValidateInstancesRentalFullyReturned));
			row = Row(panel);
			LabelValidateInstancesMultipleArticleBooking = Add<Label>(row, nameof(LabelValidateInstancesMultipleArticleBooking));
			CheckBoxValidateInstancesMultipleArticleBooking = Add<CheckBox>(row, nameof(CheckBoxValidateInstancesMultipleArticleBooking));
			ImageInfoNoticeValidateInstancesMultipleArticleBooking = Add<Image>(row, nameof(ImageInfoNoticeValidateInstancesMultipleArticleBooking));
			row = Row(panel);
			LabelValidateInstancesTemporaryArticles = Add<Label>(row, nameof(LabelValidateInstancesTemporaryArticles));
			CheckBoxValidateInstancesTemporaryArticles = Add<CheckBox>(row, nameof(CheckBoxValidateInstancesTemporaryArticles));
			ImageInfoNoticeValidateInstancesTemporaryArticles = Add<Image>(row, nameof(ImageInfoNoticeValidateInstancesTemporaryArticles));
			row = Row(panel);
			LabelValidateInstancesExternalArticles = Add<Label>(row, nameof(LabelValidateInstancesExternalArticles));
			CheckBoxValidateInstancesExternalArticles = Add<CheckBox>(row, nameof(CheckBoxValidateInstancesExternalArticles));
			ImageInfoNoticeValidateInstancesExternalArticles = Add<Image>(row, nameof(ImageInfoNoticeValidateInstancesExternalArticles));
			row = Row(panel);
			LabelValidateInstancesArchivedArticles = Add<Label>(row, nameof(LabelValidateInstancesArchivedArticles));
			CheckBoxValidateInstancesArchivedArticles = Add<CheckBox>(row, nameof(CheckBoxValidateInstancesArchivedArticles));
			ImageInfoNoticeValidateInstancesArchivedArticles = Add<Image>(row, nameof(ImageInfoNoticeValidateInstancesArchivedArticles));
			row = Row(panel);
			LabelValidateFullyTranslatedArticles = Add<Label>(row, nameof(LabelValidateFullyTranslatedArticles));
			CheckBoxValidateFullyTranslatedArticles = Add<CheckBox>(row, nameof(CheckBoxValidateFullyTranslatedArticles));
			ImageInfoNoticeValidateFullyTranslatedArticles = Add<Image>(row, nameof(ImageInfoNoticeValidateFullyTranslatedArticles));

			TextBlockInstancesAssignment = Add<TextBlock>(panel, nameof(TextBlockInstancesAssignment));
			row = Row(panel);
			LabelValidateInstancesAssignmentForOverbooking = Add<Label>(row, nameof(LabelValidateInstancesAssignmentForOverbooking));
			CheckBoxValidateInstancesAssignmentForOverbooking = Add<CheckBox>(row, nameof(CheckBoxValidateInstancesAssignmentForOverbooking));
			ImageInfoNoticeValidateInstancesAssignmentForOverbooking = Add<Image>(row, nameof(ImageInfoNoticeValidateInstancesAssignmentForOverbooking));
			row = Row(panel);
			LabelValidateInstancesAssignmentForOverreservation = Add<Label>(row, nameof(LabelValidateInstancesAssignmentForOverreservation));
			CheckBoxValidateInstancesAssignmentForOverreservation = Add<CheckBox>(row, nameof(CheckBoxValidateInstancesAssignmentForOverreservation));
			ImageInfoNoticeValidateInstancesAssignmentForOverreservation = Add<Image>(row, nameof(ImageInfoNoticeValidateInstancesAssignmentForOverreservation));
			row = Row(panel);
			LabelValidateInstancesAssignmentForUnderbooking = Add<Label>(row, nameof(LabelValidateInstancesAssignmentForUnderbooking));
			CheckBoxValidateInstancesAssignmentForUnderbooking = Add<CheckBox>(row, nameof(CheckBoxValidateInstancesAssignmentForUnderbooking));
			ImageInfoNoticeValidateInstancesAssignmentForUnderbooking = Add<Image>(row, nameof(ImageInfoNoticeValidateInstancesAssignmentForUnderbooking));
			row = Row(panel);
			LabelValidateSummariesForOverbooking = Add<Label>(row, nameof(LabelValidateSummariesForOverbooking));
			CheckBoxValidateSummariesForOverbooking = Add<CheckBox>(row, nameof(CheckBoxValidateSummariesForOverbooking));
			ImageInfoNoticeValidateSummariesForOverbooking = Add<Image>(row, nameof(ImageInfoNoticeValidateSummariesForOverbooking));
			row = Row(panel);
			LabelEnableDispositionFiFo = Add<Label>(row, nameof(LabelEnableDispositionFiFo));
			CheckBoxEnableDispositionFiFo = Add<CheckBox>(row, nameof(CheckBoxEnableDispositionFiFo));
			ImageEnableDispositionFiFo = Add<Image>(row, nameof(ImageEnableDispositionFiFo));
			row = Row(panel);
			LabelReservationsIgnoreOverbookings = Add<Label>(row, nameof(LabelReservationsIgnoreOverbookings));
			CheckBoxReservationsIgnoreOverbookings = Add<CheckBox>(row, nameof(CheckBoxReservationsIgnoreOverbookings));
			ImageReservationsIgnoreOverbookings = Add<Image>(row, nameof(ImageReservationsIgnoreOverbookings));
			row = Row(panel);
			LabelValidateIncludeOfferAmount = Add<Label>(row, nameof(LabelValidateIncludeOfferAmount));
			CheckBoxValidateIncludeOfferAmount = Add<CheckBox>(row, nameof(CheckBoxValidateIncludeOfferAmount));
			ImageInfoNoticeValidateIncludeOfferAmount = Add<Image>(row, nameof(ImageInfoNoticeValidateIncludeOfferAmount));
			row = Row(panel);
			LabelDoNotValidateSellingAmount = Add<Label>(row, nameof(LabelDoNotValidateSellingAmount));
			CheckBoxDoNotValidateSellingAmount = Add<CheckBox>(row, nameof(CheckBoxDoNotValidateSellingAmount));
			ImageInfoNoticeDoNotValidateSellingAmount = Add<Image>(row, nameof(ImageInfoNoticeDoNotValidateSellingAmount));
		}

		/// <summary>
		/// Adds required-document checks, supply order limits, lack quantity defaults and order
		/// checking, and ends with a default button under the last row. NumericUpDownDecimal is
		/// used for the day factor and the two transport buffers, and NumericUpDownInt for the day
		/// count.
		/// </summary>
		private void BuildWorkflowDocumentsAndSupplies(Panel panel)
		{
			StackPanel row;
			TextBlockValidateRequiredDocuments = Add<TextBlock>(panel, nameof(TextBlockValidateRequiredDocuments));
			row = Row(panel);
			LabelValidateRequiredDocumentProcess = Add<Label>(row, nameof(LabelValidateRequiredDocumentProcess));
			CheckBoxValidateRequiredDocumentProcess = Add<CheckBox>(row, nameof(CheckBoxValidateRequiredDocumentProcess));
			row = Row(panel);
			LabelValidateRequiredDocumentDuringProcessValidation = Add<Label>(row, nameof(LabelValidateRequiredDocumentDuringProcessValidation));
			CheckBoxValidateRequiredDocumentDuringProcessValidation = Add<CheckBox>(row, nameof(CheckBoxValidateRequiredDocumentDuringProcessValidation));
			ImageInfoNoticeValidateRequiredDocumentDuringProcessValidation = Add<Image>(row, nameof(ImageInfoNoticeValidateRequiredDocumentDuringProcessValidation));
			row = Row(panel);
			LabelValidateRequiredDocumentAtArticleSave = Add<Label>(row, nameof(LabelValidateRequiredDocumentAtArticleSave));
			CheckBoxValidateRequiredDocumentAtArticleSave = Add<CheckBox>(row, nameof(CheckBoxValidateRequiredDocumentAtArticleSave));
			row = Row(panel);
			LabelValidateRequiredDocumentPerson = Add<Label>(row, nameof(LabelValidateRequiredDocumentPerson));
			CheckBoxValidateRequiredDocumentPerson = Add<CheckBox>(row, nameof(CheckBoxValidateRequiredDocumentPerson));
			row = Row(panel);
			LabelValidateRequiredDocumentProcessProject = Add<Label>(row, nameof(LabelValidateRequiredDocumentProcessProject));
			CheckBoxValidateRequiredDocumentProcessProject = Add<CheckBox>(row, nameof(CheckBoxValidateRequiredDocumentProcessProject));

			TextBlockValidateSupplies = Add<TextBlock>(panel, nameof(TextBlockValidateSupplies));
			row = Row(panel);
			LabelValidateSuppliesMinimumOrderAmountForSellingRental = Add<Label>(row, nameof(LabelValidateSuppliesMinimumOrderAmountForSellingRental));
			CheckBoxValidateSuppliesMinimumOrderAmountForSellingRental = Add<CheckBox>(row, nameof(CheckBoxValidateSuppliesMinimumOrderAmountForSellingRental));
			ImageInfoNoticeValidateSuppliesMinimumOrderAmountForSellingRental = Add<Image>(row, nameof(ImageInfoNoticeValidateSuppliesMinimumOrderAmountForSellingRental));
			row = Row(panel);
			LabelValidateSuppliesMinimumOrderAmountForPurchaseCharter = Add<Label>(row, nameof(LabelValidateSuppliesMinimumOrderAmountForPurchaseCharter));
			CheckBoxValidateSuppliesMinimumOrderAmountForPurchaseCharter = Add<CheckBox>(row, nameof(CheckBoxValidateSuppliesMinimumOrderAmountForPurchaseCharter));
			ImageInfoNoticeValidateSuppliesMinimumOrderAmountForPurchaseCharter = Add<Image>(row, nameof(ImageInfoNoticeValidateSuppliesMinimumOrderAmountForPurchaseCharter));
			row = Row(panel);
			LabelValidateSuppliesMaximumOrderAmount = Add<Label>(row, nameof(LabelValidateSuppliesMaximumOrderAmount));
			CheckBoxValidateSuppliesMaximumOrderAmount = Add<CheckBox>(row, nameof(CheckBoxValidateSuppliesMaximumOrderAmount));
			ImageInfoNoticeValidateSuppliesMaximumOrderAmount = Add<Image>(row, nameof(ImageInfoNoticeValidateSuppliesMaximumOrderAmount));

			TextBlockLackQuantities = Add<TextBlock>(panel, nameof(TextBlockLackQuantities));
			row = Row(panel);
			LabelLackQuantitiesProcessDays = Add<Label>(row, nameof(LabelLackQuantitiesProcessDays));
			NumericUpDownLackQuantitiesProcessDays = Add<NumericUpDownInt>(row, nameof(NumericUpDownLackQuantitiesProcessDays));
			row = Row(panel);
			LabelLackQuantitiesProcessDayFactor = Add<Label>(row, nameof(LabelLackQuantitiesProcessDayFactor));
			NumericUpDownLackQuantitiesProcessDayFactor = Add<NumericUpDownDecimal>(row, nameof(NumericUpDownLackQuantitiesProcessDayFactor));
			row = Row(panel);
			LabelLackQuantitiesProcessCommission = Add<Label>(row, nameof(LabelLackQuantitiesProcessCommission));
			// The lack quantity commission is free text in a TextBox, not a selection.
			TextBoxLackQuantitiesProcessCommission = Add<TextBox>(row, nameof(TextBoxLackQuantitiesProcessCommission));

			TextBlockOrderChecking = Add<TextBlock>(panel, nameof(TextBlockOrderChecking));
			row = Row(panel);
			LabelRequireTechnicalCheckInConversion = Add<Label>(row, nameof(LabelRequireTechnicalCheckInConversion));
			CheckBoxRequireTechnicalCheckInConversion = Add<CheckBox>(row, nameof(CheckBoxRequireTechnicalCheckInConversion));
			ImageInfoNoticeRequireTechnicalCheckInConversion = Add<Image>(row, nameof(ImageInfoNoticeRequireTechnicalCheckInConversion));
			row = Row(panel);
			LabelRequireFinancialCheckInConversion = Add<Label>(row, nameof(LabelRequireFinancialCheckInConversion));
			CheckBoxRequireFinancialCheckInConversion = Add<CheckBox>(row, nameof(CheckBoxRequireFinancialCheckInConversion));
			ImageInfoNoticeRequireFinancialCheckInConversion = Add<Image>(row, nameof(ImageInfoNoticeRequireFinancialCheckInConversion));
			row = Row(panel);
			LabelRequireTechnicalCheckInOverview = Add<Label>(row, nameof(LabelRequireTechnicalCheckInOverview));
			CheckBoxRequireTechnicalCheckInOverview = Add<CheckBox>(row, nameof(CheckBoxRequireTechnicalCheckInOverview));
			ImageInfoNoticeRequireTechnicalCheckInOverview = Add<Image>(row, nameof(ImageInfoNoticeRequireTechnicalCheckInOverview));
			row = Row(panel);
			LabelRequireFinancialCheckInOverview = Add<Label>(row, nameof(LabelRequireFinancialCheckInOverview));
			CheckBoxRequireFinancialCheckInOverview = Add<CheckBox>(row, nameof(CheckBoxRequireFinancialCheckInOverview));
			ImageInfoNoticeRequireFinancialCheckInOverview = Add<Image>(row, nameof(ImageInfoNoticeRequireFinancialCheckInOverview));
			row = Row(panel);
			LabelPreventMoreToOrderThanUsed = Add<Label>(row, nameof(LabelPreventMoreToOrderThanUsed));
			CheckBoxPreventMoreToOrderThanUsed = Add<CheckBox>(row, nameof(CheckBoxPreventMoreToOrderThanUsed));
			ImageInfoNoticePreventMoreToOrderThanUsed = Add<Image>(row, nameof(ImageInfoNoticePreventMoreToOrderThanUsed));
			row = Row(panel);
			LabelPreventDirectOrder = Add<Label>(row, nameof(LabelPreventDirectOrder));
			CheckBoxPreventDirectOrder = Add<CheckBox>(row, nameof(CheckBoxPreventDirectOrder));
			ImageInfoPreventDirectOrder = Add<Image>(row, nameof(ImageInfoPreventDirectOrder));
			row = Row(panel);
			LabelEnableOrderRelease = Add<Label>(row, nameof(LabelEnableOrderRelease));
			// CheckboxEnableOrderRelease uses Checkbox with a lower-case b, unlike most CheckBox
			// fields above. Name keeps that spelling, as do the two CheckboxEnable fields that
			// follow.
			CheckboxEnableOrderRelease = Add<CheckBox>(row, nameof(CheckboxEnableOrderRelease));
			row = Row(panel);
			LabelSupplyPositionFurtherDataRequired = Add<Label>(row, nameof(LabelSupplyPositionFurtherDataRequired));
			CheckboxEnableSupplyPositionFurtherDataRequired = Add<CheckBox>(row, nameof(CheckboxEnableSupplyPositionFurtherDataRequired));
			ImageInfoEnableSupplyPositionFurtherDataRequired = Add<Image>(row, nameof(ImageInfoEnableSupplyPositionFurtherDataRequired));
			row = Row(panel);
			LabelEnableOrderChange = Add<Label>(row, nameof(LabelEnableOrderChange));
			CheckboxEnableOrderChange = Add<CheckBox>(row, nameof(CheckboxEnableOrderChange));
			row = Row(panel);
			LabelTransportPackageVolumeBuffer = Add<Label>(row, nameof(LabelTransportPackageVolumeBuffer));
			NumericUpDownTransportPackageVolumeBuffer = Add<NumericUpDownDecimal>(row, nameof(NumericUpDownTransportPackageVolumeBuffer));
			row = Row(panel);
			LabelTransportPackageWeightBuffer = Add<Label>(row, nameof(LabelTransportPackageWeightBuffer));
			NumericUpDownTransportPackageWeightBuffer = Add<NumericUpDownDecimal>(row, nameof(NumericUpDownTransportPackageWeightBuffer));
			// ButtonDefaultExportValidationProperties is added to the section panel itself, not to
			// a row, so it sits alone beneath the transport weight buffer row. It gets no Click
			// handler in this method.
			ButtonDefaultExportValidationProperties = Add<ButtonDefaultSmall>(panel, nameof(ButtonDefaultExportValidationProperties));
		}

		/// <summary>
		/// Adds fifteen article rows and thirteen inventory rows. Two ComboBoxes, for the
		/// availability calculation type and the serial validation type, sit among the article
		/// CheckBoxes. The inventory group contains CheckBoxes only.
		/// </summary>
		private void BuildWorkflowArticlesAndInventory(Panel panel)
		{
			StackPanel row;
			TextBlockArticleHeadline = Add<TextBlock>(panel, nameof(TextBlockArticleHeadline));
			row = Row(panel);
			LabelCalculateArticleAvailabilityType = Add<Label>(row, nameof(LabelCalculateArticleAvailabilityType));
			ComboBoxCalculateArticleAvailabilityType = Add<ComboBox>(row, nameof(ComboBoxCalculateArticleAvailabilityType));
			row = Row(panel);
			LabelUniqueSellingSerialReservation = Add<Label>(row, nameof(LabelUniqueSellingSerialReservation));
			CheckBoxUniqueSellingSerialReservation = Add<CheckBox>(row, nameof(CheckBoxUniqueSellingSerialReservation));
			row = Row(panel);
			LabelIgnoreSerialsValidationForInvoices = Add<Label>(row, nameof(LabelIgnoreSerialsValidationForInvoices));
			CheckBoxIgnoreSerialsValidationForInvoices = Add<CheckBox>(row, nameof(CheckBoxIgnoreSerialsValidationForInvoices));
			row = Row(panel);
			LabelScanRequired = Add<Label>(row, nameof(LabelScanRequired));
			CheckBoxScanRequired = Add<CheckBox>(row, nameof(CheckBoxScanRequired));
			row = Row(panel);
			LabelIsDiscountable = Add<Label>(row, nameof(LabelIsDiscountable));
			CheckBoxIsDiscountable = Add<CheckBox>(row, nameof(CheckBoxIsDiscountable));
			row = Row(panel);
			LabelIsSkontoable = Add<Label>(row, nameof(LabelIsSkontoable));
			CheckBoxIsSkontoable = Add<CheckBox>(row, nameof(CheckBoxIsSkontoable));
			row = Row(panel);
			LabelArticleIsGeneralKickbackableByDefault = Add<Label>(row, nameof(LabelArticleIsGeneralKickbackableByDefault));
			CheckBoxArticleIsGeneralKickbackableByDefault = Add<CheckBox>(row, nameof(CheckBoxArticleIsGeneralKickbackableByDefault));
			row = Row(panel);
			LabelIsInsured = Add<Label>(row, nameof(LabelIsInsured));
			CheckBoxIsInsured = Add<CheckBox>(row, nameof(CheckBoxIsInsured));
			row = Row(panel);
			LabelShowArticleTranslations = Add<Label>(row, nameof(LabelShowArticleTranslations));
			CheckBoxShowArticleTranslations = Add<CheckBox>(row, nameof(CheckBoxShowArticleTranslations));
			row = Row(panel);
			LabelMarkArticleDefectOnReturn = Add<Label>(row, nameof(LabelMarkArticleDefectOnReturn));
			CheckBoxMarkArticleDefectOnReturn = Add<CheckBox>(row, nameof(CheckBoxMarkArticleDefectOnReturn));
			row = Row(panel);
			LabelWorkingDayReductionEarlyAcceptedArticles = Add<Label>(row, nameof(LabelWorkingDayReductionEarlyAcceptedArticles));
			CheckBoxWorkingDayReductionEarlyAcceptedArticles = Add<CheckBox>(row, nameof(CheckBoxWorkingDayReductionEarlyAcceptedArticles));
			row = Row(panel);
			LabelConnectOptionalReferenceWithParent = Add<Label>(row, nameof(LabelConnectOptionalReferenceWithParent));
			CheckBoxConnectOptionalReferenceWithParent = Add<CheckBox>(row, nameof(CheckBoxConnectOptionalReferenceWithParent));
			row = Row(panel);
			LabelValidateSerialsType = Add<Label>(row, nameof(LabelValidateSerialsType));
			ComboBoxValidateSerialsType = Add<ComboBox>(row, nameof(ComboBoxValidateSerialsType));
			row = Row(panel);
			LabelOptionalContainerPartsRemainOptional = Add<Label>(row, nameof(LabelOptionalContainerPartsRemainOptional));
			CheckBoxOptionalContainerPartsRemainOptional = Add<CheckBox>(row, nameof(CheckBoxOptionalContainerPartsRemainOptional));
			row = Row(panel);
			LabelClientSpecificArticleSeparation = Add<Label>(row, nameof(LabelClientSpecificArticleSeparation));
			CheckBoxClientSpecificArticleSeparation = Add<CheckBox>(row, nameof(CheckBoxClientSpecificArticleSeparation));

			// No info Images appear in the inventory group, unlike most validation groups earlier
			// in the workflow panel.
			TextBlockInventoryHeadline = Add<TextBlock>(panel, nameof(TextBlockInventoryHeadline));
			row = Row(panel);
			LabelInventoryInstanceScanRequired = Add<Label>(row, nameof(LabelInventoryInstanceScanRequired));
			CheckBoxInventoryInstanceScanRequired = Add<CheckBox>(row, nameof(CheckBoxInventoryInstanceScanRequired));
			row = Row(panel);
			LabelInventoryInstanceScanDirectTransfer = Add<Label>(row, nameof(LabelInventoryInstanceScanDirectTransfer));
			CheckBoxInventoryInstanceScanDirectTransfer = Add<CheckBox>(row, nameof(CheckBoxInventoryInstanceScanDirectTransfer));
			row = Row(panel);
			LabelInventorySingleTransfer = Add<Label>(row, nameof(LabelInventorySingleTransfer));
			CheckBoxInventorySingleTransfer = Add<CheckBox>(row, nameof(CheckBoxInventorySingleTransfer));
			row = Row(panel);
			LabelInventoryTransferOnlyPossibleAfterFinish = Add<Label>(row, nameof(LabelInventoryTransferOnlyPossibleAfterFinish));
			CheckBoxInventoryTransferOnlyPossibleAfterFinish = Add<CheckBox>(row, nameof(CheckBoxInventoryTransferOnlyPossibleAfterFinish));
			row = Row(panel);
			LabelInventoryForceUniformManagementType = Add<Label>(row, nameof(LabelInventoryForceUniformManagementType));
			CheckBoxInventoryForceUniformManagementType = Add<CheckBox>(row, nameof(CheckBoxInventoryForceUniformManagementType));
			row = Row(panel);
			LabelInventoryCheckBarcodeInputTimer = Add<Label>(row, nameof(LabelInventoryCheckBarcodeInputTimer));
			CheckBoxInventoryCheckBarcodeInputTimer = Add<CheckBox>(row, nameof(CheckBoxInventoryCheckBarcodeInputTimer));
			row = Row(panel);
			LabelInventoryArticleNotAvailable = Add<Label>(row, nameof(LabelInventoryArticleNotAvailable));
			CheckBoxInventoryArticleNotAvailable = Add<CheckBox>(row, nameof(CheckBoxInventoryArticleNotAvailable));
			row = Row(panel);
			LabelInventoryCreateEmptyEntries = Add<Label>(row, nameof(LabelInventoryCreateEmptyEntries));
			CheckBoxInventoryCreateEmptyEntries = Add<CheckBox>(row, nameof(CheckBoxInventoryCreateEmptyEntries));
			row = Row(panel);
			LabelInventoryAutomaticSave = Add<Label>(row, nameof(LabelInventoryAutomaticSave));
			CheckBoxInventoryAutomaticSave = Add<CheckBox>(row, nameof(CheckBoxInventoryAutomaticSave));
			row = Row(panel);
			LabelInventoryLockArticleMovement = Add<Label>(row, nameof(LabelInventoryLockArticleMovement));
			CheckBoxInventoryLockArticleMovement = Add<CheckBox>(row, nameof(CheckBoxInventoryLockArticleMovement));
			row = Row(panel);
			LabelInventoryEnforceInstanceView = Add<Label>(row, nameof(LabelInventoryEnforceInstanceView));
			CheckBoxInventoryEnforceInstanceView = Add<CheckBox>(row, nameof(CheckBoxInventoryEnforceInstanceView));
			row = Row(panel);
			LabelInventoryDisableInstanceSummarySearch = Add<Label>(row, nameof(LabelInventoryDisableInstanceSummarySearch));
			CheckBoxInventoryDisableInstanceSummarySearch = Add<CheckBox>(row, nameof(CheckBoxInventoryDisableInstanceSummarySearch));
			row = Row(panel);
			LabelInventoryGreenOnAny = Add<Label>(row, nameof(LabelInventoryGreenOnAny));
			CheckBoxInventoryGreenOnAny = Add<CheckBox>(row, nameof(CheckBoxInventoryGreenOnAny));
		}

		/// <summary>
		/// Adds person rules, offer revisioning, forced edit notes per process type and history
		/// switches. Most rows are CheckBoxes. The exceptions are the credit limit weeks ComboBox
		/// with its unit Label, the login attempts NumericUpDownInt and the revision suffix TextBox
		/// with an info Image.
		/// </summary>
		private void BuildWorkflowPersons(Panel panel)
		{
			StackPanel row;
			TextBlockPersonHeadline = Add<TextBlock>(panel, nameof(TextBlockPersonHeadline));
			row = Row(panel);
			LabelRequireAccountNumber = Add<Label>(row, nameof(LabelRequireAccountNumber));
			CheckBoxRequireAccountNumber = Add<CheckBox>(row, nameof(CheckBoxRequireAccountNumber));
			row = Row(panel);
			LabelSetAccountNumberEqualToCustomerNumber = Add<Label>(row, nameof(LabelSetAccountNumberEqualToCustomerNumber));
			CheckBoxSetAccountNumberEqualToCustomerNumber = Add<CheckBox>(row, nameof(CheckBoxSetAccountNumberEqualToCustomerNumber));
			row = Row(panel);
			LabelUseGenericAccountNumber = Add<Label>(row, nameof(LabelUseGenericAccountNumber));
			CheckBoxUseGenericAccountNumber = Add<CheckBox>(row, nameof(CheckBoxUseGenericAccountNumber));
			row = Row(panel);
			LabelCheckAccountNumberDuplication = Add<Label>(row, nameof(LabelCheckAccountNumberDuplication));
			CheckBoxCheckAccountNumberDuplication = Add<CheckBox>(row, nameof(CheckBoxCheckAccountNumberDuplication));
			row = Row(panel);
			LabelAdvancedPersonValidation = Add<Label>(row, nameof(LabelAdvancedPersonValidation));
			CheckBoxAdvancedPersonValidation = Add<CheckBox>(row, nameof(CheckBoxAdvancedPersonValidation));
			row = Row(panel);
			LabelFillEmptyPersonNumber = Add<Label>(row, nameof(LabelFillEmptyPersonNumber));
			CheckBoxFillEmptyPersonNumber = Add<CheckBox>(row, nameof(CheckBoxFillEmptyPersonNumber));
			row = Row(panel);
			LabelCheckPersonNumberDuplication = Add<Label>(row, nameof(LabelCheckPersonNumberDuplication));
			CheckBoxCheckPersonNumberDuplication = Add<CheckBox>(row, nameof(CheckBoxCheckPersonNumberDuplication));
			row = Row(panel);
			LabelOnlyNextPersonNumberButton = Add<Label>(row, nameof(LabelOnlyNextPersonNumberButton));
			CheckBoxOnlyNextPersonNumberButton = Add<CheckBox>(row, nameof(CheckBoxOnlyNextPersonNumberButton));
			row = Row(panel);
			LabelBlockPersonNumberChange = Add<Label>(row, nameof(LabelBlockPersonNumberChange));
			CheckBoxBlockPersonNumberChange = Add<CheckBox>(row, nameof(CheckBoxBlockPersonNumberChange));
			ImageInfoNoticeBlockPersonNumberChange = Add<Image>(row, nameof(ImageInfoNoticeBlockPersonNumberChange));
			row = Row(panel);
			LabelAskForPersonSplit = Add<Label>(row, nameof(LabelAskForPersonSplit));
			CheckBoxAskForPersonSplit = Add<CheckBox>(row, nameof(CheckBoxAskForPersonSplit));
			row = Row(panel);
			LabelShowPersonPopUps = Add<Label>(row, nameof(LabelShowPersonPopUps));
			CheckBoxShowPersonPopUps = Add<CheckBox>(row, nameof(CheckBoxShowPersonPopUps));
			row = Row(panel);
			LabelShowPopupOnConversion = Add<Label>(row, nameof(LabelShowPopupOnConversion));
			CheckBoxShowPopupOnConversion = Add<CheckBox>(row, nameof(CheckBoxShowPopupOnConversion));
			row = Row(panel);
			LabelReminderToNotice = Add<Label>(row, nameof(LabelReminderToNotice));
			CheckBoxReminderToNotice = Add<CheckBox>(row, nameof(CheckBoxReminderToNotice));
			row = Row(panel);
			LabelCreditLimitCheckWeeks = Add<Label>(row, nameof(LabelCreditLimitCheckWeeks));
			ComboBoxCreditLimitCheckWeeks = Add<ComboBox>(row, nameof(ComboBoxCreditLimitCheckWeeks));
			LabelCreditLimitCheckWeeksWeeks = Add<Label>(row, nameof(LabelCreditLimitCheckWeeksWeeks));
			row = Row(panel);
			LabelAllowedLoginAttemps = Add<Label>(row, nameof(LabelAllowedLoginAttemps));
			// LabelAllowedLoginAttemps lacks the t that NumericAllowedLoginAttempts has, so the
			// two parts of this row differ in spelling.
			NumericAllowedLoginAttempts = Add<NumericUpDownInt>(row, nameof(NumericAllowedLoginAttempts));
			row = Row(panel);
			LabelHideBlockedCustomers = Add<Label>(row, nameof(LabelHideBlockedCustomers));
			CheckBoxHideBlockedCustomers = Add<CheckBox>(row, nameof(CheckBoxHideBlockedCustomers));
			row = Row(panel);
			LabelEnforceSinglePersonClient = Add<Label>(row, nameof(LabelEnforceSinglePersonClient));
			CheckBoxEnforceSinglePersonClient = Add<CheckBox>(row, nameof(CheckBoxEnforceSinglePersonClient));

			TextBlockRevisionHeadline = Add<TextBlock>(panel, nameof(TextBlockRevisionHeadline));
			row = Row(panel);
			LabelAutomaticOfferRevisioning = Add<Label>(row, nameof(LabelAutomaticOfferRevisioning));
			CheckBoxAutomaticOfferRevisioning = Add<CheckBox>(row, nameof(CheckBoxAutomaticOfferRevisioning));
			row = Row(panel);
			LabelRevisionSuffix = Add<Label>(row, nameof(LabelRevisionSuffix));
			TextBoxRevisionSuffix = Add<TextBox>(row, nameof(TextBoxRevisionSuffix));
			ImageInfoNoticeRevisionSuffix = Add<Image>(row, nameof(ImageInfoNoticeRevisionSuffix));

			TextBlockEditNotesHeadline = Add<TextBlock>(panel, nameof(TextBlockEditNotesHeadline));
			row = Row(panel);
			// Seven edit note CheckBoxes cover service, selling, rental, charter, purchase,
			// installation and manufacturing processes. These are the same seven process types the
			// cost-center rows list in BuildWorkflowAccounting, but that method lists rental
			// first.
			LabelForceEditNoteForServiceProcesses = Add<Label>(row, nameof(LabelForceEditNoteForServiceProcesses));
			CheckBoxForceEditNoteForServiceProcesses = Add<CheckBox>(row, nameof(CheckBoxForceEditNoteForServiceProcesses));
			row = Row(panel);
			LabelForceEditNoteForSellingProcesses = Add<Label>(row, nameof(LabelForceEditNoteForSellingProcesses));
			CheckBoxForceEditNoteForSellingProcesses = Add<CheckBox>(row, nameof(CheckBoxForceEditNoteForSellingProcesses));
			row = Row(panel);
			LabelForceEditNoteForRentalProcesses = Add<Label>(row, nameof(LabelForceEditNoteForRentalProcesses));
			CheckBoxForceEditNoteForRentalProcesses = Add<CheckBox>(row, nameof(CheckBoxForceEditNoteForRentalProcesses));
			row = Row(panel);
			LabelForceEditNoteForCharterProcesses = Add<Label>(row, nameof(LabelForceEditNoteForCharterProcesses));
			CheckBoxForceEditNoteForCharterProcesses = Add<CheckBox>(row, nameof(CheckBoxForceEditNoteForCharterProcesses));
			row = Row(panel);
			LabelForceEditNoteForPurchaseProcesses = Add<Label>(row, nameof(LabelForceEditNoteForPurchaseProcesses));
			CheckBoxForceEditNoteForPurchaseProcesses = Add<CheckBox>(row, nameof(CheckBoxForceEditNoteForPurchaseProcesses));
			row = Row(panel);
			LabelForceEditNoteForInstallationProcesses = Add<Label>(row, nameof(LabelForceEditNoteForInstallationProcesses));
			CheckBoxForceEditNoteForInstallationProcesses = Add<CheckBox>(row, nameof(CheckBoxForceEditNoteForInstallationProcesses));
			row = Row(panel);
			LabelForceEditNoteForManufacturingProcesses = Add<Label>(row, nameof(LabelForceEditNoteForManufacturingProcesses));
			CheckBoxForceEditNoteForManufacturingProcesses = Add<CheckBox>(row, nameof(CheckBoxForceEditNoteForManufacturingProcesses));

			// History has two CheckBoxes, a general enable and one for object changes. This method
			// adds no handler linking them.
			TextBlockHistoryHeadline = Add<TextBlock>(panel, nameof(TextBlockHistoryHeadline));
			row = Row(panel);
			LabelEnableHistory = Add<Label>(row, nameof(LabelEnableHistory));
			CheckBoxEnableHistory = Add<CheckBox>(row, nameof(CheckBoxEnableHistory));
			row = Row(panel);
			LabelWriteObjectChangesHistory = Add<Label>(row, nameof(LabelWriteObjectChangesHistory));
			CheckBoxWriteObjectChangesHistory = Add<CheckBox>(row, nameof(CheckBoxWriteObjectChangesHistory));
		}

		/// <summary>
		/// Closes the workflow panel with project, cost-center, counter cost-center, account,
		/// special workflow and miscellaneous groups. Cost center and counter cost center each get
		/// seven ComboBox rows in the same process order: rental, selling, charter, purchase,
		/// service, installation, manufacturing.
		/// </summary>
		private void BuildWorkflowAccounting(Panel panel)
		{
			StackPanel row;
			TextBlockProcessProjectHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessProjectHeadline));
			row = Row(panel);
			LabelProcessProjectNumberEditable = Add<Label>(row, nameof(LabelProcessProjectNumberEditable));
			CheckBoxProcessProjectNumberEditable = Add<CheckBox>(row, nameof(CheckBoxProcessProjectNumberEditable));

			TextBlockCostCenterHeadline = Add<TextBlock>(panel, nameof(TextBlockCostCenterHeadline));
			// LabelCostCenter is a TextBlock, not a Label, despite its prefix. It sits directly
			// under the headline as a caption for the seven rows below.
			LabelCostCenter = Add<TextBlock>(panel, nameof(LabelCostCenter));
			row = Row(panel);
			LabelCostCenterStandardRentalProcess = Add<Label>(row, nameof(LabelCostCenterStandardRentalProcess));
			ComboBoxCostCenterStandardRentalProcess = Add<ComboBox>(row, nameof(ComboBoxCostCenterStandardRentalProcess));
			row = Row(panel);
			LabelCostCenterStandardSellingProcess = Add<Label>(row, nameof(LabelCostCenterStandardSellingProcess));
			ComboBoxCostCenterStandardSellingProcess = Add<ComboBox>(row, nameof(ComboBoxCostCenterStandardSellingProcess));
			row = Row(panel);
			LabelCostCenterStandardCharterProcess = Add<Label>(row, nameof(LabelCostCenterStandardCharterProcess));
			ComboBoxCostCenterStandardCharterProcess = Add<ComboBox>(row, nameof(ComboBoxCostCenterStandardCharterProcess));
			row = Row(panel);
			LabelCostCenterStandardPurchaseProcess = Add<Label>(row, nameof(LabelCostCenterStandardPurchaseProcess));
			ComboBoxCostCenterStandardPurchaseProcess = Add<ComboBox>(row, nameof(ComboBoxCostCenterStandardPurchaseProcess));
			row = Row(panel);
			LabelCostCenterStandardServiceProcess = Add<Label>(row, nameof(LabelCostCenterStandardServiceProcess));
			ComboBoxCostCenterStandardServiceProcess = Add<ComboBox>(row, nameof(ComboBoxCostCenterStandardServiceProcess));
			row = Row(panel);
			LabelCostCenterStandardInstallationProcess = Add<Label>(row, nameof(LabelCostCenterStandardInstallationProcess));
			ComboBoxCostCenterStandardInstallationProcess = Add<ComboBox>(row, nameof(ComboBoxCostCenterStandardInstallationProcess));
			row = Row(panel);
			LabelCostCenterStandardManufacturingProcess = Add<Label>(row, nameof(LabelCostCenterStandardManufacturingProcess));
			ComboBoxCostCenterStandardManufacturingProcess = Add<ComboBox>(row, nameof(ComboBoxCostCenterStandardManufacturingProcess));

			// LabelCounterCostCenter is also a TextBlock, and no separate headline comes before
			// it. This caption is what sets the counter group apart from the cost-center rows
			// above.
			LabelCounterCostCenter = Add<TextBlock>(panel, nameof(LabelCounterCostCenter));
			row = Row(panel);
			LabelCounterCostCenterStandardRentalProcess = Add<Label>(row, nameof(LabelCounterCostCenterStandardRentalProcess));
			ComboBoxCounterCostCenterStandardRentalProcess = Add<ComboBox>(row, nameof(ComboBoxCounterCostCenterStandardRentalProcess));
			row = Row(panel);
			LabelCounterCostCenterStandardSellingProcess = Add<Label>(row, nameof(LabelCounterCostCenterStandardSellingProcess));
			ComboBoxCounterCostCenterStandardSellingProcess = Add<ComboBox>(row, nameof(ComboBoxCounterCostCenterStandardSellingProcess));
			row = Row(panel);
			LabelCounterCostCenterStandardCharterProcess = Add<Label>(row, nameof(LabelCounterCostCenterStandardCharterProcess));
			ComboBoxCounterCostCenterStandardCharterProcess = Add<ComboBox>(row, nameof(ComboBoxCounterCostCenterStandardCharterProcess));
			row = Row(panel);
			LabelCounterCostCenterStandardPurchaseProcess = Add<Label>(row, nameof(LabelCounterCostCenterStandardPurchaseProcess));
			ComboBoxCounterCostCenterStandardPurchaseProcess = Add<ComboBox>(row, nameof(ComboBoxCounterCostCenterStandardPurchaseProcess));
			row = Row(panel);
			LabelCounterCostCenterStandardServiceProcess = Add<Label>(row, nameof(LabelCounterCostCenterStandardServiceProcess));
			ComboBoxCounterCostCenterStandardServiceProcess = Add<ComboBox>(row, nameof(ComboBoxCounterCostCenterStandardServiceProcess));
			row = Row(panel);
			LabelCounterCostCenterStandardInstallationProcess = Add<Label>(row, nameof(LabelCounterCostCenterStandardInstallationProcess));
			ComboBoxCounterCostCenterStandardInstallationProcess = Add<ComboBox>(row, nameof(ComboBoxCounterCostCenterStandardInstallationProcess));
			row = Row(panel);
			LabelCounterCostCenterStandardManufacturingProcess = Add<Label>(row, nameof(LabelCounterCostCenterStandardManufacturingProcess));
			ComboBoxCounterCostCenterStandardManufacturingProcess = Add<ComboBox>(row, nameof(ComboBoxCounterCostCenterStandardManufacturingProcess));

			TextBlockAccountsHeadline = Add<TextBlock>(panel, nameof(TextBlockAccountsHeadline));
			row = Row(panel);
			LabelAccountStandardCollectivePayment = Add<Label>(row, nameof(LabelAccountStandardCollectivePayment));
			ComboBoxAccountStandardCollectivePayment = Add<ComboBox>(row, nameof(ComboBoxAccountStandardCollectivePayment));

			// TextBlockSpecialWorkflows heads three CheckBox rows: case configurator, tent
			// configurator and data warehouse export.
			TextBlockSpecialWorkflows = Add<TextBlock>(panel, nameof(TextBlockSpecialWorkflows));
			row = Row(panel);
			LabelCaseConfigurator = Add<Label>(row, nameof(LabelCaseConfigurator));
			CheckBoxCaseConfigurator = Add<CheckBox>(row, nameof(CheckBoxCaseConfigurator));
			row = Row(panel);
			LabelTentConfigurator = Add<Label>(row, nameof(LabelTentConfigurator));
			CheckBoxTentConfigurator = Add<CheckBox>(row, nameof(CheckBoxTentConfigurator));
			row = Row(panel);
			LabelDataWarehouseExport = Add<Label>(row, nameof(LabelDataWarehouseExport));
			CheckBoxDataWarehouseExport = Add<CheckBox>(row, nameof(CheckBoxDataWarehouseExport));

			TextBlockMiscHeadline = Add<TextBlock>(panel, nameof(TextBlockMiscHeadline));
			row = Row(panel);
			LabelTranslationUseDefaultValueFallback = Add<Label>(row, nameof(LabelTranslationUseDefaultValueFallback));
			CheckBoxTranslationUseDefaultValueFallback = Add<CheckBox>(row, nameof(CheckBoxTranslationUseDefaultValueFallback));
			row = Row(panel);
			LabelMAPIHTMLExport = Add<Label>(row, nameof(LabelMAPIHTMLExport));
			CheckBoxMAPIHTMLExport = Add<CheckBox>(row, nameof(CheckBoxMAPIHTMLExport));
			row = Row(panel);
			LabelExportHighlightMode = Add<Label>(row, nameof(LabelExportHighlightMode));
			// The export highlight mode row with its info Image is the last row added to
			// WorkflowStackPanel, so it ends the scrollable workflow page.
			ComboBoxExportHighlightMode = Add<ComboBox>(row, nameof(ComboBoxExportHighlightMode));
			ImageInfoExportHighlightMode = Add<Image>(row, nameof(ImageInfoExportHighlightMode));
		}

		/// <summary>
		/// The page body is RequiredObjectPropertiesUserControl alone, placed in the scrollable
		/// panel without a headline.
		/// </summary>
		private void BuildRequiredFields(Panel pages)
		{
			GridRequiredFields = Add<Grid>(pages, nameof(GridRequiredFields));
			StackPanel panel = Page(GridRequiredFields);
			RequiredObjectPropertiesUserControl = Add<RequiredObjectPropertiesUserControl>(panel, nameof(RequiredObjectPropertiesUserControl));
		}

		/// <summary>
		/// Stacks twenty-three SettingsReminderUserControl instances under one headline, each kept
		/// in its own field. One extra row holding a Label and an ArticleSelectionUserControl is
		/// inserted after the ArticleUsedAsPosition reminder.
		/// </summary>
		private void BuildReminders(Panel pages)
		{
			GridReminders = Add<Grid>(pages, nameof(GridReminders));
			StackPanel panel = Page(GridReminders);
			TextBlockRemindersHeadline = Add<TextBlock>(panel, nameof(TextBlockRemindersHeadline));
			SettingsReminderOrdersWithoutConfirmations = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderOrdersWithoutConfirmations));
			SettingsReminderArticleTranslation = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderArticleTranslation));
			SettingsReminderReleaseStatusChanged = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderReleaseStatusChanged));
			SettingsReminderOrderChanged = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderOrderChanged));
			SettingsReminderDeliveryDateSupplyPositionChanged = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderDeliveryDateSupplyPositionChanged));
			SettingsReminderTransportPackageStatusChanged = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderTransportPackageStatusChanged));
			SettingsReminderTransportTimelineChanged = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderTransportTimelineChanged));
			SettingsReminderPositionIsRequestable = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderPositionIsRequestable));
			SettingsReminderAmountChangeRequestedPosition = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderAmountChangeRequestedPosition));
			SettingsReminderOpenReminderTimeTracking = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderOpenReminderTimeTracking));
			SettingsReminderCrewPositionCreatedUpdated = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderCrewPositionCreatedUpdated));
			SettingsReminderTransportPositionCreatedUpdated = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderTransportPositionCreatedUpdated));
			SettingsReminderDispositionError = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderDispositionError));
			SettingsReminderCrewTransportRequestAnswer = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderCrewTransportRequestAnswer));
			SettingsReminderArticleUsedAsPosition = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderArticleUsedAsPosition));
			// Because Add appends, this row lands right after
			// SettingsReminderArticleUsedAsPosition and before SettingsReminderCheckMinimumStocks.
			// Moving these lines would separate the article selector from the reminder it sits
			// under.
			StackPanel row = Row(panel);
			LabelArticleUsedAsPosition = Add<Label>(row, nameof(LabelArticleUsedAsPosition));
			ArticleSelectionArticleUsedAsPosition = Add<ArticleSelectionUserControl>(row, nameof(ArticleSelectionArticleUsedAsPosition));
			SettingsReminderCheckMinimumStocks = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderCheckMinimumStocks));
			SettingsReminderPersonArchiveProposal = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderPersonArchiveProposal));
			SettingsReminderRestrictedArticleDisposed = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderRestrictedArticleDisposed));
			SettingsReminderConfirmationCancellation = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderConfirmationCancellation));
			SettingsReminderOfferToConfirmationConversion = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderOfferToConfirmationConversion));
			SettingsReminderProcessAccessRequest = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderProcessAccessRequest));
			SettingsReminderProcessReturnDeliveryOverdureAutomation = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderProcessReturnDeliveryOverdureAutomation));
			SettingsReminderProcessOrderExpiringAutomation = Add<SettingsReminderUserControl>(panel, nameof(SettingsReminderProcessOrderExpiringAutomation));
		}

		/// <summary>
		/// Two user controls are stacked in one scrollable panel, file export settings first and
		/// process terms second.
		/// </summary>
		private void BuildExportSettings(Panel pages)
		{
			GridExportSettings = Add<Grid>(pages, nameof(GridExportSettings));
			StackPanel panel = Page(GridExportSettings);
			FileExportSettingsUserControl = Add<FileExportSettingsUserControl>(panel, nameof(FileExportSettingsUserControl));
			ProcessTermsExportSettingsUserControl = Add<ProcessTermsExportSettingsUserControl>(panel, nameof(ProcessTermsExportSettingsUserControl));
		}

		/// <summary>
		/// A single user control fills the network path page, with no headline.
		/// </summary>
		private void BuildNetworkPathSettings(Panel pages)
		{
			GridNetworkPathSettings = Add<Grid>(pages, nameof(GridNetworkPathSettings));
			StackPanel panel = Page(GridNetworkPathSettings);
			NetworkPathSettingsUserControl = Add<NetworkPathSettingsUserControl>(panel, nameof(NetworkPathSettingsUserControl));
		}

		/// <summary>
		/// A single user control fills the time requests page, with no headline.
		/// </summary>
		private void BuildTimeRequests(Panel pages)
		{
			GridTimeRequests = Add<Grid>(pages, nameof(GridTimeRequests));
			StackPanel panel = Page(GridTimeRequests);
			TimeRequestsSettingsUserControl = Add<TimeRequestsSettingsUserControl>(panel, nameof(TimeRequestsSettingsUserControl));
		}

		/// <summary>
		/// Builds the Sharepoint page: an activation CheckBox and a base URL, then five headed
		/// groups of TextBox rows. The groups cover article, supplier, logistic document,
		/// construction report and export paths. Nothing is wired, and no TextBox here validates
		/// its text.
		/// </summary>
		private void BuildSharepoint(Panel pages)
		{
			GridSharepoint = Add<Grid>(pages, nameof(GridSharepoint));
			StackPanel panel = Page(GridSharepoint);
			StackPanel row;
			TextBlockSharepointHeadline = Add<TextBlock>(panel, nameof(TextBlockSharepointHeadline));
			row = Row(panel);
			LabelSharepointActivate = Add<Label>(row, nameof(LabelSharepointActivate));
			// CheckBoxSharepointActivate gets no handler here, so this method does not disable the
			// path TextBoxes below when it is unchecked.
			CheckBoxSharepointActivate = Add<CheckBox>(row, nameof(CheckBoxSharepointActivate));
			row = Row(panel);
			LabelSharepointUrl = Add<Label>(row, nameof(LabelSharepointUrl));
			TextBoxSharepointUrl = Add<TextBox>(row, nameof(TextBoxSharepointUrl));

			TextBlockSharepointArticleHeadline = Add<TextBlock>(panel, nameof(TextBlockSharepointArticleHeadline));
			row = Row(panel);
			LabelSharepointSiteArticle = Add<Label>(row, nameof(LabelSharepointSiteArticle));
			TextBoxSharepointSiteArticle = Add<TextBox>(row, nameof(TextBoxSharepointSiteArticle));
			row = Row(panel);
			LabelSharepointArticleRequiredDocumentsPath = Add<Label>(row, nameof(LabelSharepointArticleRequiredDocumentsPath));
			TextBoxSharepointArticleRequiredDocumentsPath = Add<TextBox>(row, nameof(TextBoxSharepointArticleRequiredDocumentsPath));

			// The supplier group is headed by TextBlockSupplierHeadline, which lacks the
			// Sharepoint prefix of the article headline above it.
			TextBlockSupplierHeadline = Add<TextBlock>(panel, nameof(TextBlockSupplierHeadline));
			row = Row(panel);
			LabelSharepointSupplierPath = Add<Label>(row, nameof(LabelSharepointSupplierPath));
			TextBoxSharepointSupplierPath = Add<TextBox>(row, nameof(TextBoxSharepointSupplierPath));
			row = Row(panel);
			LabelSharepointSupplierInquiryFolder = Add<Label>(row, nameof(LabelSharepointSupplierInquiryFolder));
			TextBoxSharepointSupplierInquiryFolder = Add<TextBox>(row, nameof(TextBoxSharepointSupplierInquiryFolder));
			row = Row(panel);
			LabelSharepointSupplierOfferFolder = Add<Label>(row, nameof(LabelSharepointSupplierOfferFolder));
			TextBoxSharepointSupplierOfferFolder = Add<TextBox>(row, nameof(TextBoxSharepointSupplierOfferFolder));
			row = Row(panel);
			LabelSharepointSupplierOrderFolder = Add<Label>(row, nameof(LabelSharepointSupplierOrderFolder));
			TextBoxSharepointSupplierOrderFolder = Add<TextBox>(row, nameof(TextBoxSharepointSupplierOrderFolder));
			row = Row(panel);
			LabelSharepointSupplierOrderConfirmationFolder = Add<Label>(row, nameof(LabelSharepointSupplierOrderConfirmationFolder));
			TextBoxSharepointSupplierOrderConfirmationFolder = Add<TextBox>(row, nameof(TextBoxSharepointSupplierOrderConfirmationFolder));

			TextBlockLogisticDocumentsHeadline = Add<TextBlock>(panel, nameof(TextBlockLogisticDocumentsHeadline));
			row = Row(panel);
			LabelSharepointLogisticDocumentsPath = Add<Label>(row, nameof(LabelSharepointLogisticDocumentsPath));
			TextBoxSharepointLogisticDocumentsPath = Add<TextBox>(row, nameof(TextBoxSharepointLogisticDocumentsPath));
			row = Row(panel);
			LabelSharepointDeliveryNoteFolder = Add<Label>(row, nameof(LabelSharepointDeliveryNoteFolder));
			TextBoxSharepointDeliveryNoteFolder = Add<TextBox>(row, nameof(TextBoxSharepointDeliveryNoteFolder));
			row = Row(panel);
			LabelSharepointProformaFolder = Add<Label>(row, nameof(LabelSharepointProformaFolder));
			TextBoxSharepointProformaFolder = Add<TextBox>(row, nameof(TextBoxSharepointProformaFolder));
			row = Row(panel);
			LabelSharepointRequiredDocumentsFolder = Add<Label>(row, nameof(LabelSharepointRequiredDocumentsFolder));
			TextBoxSharepointRequiredDocumentsFolder = Add<TextBox>(row, nameof(TextBoxSharepointRequiredDocumentsFolder));

			// Construction reports get a base path followed by four folder TextBoxes: daily,
			// weekly, monthly and delay.
			TextBlockConstructionReportsHeadline = Add<TextBlock>(panel, nameof(TextBlockConstructionReportsHeadline));
			row = Row(panel);
			LabelSharepointConstructionReportsPath = Add<Label>(row, nameof(LabelSharepointConstructionReportsPath));
			TextBoxSharepointConstructionReportsPath = Add<TextBox>(row, nameof(TextBoxSharepointConstructionReportsPath));
			row = Row(panel);
			LabelSharepointConstructionReportDailyFolder = Add<Label>(row, nameof(LabelSharepointConstructionReportDailyFolder));
			TextBoxSharepointConstructionReportDailyFolder = Add<TextBox>(row, nameof(TextBoxSharepointConstructionReportDailyFolder));
			row = Row(panel);
			LabelSharepointConstructionReportWeeklyFolder = Add<Label>(row, nameof(LabelSharepointConstructionReportWeeklyFolder));
			TextBoxSharepointConstructionReportWeeklyFolder = Add<TextBox>(row, nameof(TextBoxSharepointConstructionReportWeeklyFolder));
			row = Row(panel);
			LabelSharepointConstructionReportMonthlyFolder = Add<Label>(row, nameof(LabelSharepointConstructionReportMonthlyFolder));
			TextBoxSharepointConstructionReportMonthlyFolder = Add<TextBox>(row, nameof(TextBoxSharepointConstructionReportMonthlyFolder));
			row = Row(panel);
			LabelSharepointConstructionReportDelayFolder = Add<Label>(row, nameof(LabelSharepointConstructionReportDelayFolder));
			TextBoxSharepointConstructionReportDelayFolder = Add<TextBox>(row, nameof(TextBoxSharepointConstructionReportDelayFolder));

			TextBlockExportsHeadline = Add<TextBlock>(panel, nameof(TextBlockExportsHeadline));
			row = Row(panel);
			LabelSharepointPositionlistPath = Add<Label>(row, nameof(LabelSharepointPositionlistPath));
			TextBoxSharepointPositionlistPath = Add<TextBox>(row, nameof(TextBoxSharepointPositionlistPath));
			row = Row(panel);
			LabelSharepointMsProjectPath = Add<Label>(row, nameof(LabelSharepointMsProjectPath));
			TextBoxSharepointMsProjectPath = Add<TextBox>(row, nameof(TextBoxSharepointMsProjectPath));
		}

		/// <summary>
		/// Builds the templates page: three RtfToolbarUserControl font rows and ten default-format
		/// CheckBox rows. Below them come a DataGrid of templates and a button row that ends with a
		/// hide-archived CheckBox. The grid and that CheckBox are the only wired controls.
		/// </summary>
		private void BuildTemplates(Panel pages)
		{
			GridTemplates = Add<Grid>(pages, nameof(GridTemplates));
			StackPanel panel = Page(GridTemplates);
			StackPanel row;
			TextBlockTemplateHeadline = Add<TextBlock>(panel, nameof(TextBlockTemplateHeadline));
			row = Row(panel);
			LabelGeneralFont = Add<Label>(row, nameof(LabelGeneralFont));
			// The toolbar sits in a horizontal row after its Label, so its width adds to the row
			// width. Because Page leaves horizontal scrolling disabled, a row wider than the page
			// is clipped.
			DefaultFontToolbar = Add<RtfToolbarUserControl>(row, nameof(DefaultFontToolbar));
			row = Row(panel);
			LabelHeadlineFont = Add<Label>(row, nameof(LabelHeadlineFont));
			DefaultHeadlineFontToolbar = Add<RtfToolbarUserControl>(row, nameof(DefaultHeadlineFontToolbar));
			row = Row(panel);
			LabelSubtotalFont = Add<Label>(row, nameof(LabelSubtotalFont));
			DefaultSubtotalFontToolbar = Add<RtfToolbarUserControl>(row, nameof(DefaultSubtotalFontToolbar));
			row = Row(panel);
			LabelDefaultHeadlineCreateEmptyRowStart = Add<Label>(row, nameof(LabelDefaultHeadlineCreateEmptyRowStart));
			CheckBoxDefaultHeadlineCreateEmptyRowStart = Add<CheckBox>(row, nameof(CheckBoxDefaultHeadlineCreateEmptyRowStart));
			row = Row(panel);
			LabelDefaultHeadlineCreateEmptyRowEnd = Add<Label>(row, nameof(LabelDefaultHeadlineCreateEmptyRowEnd));
			CheckBoxDefaultHeadlineCreateEmptyRowEnd = Add<CheckBox>(row, nameof(CheckBoxDefaultHeadlineCreateEmptyRowEnd));
			row = Row(panel);
			LabelDefaultSubtotalCreateEmptyRowStart = Add<Label>(row, nameof(LabelDefaultSubtotalCreateEmptyRowStart));
			CheckBoxDefaultSubtotalCreateEmptyRowStart = Add<CheckBox>(row, nameof(CheckBoxDefaultSubtotalCreateEmptyRowStart));
			row = Row(panel);
			LabelDefaultSubtotalCreateEmptyRowEnd = Add<Label>(row, nameof(LabelDefaultSubtotalCreateEmptyRowEnd));
			CheckBoxDefaultSubtotalCreateEmptyRowEnd = Add<CheckBox>(row, nameof(CheckBoxDefaultSubtotalCreateEmptyRowEnd));
			row = Row(panel);
			LabelDefaultSubtotalValueIsBold = Add<Label>(row, nameof(LabelDefaultSubtotalValueIsBold));
			CheckBoxDefaultSubtotalValueIsBold = Add<CheckBox>(row, nameof(CheckBoxDefaultSubtotalValueIsBold));
			row = Row(panel);
			LabelDefaultResetSubtotal = Add<Label>(row, nameof(LabelDefaultResetSubtotal));
			CheckBoxDefaultResetSubtotal = Add<CheckBox>(row, nameof(CheckBoxDefaultResetSubtotal));
			row = Row(panel);
			LabelDefaultSubtotalCreateLineAfter = Add<Label>(row, nameof(LabelDefaultSubtotalCreateLineAfter));
			CheckBoxDefaultSubtotalCreateLineAfter = Add<CheckBox>(row, nameof(CheckBoxDefaultSubtotalCreateLineAfter));
			row = Row(panel);
			LabelDefaultSubtotalCreatePagebreakAfter = Add<Label>(row, nameof(LabelDefaultSubtotalCreatePagebreakAfter));
			CheckBoxDefaultSubtotalCreatePagebreakAfter = Add<CheckBox>(row, nameof(CheckBoxDefaultSubtotalCreatePagebreakAfter));
			row = Row(panel);
			LabelDefaultSubGroupCreatePosition = Add<Label>(row, nameof(LabelDefaultSubGroupCreatePosition));
			CheckBoxDefaultSubGroupCreatePosition = Add<CheckBox>(row, nameof(CheckBoxDefaultSubGroupCreatePosition));
			row = Row(panel);
			LabelEmbedFontsInPdf = Add<Label>(row, nameof(LabelEmbedFontsInPdf));
			CheckBoxEmbedFontsInPdf = Add<CheckBox>(row, nameof(CheckBoxEmbedFontsInPdf));

			DataGridTemplates = Add<DataGrid>(panel, nameof(DataGridTemplates));
			// DataGridTemplates gets SelectionChanged and MouseDoubleClick but no PreviewKeyDown,
			// so keyboard input reaches the grid's own handling directly.
			DataGridTemplates.SelectionChanged += DataGridTemplates_SelectionChanged;
			DataGridTemplates.MouseDoubleClick += DataGridTemplates_MouseDoubleClick;
			row = Row(panel);
			ButtonTemplateNew = Add<ButtonNewSmall>(row, nameof(ButtonTemplateNew));
			ButtonTemplateEdit = Add<ButtonEditSmall>(row, nameof(ButtonTemplateEdit));
			ButtonTemplateCopy = Add<ButtonCopySmall>(row, nameof(ButtonTemplateCopy));
			// ButtonTemplateArchive and ButtonTemplateUnArchive are created side by side. This
			// method hides neither of them.
			ButtonTemplateArchive = Add<ButtonFinishSmall>(row, nameof(ButtonTemplateArchive));
			ButtonTemplateUnArchive = Add<ButtonUnfinishSmall>(row, nameof(ButtonTemplateUnArchive));
			ButtonTemplateDelete = Add<ButtonDeleteSmall>(row, nameof(ButtonTemplateDelete));
			// The hide-archived CheckBox sits at the end of the button row rather than in a row of
			// its own. It has separate Checked and Unchecked handlers, and setting IsChecked from
			// code after this point raises whichever matches the new value.
			CheckBoxHideArchivedTemplates = Add<CheckBox>(row, nameof(CheckBoxHideArchivedTemplates));
			CheckBoxHideArchivedTemplates.Checked += CheckBoxHideArchivedTemplates_Checked;
			CheckBoxHideArchivedTemplates.Unchecked += CheckBoxHideArchivedTemplates_Unchecked;
		}

		/// <summary>
		/// Builds the telephony page: a TAPI switch wired to both Checked and Unchecked, followed
		/// by dialing code, phone system address, line, prefix and extension inputs, then the call
		/// handler pause and close-interval options.
		/// </summary>
		private void BuildTelephony(Panel pages)
		{
			GridTelephony = Add<Grid>(pages, nameof(GridTelephony));
			StackPanel panel = Page(GridTelephony);
			StackPanel row;
			TextBlockTelephonyHeadline = Add<TextBlock>(panel, nameof(TextBlockTelephonyHeadline));
			row = Row(panel);
			LabelUseTapi = Add<Label>(row, nameof(LabelUseTapi));
			CheckboxUseTapi = Add<CheckBox>(row, nameof(CheckboxUseTapi));
			// Unchecked is subscribed before Checked. The order has no effect, because only one of
			// the two events fires for a given change.
			CheckboxUseTapi.Unchecked += CheckboxUseTapi_Unchecked;
			CheckboxUseTapi.Checked += CheckboxUseTapi_Checked;
			row = Row(panel);
			LabelInternationalDialingCodeLabel = Add<Label>(row, nameof(LabelInternationalDialingCodeLabel));
			TextBoxInternationalDialingCode = Add<TextBox>(row, nameof(TextBoxInternationalDialingCode));
			// The international dialing code row holds a TextBox and a CheckBox after the Label,
			// so this one row carries two editors.
			CheckBoxAheadInternationalDialingCode = Add<CheckBox>(row, nameof(CheckBoxAheadInternationalDialingCode));
			row = Row(panel);
			LabelPhoneSystemIpAddress = Add<Label>(row, nameof(LabelPhoneSystemIpAddress));
			TextBoxPhoneSystemIpAddress = Add<TextBox>(row, nameof(TextBoxPhoneSystemIpAddress));
			row = Row(panel);
			LabelLine = Add<Label>(row, nameof(LabelLine));
			ComboBoxTapiLines = Add<ComboBox>(row, nameof(ComboBoxTapiLines));
			row = Row(panel);
			LabelPrefixIncomingNumbers = Add<Label>(row, nameof(LabelPrefixIncomingNumbers));
			TextBoxPrefixIncomingNumbers = Add<TextBox>(row, nameof(TextBoxPrefixIncomingNumbers));
			row = Row(panel);
			LabelPrefixOutgoingNumbers = Add<Label>(row, nameof(LabelPrefixOutgoingNumbers));
			TextBoxPrefixOutgoingNumbers = Add<TextBox>(row, nameof(TextBoxPrefixOutgoingNumbers));
			row = Row(panel);
			LabelExtensionNumber = Add<Label>(row, nameof(LabelExtensionNumber));
			TextBoxExtensionNumber = Add<TextBox>(row, nameof(TextBoxExtensionNumber));
			row = Row(panel);
			LabelPauseCallingHandler = Add<Label>(row, nameof(LabelPauseCallingHandler));
			// LabelPauseCallingHandler pairs with CheckBoxPauseCallManager; the suffixes of the
			// two names differ.
			CheckBoxPauseCallManager = Add<CheckBox>(row, nameof(CheckBoxPauseCallManager));
			row = Row(panel);
			LabelCloseCallingHandlerIntervall = Add<Label>(row, nameof(LabelCloseCallingHandlerIntervall));
			ComboBoxCloseCallingHandler = Add<ComboBox>(row, nameof(ComboBoxCloseCallingHandler));
			// The close interval row ends with a unit Label after the ComboBox. It follows the
			// same label, value, unit pattern as the offer validity and credit limit rows.
			LabelCloseCallingHandlerIntervallUnit = Add<Label>(row, nameof(LabelCloseCallingHandlerIntervallUnit));
		}

		/// <summary>
		/// Builds three rows: a run switch, an SMTP ComboBox and an error mail TextBox, none of
		/// them wired.
		/// </summary>
		private void BuildSTM(Panel pages)
		{
			GridSTM = Add<Grid>(pages, nameof(GridSTM));
			StackPanel panel = Page(GridSTM);
			StackPanel row;
			TextBlockSTMHeadline = Add<TextBlock>(panel, nameof(TextBlockSTMHeadline));
			row = Row(panel);
			LabelRunSTM = Add<Label>(row, nameof(LabelRunSTM));
			CheckBoxRunSTM = Add<CheckBox>(row, nameof(CheckBoxRunSTM));
			row = Row(panel);
			LabelStmSmtp = Add<Label>(row, nameof(LabelStmSmtp));
			ComboBoxStmSmtp = Add<ComboBox>(row, nameof(ComboBoxStmSmtp));
			row = Row(panel);
			LabelStmErrorMail = Add<Label>(row, nameof(LabelStmErrorMail));
			TextBoxStmErrorMail = Add<TextBox>(row, nameof(TextBoxStmErrorMail));
		}

		/// <summary>
		/// Builds the cash register page: an activation CheckBox with an info Image and seven
		/// credential and counter inputs. The password uses a PasswordBox, while the id, URL,
		/// username, AES key and both counters use plain TextBoxes.
		/// </summary>
		private void BuildCashRegister(Panel pages)
		{
			GridCashRegister = Add<Grid>(pages, nameof(GridCashRegister));
			StackPanel panel = Page(GridCashRegister);
			StackPanel row;
			TextBlockCashRegisterHeadline = Add<TextBlock>(panel, nameof(TextBlockCashRegisterHeadline));
			row = Row(panel);
			LabelCashRegisterActivate = Add<Label>(row, nameof(LabelCashRegisterActivate));
			CheckBoxCashRegisterActivate = Add<CheckBox>(row, nameof(CheckBoxCashRegisterActivate));
			InfoCashRegisterActivate = Add<Image>(row, nameof(InfoCashRegisterActivate));
			row = Row(panel);
			LabelCashRegisterId = Add<Label>(row, nameof(LabelCashRegisterId));
			TextBoxCashRegisterId = Add<TextBox>(row, nameof(TextBoxCashRegisterId));
			row = Row(panel);
			LabelCashRegisterURL = Add<Label>(row, nameof(LabelCashRegisterURL));
			TextBoxCashRegisterURL = Add<TextBox>(row, nameof(TextBoxCashRegisterURL));
			row = Row(panel);
			LabelCashRegisterUsername = Add<Label>(row, nameof(LabelCashRegisterUsername));
			TextBoxCashRegisterUsername = Add<TextBox>(row, nameof(TextBoxCashRegisterUsername));
			row = Row(panel);
			LabelCashRegisterPassword = Add<Label>(row, nameof(LabelCashRegisterPassword));
			// PasswordBox.Password is not a dependency property and cannot be data-bound, so its
			// value has to be read and assigned in code through this field.
			PasswordBoxCashRegisterPassword = Add<PasswordBox>(row, nameof(PasswordBoxCashRegisterPassword));
			row = Row(panel);
			LabelCashRegisterAesKey = Add<Label>(row, nameof(LabelCashRegisterAesKey));
			TextBoxCashRegisterAesKey = Add<TextBox>(row, nameof(TextBoxCashRegisterAesKey));
			row = Row(panel);
			LabelCashRegisterInvoiceCounter = Add<Label>(row, nameof(LabelCashRegisterInvoiceCounter));
			// The invoice and turnover counters are TextBoxes, so the control itself does not
			// limit their text to digits.
			TextBoxCashRegisterInvoiceCounter = Add<TextBox>(row, nameof(TextBoxCashRegisterInvoiceCounter));
			row = Row(panel);
			LabelCashRegisterTurnoverCounter = Add<Label>(row, nameof(LabelCashRegisterTurnoverCounter));
			TextBoxCashRegisterTurnoverCounter = Add<TextBox>(row, nameof(TextBoxCashRegisterTurnoverCounter));
		}

		/// <summary>
		/// Builds a page headline and one sub-headline per screen type, in this order: rental,
		/// rental article return, selling, transport, service, device check, production,
		/// employment, installation. Most types get NumericUpDownInt rows for item count and tick
		/// seconds; transport and employment have a tick row only. Service adds two day counts with
		/// info Images, and installation ends with a cost-center ComboBox.
		/// </summary>
		private void BuildProcessScreens(Panel pages)
		{
			GridProcessScreens = Add<Grid>(pages, nameof(GridProcessScreens));
			StackPanel panel = Page(GridProcessScreens);
			StackPanel row;
			TextBlockProcessScreensHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessScreensHeadline));

			TextBlockProcessScreensRentalHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessScreensRentalHeadline));
			row = Row(panel);
			LabelProcessScreensRentalAmountItems = Add<Label>(row, nameof(LabelProcessScreensRentalAmountItems));
			NumericUpDownProcessScreensRentalAmountItems = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensRentalAmountItems));
			row = Row(panel);
			LabelProcessScreensRentalSecondsTick = Add<Label>(row, nameof(LabelProcessScreensRentalSecondsTick));
			NumericUpDownProcessScreensRentalSecondsTick = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensRentalSecondsTick));
			row = Row(panel);
			LabelProcessScreensDisplayNextWorkingDay = Add<Label>(row, nameof(LabelProcessScreensDisplayNextWorkingDay));
			// Only the rental group has a CheckBox row, the one for displaying the next working
			// day.
			CheckboxProcessScreensDisplayNextWorkingDay = Add<CheckBox>(row, nameof(CheckboxProcessScreensDisplayNextWorkingDay));

			TextBlockProcessScreensRentalArticleReturnHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessScreensRentalArticleReturnHeadline));
			row = Row(panel);
			LabelProcessScreensRentalArticleReturnAmountItems = Add<Label>(row, nameof(LabelProcessScreensRentalArticleReturnAmountItems));
			NumericUpDownProcessScreensRentalArticleReturnAmountItems = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensRentalArticleReturnAmountItems));
			row = Row(panel);
			LabelProcessScreensRentalArticleReturnSecondsTick = Add<Label>(row, nameof(LabelProcessScreensRentalArticleReturnSecondsTick));
			NumericUpDownProcessScreensRentalArticleReturnSecondsTick = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensRentalArticleReturnSecondsTick));

			TextBlockProcessScreensSellingHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessScreensSellingHeadline));
			row = Row(panel);
			LabelProcessScreensSellingAmountItems = Add<Label>(row, nameof(LabelProcessScreensSellingAmountItems));
			NumericUpDownProcessScreensSellingAmountItems = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensSellingAmountItems));
			row = Row(panel);
			LabelProcessScreensSellingSecondsTick = Add<Label>(row, nameof(LabelProcessScreensSellingSecondsTick));
			NumericUpDownProcessScreensSellingSecondsTick = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensSellingSecondsTick));

			TextBlockProcessScreensTransportHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessScreensTransportHeadline));
			row = Row(panel);
			LabelProcessScreensTransportSecondsTick = Add<Label>(row, nameof(LabelProcessScreensTransportSecondsTick));
			NumericUpDownProcessScreensTransportSecondsTick = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensTransportSecondsTick));

			TextBlockProcessScreensServiceHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessScreensServiceHeadline));
			row = Row(panel);
			LabelProcessScreensServiceAmountItems = Add<Label>(row, nameof(LabelProcessScreensServiceAmountItems));
			NumericUpDownProcessScreensServiceAmountItems = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensServiceAmountItems));
			row = Row(panel);
			LabelProcessScreensServiceSecondsTick = Add<Label>(row, nameof(LabelProcessScreensServiceSecondsTick));
			NumericUpDownProcessScreensServiceSecondsTick = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensServiceSecondsTick));
			row = Row(panel);
			LabelProcessScreensServiceToDoDays = Add<Label>(row, nameof(LabelProcessScreensServiceToDoDays));
			NumericUpDownProcessScreensServiceToDoDays = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensServiceToDoDays));
			// InfoImageServiceToDoDays uses an InfoImage prefix rather than the ImageInfo prefix
			// used on the workflow page.
			InfoImageServiceToDoDays = Add<Image>(row, nameof(InfoImageServiceToDoDays));
			row = Row(panel);
			LabelProcessScreensServiceOfferNoChangeDays = Add<Label>(row, nameof(LabelProcessScreensServiceOfferNoChangeDays));
			NumericUpDownProcessScreensServiceOfferNoChangeDays = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensServiceOfferNoChangeDays));
			InfoImageServiceOfferNoChangeDays = Add<Image>(row, nameof(InfoImageServiceOfferNoChangeDays));

			TextBlockProcessScreensDeviceCheckHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessScreensDeviceCheckHeadline));
			row = Row(panel);
			LabelProcessScreensDeviceCheckAmountItems = Add<Label>(row, nameof(LabelProcessScreensDeviceCheckAmountItems));
			NumericUpDownProcessScreensDeviceCheckAmountItems = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensDeviceCheckAmountItems));
			row = Row(panel);
			LabelProcessScreensDeviceCheckSecondsTick = Add<Label>(row, nameof(LabelProcessScreensDeviceCheckSecondsTick));
			NumericUpDownProcessScreensDeviceCheckSecondsTick = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensDeviceCheckSecondsTick));

			TextBlockProcessScreensProductionHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessScreensProductionHeadline));
			row = Row(panel);
			LabelProcessScreensProductionAmountItems = Add<Label>(row, nameof(LabelProcessScreensProductionAmountItems));
			NumericUpDownProcessScreensProductionAmountItems = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensProductionAmountItems));
			row = Row(panel);
			LabelProcessScreensProductionSecondsTick = Add<Label>(row, nameof(LabelProcessScreensProductionSecondsTick));
			NumericUpDownProcessScreensProductionSecondsTick = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensProductionSecondsTick));

			TextBlockProcessScreensEmploymentHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessScreensEmploymentHeadline));
			row = Row(panel);
			LabelProcessScreensEmploymentSecondsTick = Add<Label>(row, nameof(LabelProcessScreensEmploymentSecondsTick));
			NumericUpDownProcessScreensEmploymentSecondsTick = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensEmploymentSecondsTick));

			TextBlockProcessScreensInstallationHeadline = Add<TextBlock>(panel, nameof(TextBlockProcessScreensInstallationHeadline));
			row = Row(panel);
			LabelProcessScreensInstallationAmountItems = Add<Label>(row, nameof(LabelProcessScreensInstallationAmountItems));
			NumericUpDownProcessScreensInstallationAmountItems = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensInstallationAmountItems));
			row = Row(panel);
			LabelProcessScreensInstallationSecondsTick = Add<Label>(row, nameof(LabelProcessScreensInstallationSecondsTick));
			NumericUpDownProcessScreensInstallationSecondsTick = Add<NumericUpDownInt>(row, nameof(NumericUpDownProcessScreensInstallationSecondsTick));
			row = Row(panel);
			LabelProcessScreensInstallationCostCenter = Add<Label>(row, nameof(LabelProcessScreensInstallationCostCenter));
			ComboBoxProcessScreensInstallationCostCenter = Add<ComboBox>(row, nameof(ComboBoxProcessScreensInstallationCostCenter));
		}

		/// <summary>
		/// Builds two groups on one page. The controlling group has tick seconds and an offer
		/// probability; the browser group has a path TextBox and tick seconds. Both sub-headlines
		/// are added directly to the page panel between the rows.
		/// </summary>
		private void BuildOfficeScreens(Panel pages)
		{
			GridOfficeScreens = Add<Grid>(pages, nameof(GridOfficeScreens));
			StackPanel panel = Page(GridOfficeScreens);
			StackPanel row;
			TextBlockOfficeScreensHeadline = Add<TextBlock>(panel, nameof(TextBlockOfficeScreensHeadline));
			TextBlockOfficeScreensControllingHeadline = Add<TextBlock>(panel, nameof(TextBlockOfficeScreensControllingHeadline));
			row = Row(panel);
			LabelOfficeScreensControllingSecondsTick = Add<Label>(row, nameof(LabelOfficeScreensControllingSecondsTick));
			NumericUpDownOfficeScreensControllingSecondsTick = Add<NumericUpDownInt>(row, nameof(NumericUpDownOfficeScreensControllingSecondsTick));
			row = Row(panel);
			LabelOfficeScreensControllingOfferProbability = Add<Label>(row, nameof(LabelOfficeScreensControllingOfferProbability));
			NumericUpDownOfficeScreensControllingOfferProbability = Add<NumericUpDownInt>(row, nameof(NumericUpDownOfficeScreensControllingOfferProbability));
			TextBlockOfficeScreensBrowserHeadline = Add<TextBlock>(panel, nameof(TextBlockOfficeScreensBrowserHeadline));
			row = Row(panel);
			LabelOfficeScreensBrowserPath = Add<Label>(row, nameof(LabelOfficeScreensBrowserPath));
			TextBoxOfficeScreensBrowserPath = Add<TextBox>(row, nameof(TextBoxOfficeScreensBrowserPath));
			row = Row(panel);
			LabelOfficeScreensBrowserSecondsTick = Add<Label>(row, nameof(LabelOfficeScreensBrowserSecondsTick));
			NumericUpDownOfficeScreensBrowserSecondsTick = Add<NumericUpDownInt>(row, nameof(NumericUpDownOfficeScreensBrowserSecondsTick));
		}

		/// <summary>
		/// Builds one tick row, then CheckBoxes for six process screens and two office screens
		/// under two sub-headlines. These CheckBoxes go straight into the page panel without Labels
		/// or rows. They stack vertically, and any caption has to come from each CheckBox's own
		/// Content.
		/// </summary>
		private void BuildScreenAutomation(Panel pages)
		{
			GridScreenAutomation = Add<Grid>(pages, nameof(GridScreenAutomation));
			StackPanel panel = Page(GridScreenAutomation);
			// The headline field is spelled TextBlocScreenAutomationHeadline, without the k of the
			// other TextBlock fields, and its Name has the same spelling.
			TextBlocScreenAutomationHeadline = Add<TextBlock>(panel, nameof(TextBlocScreenAutomationHeadline));
			StackPanel row = Row(panel);
			LabelScreenAutomationSecondsTick = Add<Label>(row, nameof(LabelScreenAutomationSecondsTick));
			NumericUpDownScreenAutomationSecondsTick = Add<NumericUpDownInt>(row, nameof(NumericUpDownScreenAutomationSecondsTick));
			TextBlockScreenAutomationProcessScreens = Add<TextBlock>(panel, nameof(TextBlockScreenAutomationProcessScreens));
			CheckBoxScreenAutomationProcessScreensSelling = Add<CheckBox>(panel, nameof(CheckBoxScreenAutomationProcessScreensSelling));
			CheckBoxScreenAutomationProcessScreensRentalShort = Add<CheckBox>(panel, nameof(CheckBoxScreenAutomationProcessScreensRentalShort));
			CheckBoxScreenAutomationProcessScreensRental = Add<CheckBox>(panel, nameof(CheckBoxScreenAutomationProcessScreensRental));
			CheckBoxScreenAutomationProcessScreensService = Add<CheckBox>(panel, nameof(CheckBoxScreenAutomationProcessScreensService));
			CheckBoxScreenAutomationProcessScreensDeviceCheck = Add<CheckBox>(panel, nameof(CheckBoxScreenAutomationProcessScreensDeviceCheck));
			CheckBoxScreenAutomationProcessScreensProduction = Add<CheckBox>(panel, nameof(CheckBoxScreenAutomationProcessScreensProduction));
			TextBlockScreenAutomationOfficeScreens = Add<TextBlock>(panel, nameof(TextBlockScreenAutomationOfficeScreens));
			CheckBoxScreenAutomationOfficeScreensControlling = Add<CheckBox>(panel, nameof(CheckBoxScreenAutomationOfficeScreensControlling));
			CheckBoxScreenAutomationOfficeScreensBrowser = Add<CheckBox>(panel, nameof(CheckBoxScreenAutomationOfficeScreensBrowser));
		}

		/// <summary>
		/// Builds the interfaces page as a TabControl with three tabs: a web service user control,
		/// a Google Maps API key field, and CrewBrain connection settings with a test button. Only
		/// the CrewBrain tab wires events: focus handling on its URL box and the test button's
		/// Click.
		/// </summary>
		private void BuildInterfaces(Panel pages)
		{
			GridInterfaces = Add<Grid>(pages, nameof(GridInterfaces));
			StackPanel panel = Page(GridInterfaces);
			StackPanel row;
			TextBlockInterfacesHeadline = Add<TextBlock>(panel, nameof(TextBlockInterfacesHeadline));
			TabControl tabs = new TabControl();
			panel.Children.Add(tabs);

			TabItemWebservice = new TabItem { Name = nameof(TabItemWebservice) };
			StackPanel webservice = AddTab(tabs, TabItemWebservice);
			WebServiceSettingsUserControl = Add<WebServiceSettingsUserControl>(webservice, nameof(WebServiceSettingsUserControl));

			TabItemGoogle = new TabItem { Name = nameof(TabItemGoogle) };
			StackPanel google = AddTab(tabs, TabItemGoogle);
			TextBlockHeadlineGoogle = Add<TextBlock>(google, nameof(TextBlockHeadlineGoogle));
			row = Row(google);
			LabelGoogleMapsApiKey = Add<Label>(row, nameof(LabelGoogleMapsApiKey));
			TextBoxGoogleMapsApiKey = Add<TextBox>(row, nameof(TextBoxGoogleMapsApiKey));

			TabItemCrewBrain = new TabItem { Name = nameof(TabItemCrewBrain) };
			StackPanel crewBrain = AddTab(tabs, TabItemCrewBrain);
			// The CrewBrain headline shares a row with ImageInfoCrewBrain, so the info Image sits
			// to the right of the heading text rather than below it.
			row = Row(crewBrain);
			TextBlockHeadlineCrewBrain = Add<TextBlock>(row, nameof(TextBlockHeadlineCrewBrain));
			ImageInfoCrewBrain = Add<Image>(row, nameof(ImageInfoCrewBrain));
			row = Row(crewBrain);
			LabelCrewBrainActive = Add<Label>(row, nameof(LabelCrewBrainActive));
			CheckBoxCrewBrainActive = Add<CheckBox>(row, nameof(CheckBoxCrewBrainActive));
			row = Row(crewBrain);
			LabelCrewBrainUrl = Add<Label>(row, nameof(LabelCrewBrainUrl));
			TextBoxCrewBrainUrl = Add<TextBox>(row, nameof(TextBoxCrewBrainUrl));
			// GotFocus and LostFocus are routed events, and sender is the TextBox in both
			// handlers. The two handlers fire in pairs, once as focus enters the URL field and
			// once as it leaves.
			TextBoxCrewBrainUrl.GotFocus += TextBoxCrewBrainUrlFocus;
			TextBoxCrewBrainUrl.LostFocus += TextBoxCrewBrainUrlLostFocus;
			row = Row(crewBrain);
			LabelCrewBrainUsername = Add<Label>(row, nameof(LabelCrewBrainUsername));
			TextBoxCrewBrainUsername = Add<TextBox>(row, nameof(TextBoxCrewBrainUsername));
			row = Row(crewBrain);
			LabelCrewBrainPassword = Add<Label>(row, nameof(LabelCrewBrainPassword));
			PasswordBoxCrewBrainPassword = Add<PasswordBox>(row, nameof(PasswordBoxCrewBrainPassword));
			row = Row(crewBrain);
			LabelCrewBrainProjectTypeId = Add<Label>(row, nameof(LabelCrewBrainProjectTypeId));
			TextBoxCrewBrainProjectTypeId = Add<TextBox>(row, nameof(TextBoxCrewBrainProjectTypeId));
			// ButtonCrewBrainTest is added to the tab panel, not a row, so it sits alone below the
			// project type row. Its Click is the only button handler attached among the page
			// bodies built here.
			ButtonCrewBrainTest = Add<Button>(crewBrain, nameof(ButtonCrewBrainTest));
			ButtonCrewBrainTest.Click += ButtonCrewBrainTest_Click;
		}

		/// <summary>
		/// Builds the footer as four Grids laid side by side in the horizontal footer StackPanel.
		/// They hold, in order: previous, next and a second save button; save and cancel; an info
		/// notice Label; and a clear-lock button. This method sets no Visibility, so both save
		/// buttons are present at the same time.
		/// </summary>
		private void BuildFooter(Panel footer)
		{
			StackPanel row;
			GridPrevNext = Add<Grid>(footer, nameof(GridPrevNext));
			// Row accepts any Panel, so here it places a horizontal StackPanel inside
			// GridPrevNext. The Grid acts as a container whose Visibility covers all three buttons
			// at once.
			row = Row(GridPrevNext);
			ButtonPrev = Add<IxriNo.Visuals.Buttons.ButtonGenericSmall>(row, nameof(ButtonPrev));
			ButtonPrev.Click += ButtonPrev_Click_1;
			ButtonNext = Add<IxriNo.Visuals.Buttons.ButtonGenericSmall>(row, nameof(ButtonNext));
			ButtonNext.Click += ButtonNext_Click_1;
			// ButtonSave2 and ButtonSave both use ButtonSave_Click, so saving runs the same code
			// from either group; the handler can tell them apart only by sender.
			ButtonSave2 = Add<IxriNo.Visuals.Buttons.ButtonGenericSmall>(row, nameof(ButtonSave2));
			ButtonSave2.Click += ButtonSave_Click;

			GridSave = Add<Grid>(footer, nameof(GridSave));
			row = Row(GridSave);
			ButtonSave = Add<IxriNo.Visuals.Buttons.ButtonGenericSmall>(row, nameof(ButtonSave));
			ButtonSave.Click += ButtonSave_Click;
			ButtonCancel = Add<IxriNo.Visuals.Buttons.ButtonGenericSmall>(row, nameof(ButtonCancel));
			// ButtonCancel_Click is separate from Window_Closed. InitializeComponent subscribed
			// Window_Closed, and WPF raises Closed after the window closes by any path, including
			// the title bar.
			ButtonCancel.Click += ButtonCancel_Click;

			GridInfoNotice = Add<Grid>(footer, nameof(GridInfoNotice));
			// LabelInfoNotice is the only child of GridInfoNotice and is added straight into it,
			// without a row.
			LabelInfoNotice = Add<Label>(GridInfoNotice, nameof(LabelInfoNotice));

			GridClearLock = Add<Grid>(footer, nameof(GridClearLock));
			// ButtonClearLock gets no Click handler here, unlike the other footer buttons.
			ButtonClearLock = Add<ButtonResetSmall>(GridClearLock, nameof(ButtonClearLock));
		}
	}
}
