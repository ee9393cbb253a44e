namespace CyraRex
{
    using System.Windows.Controls;
    using IxriNo.Visuals;

    /// <summary>
    /// Interaction logic for RessourcesUserControl.xaml
    /// </summary>
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder, System.Windows.Markup.IComponentConnector
    {
        #region Generated Code
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
            case 1:
                this.MainGrid = ((System.Windows.Controls.Grid)(target));
                return;
            case 2:
                this.FilterButtonTextBox = ((System.Windows.Controls.TextBox)(target));
                this.FilterButtonTextBox.KeyUp += new System.Windows.Input.KeyEventHandler(this.FilterButtonTextBox_KeyUp);
                return;
            case 3:
                this.StackPanelButtons = ((System.Windows.Controls.StackPanel)(target));
                return;
            case 4:
                this.ButtonCrew = ((System.Windows.Controls.Button)(target));
                return;
            case 5:
                this.ButtonTransport = ((System.Windows.Controls.Button)(target));
                return;
            case 6:
                this.ButtonPersonUserGroup = ((System.Windows.Controls.Button)(target));
                return;
            case 7:
                this.ButtonUserInterfacePersonUserGroupRestriction = ((System.Windows.Controls.Button)(target));
                return;
            case 8:
                this.ButtonAgents = ((System.Windows.Controls.Button)(target));
                return;
            case 9:
                this.ButtonAgentsHierarchy = ((System.Windows.Controls.Button)(target));
                return;
            case 10:
                this.ButtonCrewStatus = ((System.Windows.Controls.Button)(target));
                return;
            case 11:
                this.ButtonCrewSkills = ((System.Windows.Controls.Button)(target));
                return;
            case 12:
                this.ButtonTransportLicences = ((System.Windows.Controls.Button)(target));
                return;
            case 13:
                this.ButtonTransportTypes = ((System.Windows.Controls.Button)(target));
                return;
            case 14:
                this.ButtonPersonGroups = ((System.Windows.Controls.Button)(target));
                return;
            case 15:
                this.ButtonDepartments = ((System.Windows.Controls.Button)(target));
                return;
            case 16:
                this.ButtonSalutation = ((System.Windows.Controls.Button)(target));
                return;
            case 17:
                this.ButtonTitles = ((System.Windows.Controls.Button)(target));
                return;
            case 18:
                this.ButtonProductionTypes = ((System.Windows.Controls.Button)(target));
                return;
            case 19:
                this.ButtonArticleGroups = ((System.Windows.Controls.Button)(target));
                return;
            case 20:
                this.ButtonAvailabilityGroups = ((System.Windows.Controls.Button)(target));
                return;
            case 21:
                this.ButtonArticleSelectionGroups = ((System.Windows.Controls.Button)(target));
                return;
            case 22:
                this.ButtonWebShopGroups = ((System.Windows.Controls.Button)(target));
                return;
            case 23:
                this.ButtonTextBlocks = ((System.Windows.Controls.Button)(target));
                return;
            case 24:
                this.ButtonTextBlockGroup = ((System.Windows.Controls.Button)(target));
                return;
            case 25:
                this.ButtonTaxes = ((System.Windows.Controls.Button)(target));
                return;
            case 26:
                this.ButtonPayments = ((System.Windows.Controls.Button)(target));
                return;
            case 27:
                this.ButtonDunning = ((System.Windows.Controls.Button)(target));
                return;
            case 28:
                this.ButtonTerms = ((System.Windows.Controls.Button)(target));
                return;
            case 29:
                this.ButtonShippings = ((System.Windows.Controls.Button)(target));
                return;
            case 30:
                this.ButtonDepriciations = ((System.Windows.Controls.Button)(target));
                return;
            case 31:
                this.ButtonAccounts = ((System.Windows.Controls.Button)(target));
                return;
            case 32:
                this.ButtonTurnoverGroups = ((System.Windows.Controls.Button)(target));
                return;
            case 33:
                this.ButtonDayFactors = ((System.Windows.Controls.Button)(target));
                return;
            case 34:
                this.ButtonProjects = ((System.Windows.Controls.Button)(target));
                return;
            case 35:
                this.ButtonProcessProjectType = ((System.Windows.Controls.Button)(target));
                return;
            case 36:
                this.ButtonWarehouse = ((System.Windows.Controls.Button)(target));
                return;
            case 37:
                this.ButtonWarehouseStoragePlace = ((System.Windows.Controls.Button)(target));
                return;
            case 38:
                this.ButtonReports = ((System.Windows.Controls.Button)(target));
                return;
            case 39:
                this.ButtonAssignment = ((System.Windows.Controls.Button)(target));
                return;
            case 40:
                this.ButtonUNNumbers = ((System.Windows.Controls.Button)(target));
                return;
            case 41:
                this.ButtonZipCode = ((System.Windows.Controls.Button)(target));
                return;
            case 42:
                this.ButtonArticleConditionTemplate = ((System.Windows.Controls.Button)(target));
                return;
            case 43:
                this.ButtonPropertyGroups = ((System.Windows.Controls.Button)(target));
                return;
            case 44:
                this.ButtonProperty = ((System.Windows.Controls.Button)(target));
                return;
            case 45:
                this.ButtonGenericTextVariables = ((System.Windows.Controls.Button)(target));
                return;
            case 46:
                this.ButtonExaminationDateGroup = ((System.Windows.Controls.Button)(target));
                return;
            case 47:
                this.ButtonDeviceCheckTemplate = ((System.Windows.Controls.Button)(target));
                return;
            case 48:
                this.ButtonCounty = ((System.Windows.Controls.Button)(target));
                return;
            case 49:
                this.ButtonHoliday = ((System.Windows.Controls.Button)(target));
                return;
            case 50:
                this.ButtonUtilization = ((System.Windows.Controls.Button)(target));
                return;
            case 51:
                this.ButtonServiceModelType = ((System.Windows.Controls.Button)(target));
                return;
            case 52:
                this.ButtonServiceModelErrorSolution = ((System.Windows.Controls.Button)(target));
                return;
            case 53:
                this.ButtonLanguage = ((System.Windows.Controls.Button)(target));
                return;
            case 54:
                this.ButtonLanguageItem = ((System.Windows.Controls.Button)(target));
                return;
            case 55:
                this.ButtonRequiredDocumentDefinition = ((System.Windows.Controls.Button)(target));
                return;
            case 56:
                this.ButtonRequiredDocumentDefinitionGroup = ((System.Windows.Controls.Button)(target));
                return;
            case 57:
                this.ButtonTrades = ((System.Windows.Controls.Button)(target));
                return;
            case 58:
                this.ButtonExchangeRate = ((System.Windows.Controls.Button)(target));
                return;
            case 59:
                this.ButtonProcessExportConfiguration = ((System.Windows.Controls.Button)(target));
                return;
            case 60:
                this.ButtonTransportExportSettingsTemplate = ((System.Windows.Controls.Button)(target));
                return;
            case 61:
                this.ButtonInstallationProperties = ((System.Windows.Controls.Button)(target));
                return;
            case 62:
                this.ButtonTransportPackageTemplates = ((System.Windows.Controls.Button)(target));
                return;
            case 63:
                this.ButtonVenues = ((System.Windows.Controls.Button)(target));
                return;
            case 64:
                this.ButtonProjectFeeScales = ((System.Windows.Controls.Button)(target));
                return;
            case 65:
                this.ButtonSecurityDepositRates = ((System.Windows.Controls.Button)(target));
                return;
            case 66:
                this.ButtonSubGroupTemplates = ((System.Windows.Controls.Button)(target));
                return;
            case 67:
                this.ButtonTransportShipmentDurations = ((System.Windows.Controls.Button)(target));
                return;
            case 68:
                this.ButtonCostCenters = ((System.Windows.Controls.Button)(target));
                return;
            case 69:
                this.ButtonCashBooks = ((System.Windows.Controls.Button)(target));
                return;
            case 70:
                this.ButtonRegularCosts = ((System.Windows.Controls.Button)(target));
                return;
            case 71:
                this.ButtonCancellationReasons = ((System.Windows.Controls.Button)(target));
                return;
            case 72:
                this.ButtonCompetitors = ((System.Windows.Controls.Button)(target));
                return;
            case 73:
                this.ButtonReleaseGroups = ((System.Windows.Controls.Button)(target));
                return;
            case 74:
                this.ButtonCycleProcesses = ((System.Windows.Controls.Button)(target));
                return;
            case 75:
                this.ButtonMailAccounts = ((System.Windows.Controls.Button)(target));
                return;
            case 76:
                this.ButtonSmtp = ((System.Windows.Controls.Button)(target));
                return;
            case 77:
                this.ButtonLegalForm = ((System.Windows.Controls.Button)(target));
                return;
            case 78:
                this.ButtonPriority = ((System.Windows.Controls.Button)(target));
                return;
            case 79:
                this.ButtonTimeTableCategories = ((System.Windows.Controls.Button)(target));
                return;
            case 80:
                this.ButtonInsurances = ((System.Windows.Controls.Button)(target));
                return;
            case 81:
                this.ButtonTimeTableTemplates = ((System.Windows.Controls.Button)(target));
                return;
            case 82:
                this.ButtonTimeTrackingPresetTemplates = ((System.Windows.Controls.Button)(target));
                return;
            case 83:
                this.ButtonNoticeCategories = ((System.Windows.Controls.Button)(target));
                return;
            case 84:
                this.ButtonReminderCategories = ((System.Windows.Controls.Button)(target));
                return;
            case 85:
                this.ButtonDefaultSupplies = ((System.Windows.Controls.Button)(target));
                return;
            case 86:
                this.ButtonPrintServer = ((System.Windows.Controls.Button)(target));
                return;
            case 87:
                this.ButtonWorkingTimeModelTemplate = ((System.Windows.Controls.Button)(target));
                return;
            case 88:
                this.GridCrew = ((System.Windows.Controls.Grid)(target));
                return;
            case 89:
                this.RibbonCrew = ((CyraRex.Ribbon.CrewRibbon)(target));
                return;
            case 90:
                this.DataGridCrew = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridCrew.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridCrew_SelectionChanged);
                this.DataGridCrew.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridCrew_MouseDoubleClick);
                this.DataGridCrew.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.DataGridCrew_PreviewKeyDown);
                return;
            case 91:
                this.NoDataLabelCrew = ((System.Windows.Controls.Label)(target));
                return;
            case 92:
                this.TextBlockSelectedAmountCrew = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 93:
                this.CrewExpanderContentDetails = ((System.Windows.Controls.Border)(target));
                return;
            case 94:
                this.ScrollViewerDetails = ((System.Windows.Controls.ScrollViewer)(target));
                return;
            case 95:
                this.CrewSidebarDetails = ((IxriNo.Visuals.Sidebar.PersonSidebarDetails)(target));
                return;
            case 96:
                this.CrewExpanderContentProcesses = ((System.Windows.Controls.Border)(target));
                return;
            case 97:
                this.ScrollViewerProcesses = ((System.Windows.Controls.Grid)(target));
                return;
            case 98:
                this.CrewProcessesSidebarDetails = ((CyraRex.Sidebar.ProcessesSidebarDetails)(target));
                return;
            case 99:
                this.CrewExpanderContentDocuments = ((System.Windows.Controls.Border)(target));
                return;
            case 100:
                this.ScrollViewerDocuments = ((System.Windows.Controls.Grid)(target));
                return;
            case 101:
                this.CrewDocumentsSidebarDetails = ((IxriNo.Visuals.Sidebar.DocumentsSidebarDetails)(target));
                return;
            case 102:
                this.CrewExpanderContentImages = ((System.Windows.Controls.Border)(target));
                return;
            case 103:
                this.ScrollViewerImages = ((System.Windows.Controls.Grid)(target));
                return;
            case 104:
                this.CrewImagesSidebarDetails = ((IxriNo.Visuals.Sidebar.ImagesSidebarDetails)(target));
                return;
            case 105:
                this.CrewExpanderContentNotices = ((System.Windows.Controls.Border)(target));
                return;
            case 106:
                this.ScrollViewerNotices = ((System.Windows.Controls.Grid)(target));
                return;
            case 107:
                this.CrewNoticesSidebarDetails = ((IxriNo.Visuals.Sidebar.NoticesSidebarDetails)(target));
                return;
            case 108:
                this.CrewExpanderButtonDetails = ((IxriNo.Visuals.Buttons.ExpanderButton)(target));
                ((System.Windows.UIElement)(this.CrewExpanderButtonDetails)).MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ExpanderButton_MouseLeftButtonUp);
                return;
            case 109:
                this.CrewExpanderButtonProcesses = ((IxriNo.Visuals.Buttons.ExpanderButton)(target));
                ((System.Windows.UIElement)(this.CrewExpanderButtonProcesses)).MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ExpanderButton_MouseLeftButtonUp);
                return;
            case 110:
                this.CrewExpanderButtonDocuments = ((IxriNo.Visuals.Buttons.ExpanderButton)(target));
                ((System.Windows.UIElement)(this.CrewExpanderButtonDocuments)).MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ExpanderButton_MouseLeftButtonUp);
                return;
            case 111:
                this.CrewExpanderButtonImages = ((IxriNo.Visuals.Buttons.ExpanderButton)(target));
                ((System.Windows.UIElement)(this.CrewExpanderButtonImages)).MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ExpanderButton_MouseLeftButtonUp);
                return;
            case 112:
                this.CrewExpanderButtonNotices = ((IxriNo.Visuals.Buttons.ExpanderButton)(target));
                ((System.Windows.UIElement)(this.CrewExpanderButtonNotices)).MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ExpanderButton_MouseLeftButtonUp);
                return;
            case 113:
                this.GridTransport = ((System.Windows.Controls.Grid)(target));
                return;
            case 114:
                this.RibbonTransport = ((CyraRex.Ribbon.TransportRibbon)(target));
                return;
            case 115:
                this.DataGridTransport = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridTransport.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridTransport_SelectionChanged);
                this.DataGridTransport.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridTransport_MouseDoubleClick);
                this.DataGridTransport.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.DataGridTransport_PreviewKeyDown);
                return;
            case 116:
                this.NoDataLabelTransport = ((System.Windows.Controls.Label)(target));
                return;
            case 117:
                this.TextBlockSelectedAmountTransport = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 118:
                this.TransportExpanderContentDetails = ((System.Windows.Controls.Border)(target));
                return;
            case 119:
                this.ScrollViewerTransportDetails = ((System.Windows.Controls.ScrollViewer)(target));
                return;
            case 120:
                this.TransportSidebarDetails = ((CyraRex.Sidebar.TransportSidebarDetails)(target));
                return;
            case 121:
                this.TransportExpanderContentDocuments = ((System.Windows.Controls.Border)(target));
                return;
            case 122:
                this.ScrollViewerTransportDocuments = ((System.Windows.Controls.Grid)(target));
                return;
            case 123:
                this.TransportDocumentsSidebarDetails = ((IxriNo.Visuals.Sidebar.DocumentsSidebarDetails)(target));
                return;
            case 124:
                this.TransportExpanderContentImages = ((System.Windows.Controls.Border)(target));
                return;
            case 125:
                this.ScrollViewerTransportImages = ((System.Windows.Controls.Grid)(target));
                return;
            case 126:
                this.TransportImagesSidebarDetails = ((IxriNo.Visuals.Sidebar.ImagesSidebarDetails)(target));
                return;
            case 127:
                this.TransportExpanderContentNotices = ((System.Windows.Controls.Border)(target));
                return;
            case 128:
                this.ScrollViewerTransportNotices = ((System.Windows.Controls.Grid)(target));
                return;
            case 129:
                this.TransportNoticesSidebarDetails = ((IxriNo.Visuals.Sidebar.NoticesSidebarDetails)(target));
                return;
            case 130:
                this.TransportExpanderContentProcesses = ((System.Windows.Controls.Border)(target));
                return;
            case 131:
                this.ScrollViewerTransportProcesses = ((System.Windows.Controls.Grid)(target));
                return;
            case 132:
                this.TransportProcessesSidebarDetails = ((CyraRex.Sidebar.ProcessesSidebarDetails)(target));
                return;
            case 133:
                this.TransportExpanderButtonDetails = ((IxriNo.Visuals.Buttons.ExpanderButton)(target));
                ((System.Windows.UIElement)(this.TransportExpanderButtonDetails)).MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ExpanderButton_MouseLeftButtonUp);
                return;
            case 134:
                this.TransportExpanderButtonDocuments = ((IxriNo.Visuals.Buttons.ExpanderButton)(target));
                ((System.Windows.UIElement)(this.TransportExpanderButtonDocuments)).MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ExpanderButton_MouseLeftButtonUp);
                return;
            case 135:
                this.TransportExpanderButtonImages = ((IxriNo.Visuals.Buttons.ExpanderButton)(target));
                ((System.Windows.UIElement)(this.TransportExpanderButtonImages)).MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ExpanderButton_MouseLeftButtonUp);
                return;
            case 136:
                this.TransportExpanderButtonNotices = ((IxriNo.Visuals.Buttons.ExpanderButton)(target));
                ((System.Windows.UIElement)(this.TransportExpanderButtonNotices)).MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ExpanderButton_MouseLeftButtonUp);
                return;
            case 137:
                this.TransportExpanderButtonProcesses = ((IxriNo.Visuals.Buttons.ExpanderButton)(target));
                ((System.Windows.UIElement)(this.TransportExpanderButtonProcesses)).MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ExpanderButton_MouseLeftButtonUp);
                return;
            case 138:
                this.GridAgents = ((System.Windows.Controls.Grid)(target));
                return;
            case 139:
                this.RibbonAgent = ((CyraRex.Ribbon.AgentRibbon)(target));
                return;
            case 140:
                this.DataGridAgents = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridAgents.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridAgents_SelectionChanged);
                this.DataGridAgents.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridAgents_MouseDoubleClick);
                return;
            case 141:
                this.NoDataLabelAgents = ((System.Windows.Controls.Label)(target));
                return;
            case 142:
                this.TextBlockSelectedAmountAgent = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 143:
                this.AgentExpanderContentDetails = ((System.Windows.Controls.Border)(target));
                return;
            case 144:
                this.ScrollViewerAgentDetails = ((System.Windows.Controls.ScrollViewer)(target));
                return;
            case 145:
                this.AgentSidebarDetails = ((IxriNo.Visuals.Sidebar.PersonSidebarDetails)(target));
                return;
            case 146:
                this.AgentExpanderContentProcesses = ((System.Windows.Controls.Border)(target));
                return;
            case 147:
                this.ScrollViewerAgentProcesses = ((System.Windows.Controls.Grid)(target));
                return;
            case 148:
                this.AgentProcessesSidebarDetails = ((CyraRex.Sidebar.ProcessesSidebarDetails)(target));
                return;
            case 149:
                this.AgentExpanderButtonDetails = ((IxriNo.Visuals.Buttons.ExpanderButton)(target));
                ((System.Windows.UIElement)(this.AgentExpanderButtonDetails)).MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ExpanderButton_MouseLeftButtonUp);
                return;
            case 150:
                this.AgentExpanderButtonProcesses = ((IxriNo.Visuals.Buttons.ExpanderButton)(target));
                ((System.Windows.UIElement)(this.AgentExpanderButtonProcesses)).MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.ExpanderButton_MouseLeftButtonUp);
                return;
            case 151:
                this.GridAgentsHierarchy = ((System.Windows.Controls.Grid)(target));
                return;
            case 152:
                this.RibbonAgentsHierarchy = ((CyraRex.Ribbon.AgentsHierarchyRibbon)(target));
                return;
            case 153:
                this.TreeViewAgentsHierarchy = ((System.Windows.Controls.TreeView)(target));
                this.TreeViewAgentsHierarchy.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.TreeViewAgentsHierarchy_MouseDoubleClick);
                this.TreeViewAgentsHierarchy.SelectedItemChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.TreeViewAgentsHierarchy_SelectedItemChanged);
                return;
            case 154:
                this.GridHireStatusUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 155:
                this.HireStatusUserControl = ((IxriNo.Visuals.Resources.HireStatusUserControl)(target));
                return;
            case 156:
                this.GridSkillsUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 157:
                this.SkillsUserControl = ((IxriNo.Visuals.Resources.SkillsListUserControl)(target));
                return;
            case 158:
                this.GridTransportLicence = ((System.Windows.Controls.Grid)(target));
                return;
            case 159:
                this.RibbonTransportLicences = ((CyraRex.Ribbon.TransportLicensesRibbon)(target));
                return;
            case 160:
                this.DataGridTransportLicences = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridTransportLicences.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridTransportLicences_SelectionChanged);
                this.DataGridTransportLicences.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridTransportLicences_MouseDoubleClick);
                return;
            case 161:
                this.NoDataLabelTransportLicences = ((System.Windows.Controls.Label)(target));
                return;
            case 162:
                this.TextBlockSelectedAmountDriverLicenses = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 163:
                this.GridTransportType = ((System.Windows.Controls.Grid)(target));
                return;
            case 164:
                this.RibbonTransportType = ((CyraRex.Ribbon.TransportTypeRibbon)(target));
                return;
            case 165:
                this.DataGridTransportType = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridTransportType.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridTransportType_SelectionChanged);
                this.DataGridTransportType.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridTransportType_MouseDoubleClick);
                return;
            case 166:
                this.NoDataLabelTransportType = ((System.Windows.Controls.Label)(target));
                return;
            case 167:
                this.TextBlockSelectedAmountTransportType = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 168:
                this.GridPersonGroupsUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 169:
                this.PersonGroupUserControl = ((IxriNo.Visuals.Resources.PersonGroupsUserControl)(target));
                return;
            case 170:
                this.GridDepartmentUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 171:
                this.DepartmentUserControl = ((IxriNo.Visuals.Resources.DepartmentUserControl)(target));
                return;
            case 172:
                this.GridSalutation = ((System.Windows.Controls.Grid)(target));
                return;
            case 173:
                this.RibbonSalutation = ((CyraRex.Ribbon.SalutationRibbon)(target));
                return;
            case 174:
                this.DataGridSalutation = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridSalutation.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridSalutation_SelectionChanged);
                this.DataGridSalutation.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridSalutation_MouseDoubleClick);
                return;
            case 175:
                this.NoDataLabelSalutation = ((System.Windows.Controls.Label)(target));
                return;
            case 176:
                this.TextBlockSelectedAmountSalutation = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 177:
                this.GridTitle = ((System.Windows.Controls.Grid)(target));
                return;
            case 178:
                this.RibbonTitles = ((CyraRex.Ribbon.TitlesRibbon)(target));
                return;
            case 179:
                this.DataGridTitles = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridTitles.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridTitles_SelectionChanged);
                this.DataGridTitles.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridTitles_MouseDoubleClick);
                return;
            case 180:
                this.NoDataLabelTitles = ((System.Windows.Controls.Label)(target));
                return;
            case 181:
                this.TextBlockSelectedAmountTitle = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 182:
                this.GridProductionType = ((System.Windows.Controls.Grid)(target));
                return;
            case 183:
                this.RibbonProductionType = ((CyraRex.Ribbon.ProductionTypeRibbon)(target));
                return;
            case 184:
                this.DataGridProductionTypes = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridProductionTypes.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridProductionTypes_SelectionChanged);
                this.DataGridProductionTypes.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridProductionTypes_MouseDoubleClick);
                return;
            case 185:
                this.NoDataLabelProductionTypes = ((System.Windows.Controls.Label)(target));
                return;
            case 186:
                this.TextBlockSelectedAmountProductionType = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 187:
                this.GridArticleGroup = ((System.Windows.Controls.Grid)(target));
                return;
            case 188:
                this.RibbonArticleGroup = ((CyraRex.Ribbon.ArticleGroupRibbon)(target));
                return;
            case 189:
                this.TreeViewArticleGroup = ((System.Windows.Controls.TreeView)(target));
                this.TreeViewArticleGroup.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.TreeViewArticleGroup_MouseDoubleClick);
                this.TreeViewArticleGroup.SelectedItemChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.TreeViewArticleGroup_SelectedItemChanged);
                return;
            case 190:
                this.GridAvailabilityGroup = ((System.Windows.Controls.Grid)(target));
                return;
            case 191:
                this.AvailabilityGroupUserControl = ((IxriNo.Visuals.Resources.AvailabilityGroupUserControl)(target));
                return;
            case 192:
                this.GridArticleSelectionGroup = ((System.Windows.Controls.Grid)(target));
                return;
            case 193:
                this.ArticleSelectionGroupsUserControl = ((IxriNo.Visuals.Resources.ArticleSelectionGroupsUserControl)(target));
                return;
            case 194:
                this.GridWebShopGroup = ((System.Windows.Controls.Grid)(target));
                return;
            case 195:
                this.WebShopGroupUserControl = ((IxriNo.Visuals.Resources.WebShopGroupUserControl)(target));
                return;
            case 196:
                this.GridTextBlock = ((System.Windows.Controls.Grid)(target));
                return;
            case 197:
                this.RibbonTextBlock = ((IxriNo.Visuals.Ribbon.TextBlockRibbon)(target));
                return;
            case 198:
                this.DataGridTextBlocks = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridTextBlocks.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridTextBlocks_SelectionChanged);
                this.DataGridTextBlocks.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridTextBlocks_MouseDoubleClick);
                return;
            case 199:
                this.NoDataLabelTextBlocks = ((System.Windows.Controls.Label)(target));
                return;
            case 200:
                this.TextBlockSelectedAmountTextBlock = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 201:
                this.GridTax = ((System.Windows.Controls.Grid)(target));
                return;
            case 202:
                this.RibbonTax = ((CyraRex.Ribbon.TaxRibbon)(target));
                return;
            case 203:
                this.DataGridTax = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridTax.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridTax_SelectionChanged);
                this.DataGridTax.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridTax_MouseDoubleClick);
                return;
            case 204:
                this.NoDataLabelTax = ((System.Windows.Controls.Label)(target));
                return;
            case 205:
                this.TextBlockSelectedAmountTax = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 206:
                this.GridPayment = ((System.Windows.Controls.Grid)(target));
                return;
            case 207:
                this.RibbonPayment = ((CyraRex.Ribbon.PaymentRibbon)(target));
                return;
            case 208:
                this.DataGridPayment = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridPayment.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridPayment_SelectionChanged);
                this.DataGridPayment.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridPayment_MouseDoubleClick);
                return;
            case 209:
                this.NoDataLabelPayment = ((System.Windows.Controls.Label)(target));
                return;
            case 210:
                this.TextBlockSelectedAmountPayment = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 211:
                this.GridDunningUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 212:
                this.DunningUserControl = ((IxriNo.Visuals.Resources.DunningUserControl)(target));
                return;
            case 213:
                this.GridTerms = ((System.Windows.Controls.Grid)(target));
                return;
            case 214:
                this.RibbonTerms = ((CyraRex.Ribbon.TermsRibbon)(target));
                return;
            case 215:
                this.DataGridTerms = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridTerms.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridTerms_SelectionChanged);
                this.DataGridTerms.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridTerms_MouseDoubleClick);
                return;
            case 216:
                this.NoDataLabelTerms = ((System.Windows.Controls.Label)(target));
                return;
            case 217:
                this.TextBlockSelectedAmountTerms = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 218:
                this.GridShipping = ((System.Windows.Controls.Grid)(target));
                return;
            case 219:
                this.RibbonShipping = ((CyraRex.Ribbon.ShippingRibbon)(target));
                return;
            case 220:
                this.DataGridShipping = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridShipping.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridShipping_SelectionChanged);
                this.DataGridShipping.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridShipping_MouseDoubleClick);
                return;
            case 221:
                this.NoDataLabelShipping = ((System.Windows.Controls.Label)(target));
                return;
            case 222:
                this.TextBlockSelectedAmountShipping = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 223:
                this.GridDepreciation = ((System.Windows.Controls.Grid)(target));
                return;
            case 224:
                this.RibbonDepreciation = ((CyraRex.Ribbon.DepreciationRibbon)(target));
                return;
            case 225:
                this.DataGridDepreciation = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridDepreciation.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridDepreciation_SelectionChanged);
                this.DataGridDepreciation.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridDepreciation_MouseDoubleClick);
                return;
            case 226:
                this.NoDataLabelDepreciation = ((System.Windows.Controls.Label)(target));
                return;
            case 227:
                this.TextBlockSelectedAmountDepreciation = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 228:
                this.GridAccount = ((System.Windows.Controls.Grid)(target));
                return;
            case 229:
                this.RibbonAccount = ((CyraRex.Ribbon.AccountRibbon)(target));
                return;
            case 230:
                this.DataGridAccount = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridAccount.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridAccount_SelectionChanged);
                this.DataGridAccount.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridAccount_MouseDoubleClick);
                return;
            case 231:
                this.NoDataLabelAccount = ((System.Windows.Controls.Label)(target));
                return;
            case 232:
                this.TextBlockSelectedAmountAccount = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 233:
                this.GridRentalScale = ((System.Windows.Controls.Grid)(target));
                return;
            case 234:
                this.RibbonRentalScale = ((CyraRex.Ribbon.RentalScaleRibbon)(target));
                return;
            case 235:
                this.DataGridRentalScale = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridRentalScale.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridRentalScale_SelectionChanged);
                this.DataGridRentalScale.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridRentalScale_MouseDoubleClick);
                return;
            case 236:
                this.NoDataLabelRentalScale = ((System.Windows.Controls.Label)(target));
                return;
            case 237:
                this.TextBlockSelectedAmountRentalScale = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 238:
                this.GridProjects = ((System.Windows.Controls.Grid)(target));
                return;
            case 239:
                this.RibbonProject = ((CyraRex.Ribbon.ProjectRibbon)(target));
                return;
            case 240:
                this.DataGridProjects = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridProjects.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridProjects_SelectionChanged);
                this.DataGridProjects.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridProjects_MouseDoubleClick);
                return;
            case 241:
                this.NoDataLabelProjects = ((System.Windows.Controls.Label)(target));
                return;
            case 242:
                this.TextBlockSelectedAmountProjects = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 243:
                this.GridWarehouse = ((System.Windows.Controls.Grid)(target));
                return;
            case 244:
                this.RibbonWarehouse = ((CyraRex.Ribbon.WarehouseRibbon)(target));
                return;
            case 245:
                this.DataGridWarehouse = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridWarehouse.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridWarehouse_SelectionChanged);
                this.DataGridWarehouse.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridWarehouse_MouseDoubleClick);
                return;
            case 246:
                this.NoDataLabelWarehouse = ((System.Windows.Controls.Label)(target));
                return;
            case 247:
                this.TextBlockSelectedAmountWarehouse = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 248:
                this.GridWarehouseStoragePlace = ((System.Windows.Controls.Grid)(target));
                return;
            case 249:
                this.RibbonWarehouseStoragePlace = ((CyraRex.Ribbon.WarehouseStoragePlaceRibbon)(target));
                return;
            case 250:
                this.DataGridWarehouseStoragePlace = ((System.Windows.Controls.DataGrid)(target));
                this.DataGridWarehouseStoragePlace.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DataGridWarehouseStoragePlace_SelectionChanged);
                this.DataGridWarehouseStoragePlace.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.DataGridWarehouseStoragePlace_MouseDoubleClick);
                return;
            case 251:
                this.NoDataLabelWarehouseStoragePlace = ((System.Windows.Controls.Label)(target));
                return;
            case 252:
                this.TextBlockSelectedAmountWarehouseStoragePlace = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 253:
                this.GridReportsUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 254:
                this.ReportsUserControl = ((IxriNo.Visuals.Resources.ReportsUserControl)(target));
                return;
            case 255:
                this.GridAssignmentUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 256:
                this.AssignmentUserControl = ((IxriNo.Visuals.Resources.AssignmentUserControl)(target));
                return;
            case 257:
                this.GridZipCodeUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 258:
                this.ZipCodeUserControl = ((IxriNo.Visuals.Resources.ZipCodeUserControl)(target));
                return;
            case 259:
                this.GridTextBlockGroup = ((System.Windows.Controls.Grid)(target));
                return;
            case 260:
                this.TextBlockGroupUserControl = ((IxriNo.Visuals.Resources.TextBlockGroupUserControl)(target));
                return;
            case 261:
                this.GridArticleConditionTemplateUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 262:
                this.ArticleConditionTemplateUserControl = ((IxriNo.Visuals.Resources.ArticleConditionTemplateUserControl)(target));
                return;
            case 263:
                this.GridPropertyGroupUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 264:
                this.PropertyGroupUserControl = ((IxriNo.Visuals.Resources.Generic.PropertyGroupUserControl)(target));
                return;
            case 265:
                this.GridPropertyUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 266:
                this.PropertyUserControl = ((IxriNo.Visuals.Resources.Generic.PropertyUserControl)(target));
                return;
            case 267:
                this.GridGenericTextVariablesUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 268:
                this.GenericTextVariablesUserControl = ((IxriNo.Visuals.Resources.GenericTextVariablesUserControl)(target));
                return;
            case 269:
                this.GridExaminationDateGroupUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 270:
                this.ExaminationDateGroupUserControl = ((IxriNo.Visuals.Resources.ExaminationDateGroupUserControl)(target));
                return;
            case 271:
                this.GridDeviceCheckTemplateUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 272:
                this.DeviceCheckTemplateUserControl = ((CyraRex.Resources.DeviceCheckTemplateUserControl)(target));
                return;
            case 273:
                this.GridCountyUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 274:
                this.CountyUserControl = ((IxriNo.Visuals.Resources.CountyUserControl)(target));
                return;
            case 275:
                this.GridHolidayUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 276:
                this.HolidayUserControl = ((IxriNo.Visuals.Resources.HolidayUserControl)(target));
                return;
            case 277:
                this.GridUtilizationUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 278:
                this.UtilizationUserControl = ((IxriNo.Visuals.Resources.UtilizationUserControl)(target));
                return;
            case 279:
                this.GridCostCenterUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 280:
                this.CostCenterUserControl = ((IxriNo.Visuals.Resources.CostCenterUserControl)(target));
                return;
            case 281:
                this.GridCashBookUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 282:
                this.CashBookUserControl = ((IxriNo.Visuals.Resources.CashBookUserControl)(target));
                return;
            case 283:
                this.GridRegularCostsUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 284:
                this.RegularCostsUserControl = ((IxriNo.Visuals.Resources.RegularCostsUserControl)(target));
                return;
            case 285:
                this.GridServiceModelTypeUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 286:
                this.ServiceModelTypeUserControl = ((IxriNo.Visuals.Resources.ServiceModelTypeUserControl)(target));
                return;
            case 287:
                this.GridServiceModelErrorSolutionUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 288:
                this.ServiceModelErrorSolutionUserControl = ((IxriNo.Visuals.Resources.ServiceModelErrorSolutionUserControl)(target));
                return;
            case 289:
                this.GridPersonUserGroupUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 290:
                this.PersonUserGroupUserControl = ((IxriNo.Visuals.Resources.PersonUserGroupUserControl)(target));
                return;
            case 291:
                this.GridUserInterfacePersonUserGroupRestrictionUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 292:
                this.UserInterfacePersonUserGroupRestrictionsUserControl = ((IxriNo.Visuals.Resources.UserInterfacePersonUserGroupRestrictionsUserControl)(target));
                return;
            case 293:
                this.GridLanguageItemUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 294:
                this.languageItemUserControl = ((IxriNo.Visuals.Resources.LanguageItemUserControl)(target));
                return;
            case 295:
                this.GridLanguageUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 296:
                this.LanguageUserControl = ((IxriNo.Visuals.Resources.LanguageUserControl)(target));
                return;
            case 297:
                this.GridRequiredDocumentDefinitionUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 298:
                this.RequiredDocumentDefinitionUserControl = ((IxriNo.Visuals.Resources.RequiredDocumentDefinitionUserControl)(target));
                return;
            case 299:
                this.GridRequiredDocumentDefinitionGroupUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 300:
                this.RequiredDocumentDefinitionGroupUserControl = ((IxriNo.Visuals.Resources.RequiredDocumentDefinitionGroupUserControl)(target));
                return;
            case 301:
                this.GridTrades = ((System.Windows.Controls.Grid)(target));
                return;
            case 302:
                this.TradesUserControl = ((IxriNo.Visuals.Resources.TradeUserControl)(target));
                return;
            case 303:
                this.GridExchangeRateUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 304:
                this.ExchangeRateUserControl = ((IxriNo.Visuals.Resources.ExchangeRateUserControl)(target));
                return;
            case 305:
                this.GridJsonProcessExport = ((System.Windows.Controls.Grid)(target));
                return;
            case 306:
                this.ProcessExportUserControl = ((CyraRex.Resources.ProcessExportUserControl)(target));
                return;
            case 307:
                this.GridTransportPackageTemplateUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 308:
                this.TransportPackageTemplateUserControl = ((IxriNo.Visuals.Resources.TransportPackageTemplateUserControl)(target));
                return;
            case 309:
                this.GridVenueUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 310:
                this.VenueUserControl = ((IxriNo.Visuals.Resources.VenueUserControl)(target));
                return;
            case 311:
                this.GridSubGroupTemplateUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 312:
                this.SubGroupTemplateUserControl = ((IxriNo.Visuals.Resources.SubGroupTemplateUserControl)(target));
                return;
            case 313:
                this.GridTransportExportSettingsTemplate = ((System.Windows.Controls.Grid)(target));
                return;
            case 314:
                this.TransportExportSettingsTemplateUserControl = ((IxriNo.Visuals.Resources.TransportExportSettingsTemplateUserControl)(target));
                return;
            case 315:
                this.GridTransportShipmentDuration = ((System.Windows.Controls.Grid)(target));
                return;
            case 316:
                this.TransportShipmentDurationUserControl = ((IxriNo.Visuals.Resources.TransportShipmentDurationUserControl)(target));
                return;
            case 317:
                this.GridInstallationPropertyUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 318:
                this.InstallationPropertyUserControl = ((IxriNo.Visuals.Resources.InstallationPropertyUserControl)(target));
                return;
            case 319:
                this.GridProjectFeeScales = ((System.Windows.Controls.Grid)(target));
                return;
            case 320:
                this.ProjectFeeScaleUserControl = ((IxriNo.Visuals.Resources.ProjectFeeScaleUserControl)(target));
                return;
            case 321:
                this.GridSecurityDepositRates = ((System.Windows.Controls.Grid)(target));
                return;
            case 322:
                this.SecurityDepositRatesUserControl = ((IxriNo.Visuals.Resources.SecurityDepositRateUserControl)(target));
                return;
            case 323:
                this.GridCancellationReasons = ((System.Windows.Controls.Grid)(target));
                return;
            case 324:
                this.CancellationReasonsUserControl = ((IxriNo.Visuals.Resources.CancellationReasonsUserControl)(target));
                return;
            case 325:
                this.GridCompetitors = ((System.Windows.Controls.Grid)(target));
                return;
            case 326:
                this.CompetitorsUserControl = ((IxriNo.Visuals.Resources.CompetitorsUserControl)(target));
                return;
            case 327:
                this.GridReleaseGroupsUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 328:
                this.ReleaseGroupUserControl = ((IxriNo.Visuals.Resources.ReleaseGroupUserControl)(target));
                return;
            case 329:
                this.GridUNNumbersUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 330:
                this.UNNumbersUserControl = ((IxriNo.Visuals.Resources.UNNumbersUserControl)(target));
                return;
            case 331:
                this.GridCycleProcessesUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 332:
                this.CycleProcessesUserControl = ((IxriNo.Visuals.Resources.CycleProcessUserControl)(target));
                return;
            case 333:
                this.GridMailAccountUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 334:
                this.MailAccountUserControl = ((IxriNo.Visuals.Resources.MailAccountUserControl)(target));
                return;
            case 335:
                this.GridSmtpUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 336:
                this.SmtpUserControl = ((IxriNo.Visuals.Resources.SmtpUserControl)(target));
                return;
            case 337:
                this.GridLegalFormUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 338:
                this.LegalFormUserControl = ((IxriNo.Visuals.Resources.LegalFormUserControl)(target));
                return;
            case 339:
                this.GridProcessProjectTypeUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 340:
                this.ProcessProjectTypeUserControl = ((IxriNo.Visuals.Resources.ProcessProjectTypeUserControl)(target));
                return;
            case 341:
                this.GridPriorityUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 342:
                this.PriorityUserControl = ((IxriNo.Visuals.Resources.PriorityUserControl)(target));
                return;
            case 343:
                this.GridTimeTableCategoriesUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 344:
                this.TimeTableCategoriesUserControl = ((IxriNo.Visuals.Resources.TimeTableCategoriesUserControl)(target));
                return;
            case 345:
                this.GridInsurancesUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 346:
                this.InsurancesUserControl = ((IxriNo.Visuals.Resources.InsurancesUserControl)(target));
                return;
            case 347:
                this.GridTimeTableTemplatesUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 348:
                this.TimeTableTemplatesUserControl = ((IxriNo.Visuals.Resources.TimeTableTemplatesUserControl)(target));
                return;
            case 349:
                this.GridTimeTrackingPresetTemplatesUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 350:
                this.TimeTrackingPresetTemplatesUserControl = ((IxriNo.Visuals.Resources.TimeTrackingPresetTemplatesUserControl)(target));
                return;
            case 351:
                this.GridTurnoverGroups = ((System.Windows.Controls.Grid)(target));
                return;
            case 352:
                this.TurnoverGroupsUserControl = ((IxriNo.Visuals.Resources.TurnoverGroupsUserControl)(target));
                return;
            case 353:
                this.GridNoticeCategoriesUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 354:
                this.NoticeCategoriesUserControl = ((IxriNo.Visuals.Resources.NoticeCategoriesUserControl)(target));
                return;
            case 355:
                this.GridReminderCategoriesUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 356:
                this.ReminderCategoriesUserControl = ((IxriNo.Visuals.Resources.ReminderCategoriesUserControl)(target));
                return;
            case 357:
                this.GridDefaultSuppliesUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 358:
                this.DefaultSuppliesUserControl = ((IxriNo.Visuals.Resources.DefaultSuppliesUserControl)(target));
                return;
            case 359:
                this.GridPrintServerUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 360:
                this.PrintServerUserControl = ((IxriNo.Visuals.Resources.PrintServerUserControl)(target));
                return;
            case 361:
                this.GridWorkingTimeModelTemplateUserControl = ((System.Windows.Controls.Grid)(target));
                return;
            case 362:
                this.WorkingTimeModelTemplateUserControl = ((IxriNo.Visuals.Resources.WorkingTimeModelTemplateUserControl)(target));
                return;
            }
            this._contentLoaded = true;
        }
        #endregion
    }
}
