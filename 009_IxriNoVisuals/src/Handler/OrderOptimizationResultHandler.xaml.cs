/*
 * Shows a list of processes in a window, optionally headed by one process's identifier and event
 * name, by reusing the process tab user control with its archive and variation filters hidden.
 * Construction passes the data collection and tab manager to that control, then ties the close
 * button and Escape to one cancel command and translates captions. AugmentForm fills the window
 * afterwards. On load it stops the splash screen and takes focus, and on close it gives focus back
 * to its owner.
 */
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System.Collections.Generic;
using System.Windows.Input;
using System;

namespace IxriNo.Visuals.Handler
{
	public partial class OrderOptimizationResultHandler : Window
	{
		private DataCollection _dataCollection;
		private ControlTranslator _controlTranslator;

		public RoutedCommand CommandCancel = new RoutedCommand();

		#region Constructor
		public OrderOptimizationResultHandler(DataCollection dataCollection, ITabManager tabManager)
		{
			InitializeComponent();
			Initialize(dataCollection, tabManager);
		}
		#endregion

		#region Initialize
		private void Initialize(DataCollection dataCollection, ITabManager tabManager)
		{
			_dataCollection = dataCollection;
			// The translator is built from the stored data collection and must exist before
			// TranslateControls runs below.
			_controlTranslator = ControlTranslator.Instance(_dataCollection);

			ProcessTabUserControl.Initialize(this, _dataCollection, tabManager, DataWarehouse.Models.Enum.TabManagerTabs.Process.StringValue, true);
			// Collapsing these filter controls leaves only the list given to AugmentForm, with no
			// way to change those filters in this window.
			ProcessTabUserControl.CheckBoxHideArchivedProcesses.Visibility = Visibility.Collapsed;
			ProcessTabUserControl.ComboBoxProcessVariations.Visibility = Visibility.Collapsed;
			ProcessTabUserControl.LabelHideArchivedProcesses.Visibility = Visibility.Collapsed;
			ProcessTabUserControl.LabelProcessVariations.Visibility = Visibility.Collapsed;
			
			HandleCommandBindings();
			TranslateControls();

		}
		#endregion

		#region Handle Command Bindings
		public void HandleCommandBindings()
		{
			var bindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
			CommandBindings.Add(bindingCancel);
			ButtonClose.Command = CommandCancel;
			// Escape runs the same command as the close button, so both end in
			// CommandCancel_Executed.
			Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
		}

		private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				Close();
			}
			catch (Exception ex)
			{
				// A failed close is logged rather than rethrown, so the window stays open.
				ex.Log();
			}
		}
		#endregion

		private void TranslateControls()
		{
			Title = _controlTranslator.TranslateCode("GridProcesses");

			_controlTranslator.TranslateLabel(LabelCommission, "FormCommission");
			_controlTranslator.TranslateLabel(LabelIdentifier, "FormIdentifier");

			_controlTranslator.TranslateButton(ButtonClose, "ButtonClose");
		}
		public void AugmentForm(Process storable, List<Process> processes)
		{
			// A null storable only collapses the header grid; the process list is still displayed.
			if (storable != null)
			{ 
				TitleGrid.Visibility = Visibility.Visible;
				LabelIdentifierValue.Content = storable.Identifier;
				LabelCommissionValue.Content = storable.EventName;
			}
			else
			{
				TitleGrid.Visibility = Visibility.Collapsed;
			}

			ProcessTabUserControl.DisplayProcesses(processes);
		}
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				SplashScreenFactory.StopSplashScreen();
				Activate();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}
		private void Window_Closed(object sender, System.EventArgs e)
		{
			try
			{
				// With no owner set, no window gets focus back.
				if (Owner != null)
				{
					Owner.Activate();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}

		}

	}
}
