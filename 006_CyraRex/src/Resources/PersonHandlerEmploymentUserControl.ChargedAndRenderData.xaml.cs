/*
 * Drives an employment Gantt chart inside a WPF user control and lets the user mark the positions
 * behind selected bars as charged or not charged. Each list-taking RenderData overload stores its
 * list in the matching source field and hides controls that do not apply to that mode. It then
 * calls the parameterless RenderData, which copies every filter control into the configuration and
 * into private fields before calling CreateData. CreateData picks the first non-null source field
 * (articles, then persons, then transports) and otherwise falls back to process data. SetCharged
 * and SetNotCharged change the flags, hand the affected processes to StoringProcessor and
 * re-render through the same path.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using nGantt.GanttChart;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using MessageBox = System.Windows.MessageBox;
using Visibility = System.Windows.Visibility;

namespace CyraRex.Resources
{
	public partial class PersonHandlerEmploymentUserControl : UserControl
	{
		/// <summary>
		/// Bars whose Item is not a Position are dropped by OfType, and the rest are grouped by
		/// ProcessHashcode. Each process is therefore loaded and handed over once, however many of
		/// its positions are selected. For example, three selected positions of process A and one
		/// of process B give two groups and two HandleStorable calls.
		/// </summary>
		private void SetCharged(List<GanttTask> selectedGanttTasks)
		{
			try
			{
				// The splash screen is opened before any work and closed in the finally block, so
				// it also disappears when an exception is logged.
				SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Load, null, null, null, null, false);
				using (IEnumerator<IGrouping<string, Position>> enumerator = (from t in selectedGanttTasks.Select(delegate(GanttTask t)
					{
						return t.Item;
					}).OfType<Position>()
					group t by t.ProcessHashcode).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						var processGroup = enumerator.Current;
						// The process is looked up by the group's hash key, and a null result
						// skips the whole group.
						Process process = _dataCollection.Processes[processGroup.Key];
						if (process != null)
						{
							// Positions are loaded only when the process reports them as not yet
							// loaded, so processes already loaded are not reloaded.
							if (!process.PositionsLoaded)
							{
								process.Load(true, true, false, false, false, false, false, false, false, false, false);
							}
						}
						if (process != null)
						{
							foreach (Position position in processGroup)
							{
								position.IsCharged = true;
							}
							// The process is flagged and stored only after all of its selected
							// positions have been updated, so each group causes a single storing
							// call.
							process.HasChanged = true;
							StoringProcessor.HandleStorable(process);
						}
					}
				}
				// The chart is redrawn inside the try block, so a failure while re-rendering is
				// logged like any other error.
				this.RenderData();
			}
			catch (Exception exception)
			{
				// Exceptions are logged and swallowed, and the caller gets no signal. Processes
				// stored before the failure stay stored, and the chart is not refreshed.
				exception.Log(null);
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(false, null);
			}
		}

		/// <summary>
		/// Mirrors SetCharged step for step, except that the IsCharged flag of each selected
		/// position is cleared.
		/// </summary>
		private void SetNotCharged(List<GanttTask> selectedGanttTasks)
		{
			try
			{
				SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Load, null, null, null, null, false);
				using (IEnumerator<IGrouping<string, Position>> enumerator = (from t in selectedGanttTasks.Select(delegate(GanttTask t)
					{
						return t.Item;
					}).OfType<Position>()
					group t by t.ProcessHashcode).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						var processGroup = enumerator.Current;
						// A missing process yields null here, so its positions are left untouched
						// and nothing is stored for that group.
						Process process = _dataCollection.Processes[processGroup.Key];
						if (process != null)
						{
							if (!process.PositionsLoaded)
							{
								process.Load(true, true, false, false, false, false, false, false, false, false, false);
							}
						}
						if (process != null)
						{
							foreach (Position position in processGroup)
							{
								position.IsCharged = false;
							}
							process.HasChanged = true;
							StoringProcessor.HandleStorable(process);
						}
					}
				}
				this.RenderData();
			}
			catch (Exception exception)
			{
				exception.Log(null);
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(false, null);
			}
		}

		private void ganttControl1_GanttRowAreaSelected(object sender, PeriodEventArgs e)
		{
		}

		/// <summary>
		/// Switches the control to article mode by storing the list. The person and transport
		/// fields are not cleared, but CreateData checks articles first, so an article list takes
		/// precedence over them.
		/// </summary>
		public void RenderData(List<ArticleInstance> articles)
		{
			this.GridShowCrewTransport.Visibility = Visibility.Collapsed;
			this.BorderShowCrewTransport.Visibility = Visibility.Collapsed;
			this.ComboBoxFilterProcessContainsArticleTypeStatus.Visibility = Visibility.Collapsed;
			this.GridColorScale.Visibility = Visibility.Collapsed;
			this.CheckBoxGroupByPersonnel.Visibility = Visibility.Collapsed;
			this._articles = articles;
			this.RenderData();
		}

		/// <summary>
		/// The export panel is made visible only for a non-null, non-empty list. Nothing here hides
		/// it again, so a later empty or null list leaves an earlier visibility in place.
		/// </summary>
		public void RenderData(List<Person> persons)
		{
			this.GridShowCrewTransport.Visibility = Visibility.Collapsed;
			this.BorderShowCrewTransport.Visibility = Visibility.Collapsed;
			this.ComboBoxFilterProcessContainsArticleTypeStatus.Visibility = Visibility.Collapsed;
			this.GridColorScale.Visibility = Visibility.Collapsed;
			this.CheckBoxGroupByPersonnel.Visibility = Visibility.Collapsed;
			this._persons = persons;
			if (this._persons != null)
			{
				if (this._persons.Count > 0)
				{
					this.StackPanelExportCrewDeploymentData.Visibility = Visibility.Visible;
				}
			}
			this.RenderData();
		}

		/// <summary>
		/// Transport mode hides the same five controls as the other overloads. CreateData reaches
		/// transports only when both the article and person fields are null.
		/// </summary>
		public void RenderData(List<Transport> transports)
		{
			this.GridShowCrewTransport.Visibility = Visibility.Collapsed;
			this.BorderShowCrewTransport.Visibility = Visibility.Collapsed;
			this.ComboBoxFilterProcessContainsArticleTypeStatus.Visibility = Visibility.Collapsed;
			this.GridColorScale.Visibility = Visibility.Collapsed;
			this.CheckBoxGroupByPersonnel.Visibility = Visibility.Collapsed;
			this._transports = transports;
			this.RenderData();
		}

		/// <summary>
		/// The whole refresh only happens when no filtering is in progress, the control is
		/// initialised and both date pickers have a value. Otherwise only the splash screen is
		/// shown and closed again.
		/// </summary>
		public void RenderData()
		{
			try
			{
				SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Load, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"), null, null, null, false);
				
				if (!this._filtering && this._isInitialized)
				{
					if (this.DatePickerStart.SelectedDate != null)
					{
						if (this.DatePickerEnd.SelectedDate != null)
						{

							// These filter settings are written into the configuration as
							// booleans, numeric values or hashcodes. The fields set further down
							// keep the selected objects themselves.
							this._dataCollection.Configuration.EmploymentUserControlShowOnlyProcesssInsideDateRange = this.CheckBoxShowOnlyPorcessesInsideDateRange.IsChecked.Value;
							// A null selection is stored as null rather than as an empty list, so
							// readers of this setting must handle both.
							this._dataCollection.Configuration.EmploymentUserControlShowProcessVariations = ((this.MultiSelectComboBoxProcessVariation.SelectedItems != null) ? Enumerable.Cast<ProcessVariation>(this.MultiSelectComboBoxProcessVariation.SelectedItems).Select((ProcessVariation pt) => pt.NumericValue).ToList<int>() : null);
							this._dataCollection.Configuration.EmploymentUserControlShowArchived = this.CheckBoxShowArchived.IsChecked.Value;
							this._dataCollection.Configuration.EmploymentUserControlShowCancelled = this.CheckBoxShowCancelled.IsChecked.Value;
							this._dataCollection.Configuration.EmploymentUserControlShowCrew = this.CheckBoxFormatCellShowCrew.IsChecked.Value;
							this._dataCollection.Configuration.EmploymentUserControlShowTransport = this.CheckBoxFormatCellShowTransport.IsChecked.Value;
							this._dataCollection.Configuration.EmploymentUserControlShowArticlePosition = this.CheckBoxFormatCellShowArticlePosition.IsChecked.Value;
							this._dataCollection.Configuration.EmploymentUserControlOnlyRequestedChangedPositions = this.CheckBoxOnlyRequestedChangedPositions.IsChecked.Value;
							this._dataCollection.Configuration.EmploymentUserControlExcludeFinishedPlanningPositions = this.CheckBoxExcludeFinishedPlanningPositions.IsChecked.Value;
							this._dataCollection.Configuration.EmploymentUserControlExcludeAssignedDisposalPositions = this.CheckBoxExcludeAssignedDisposalPositions.IsChecked.Value;
							this._dataCollection.Configuration.EmploymentUserControlExcludeNotRequiredDisposalPositions = this.CheckBoxExcludeNotRequiredDisposalPositions.IsChecked.Value;
							this._dataCollection.Configuration.EmploymentUserControlShowOnlyStartingOrEnding = this.CheckBoxShowOnlyStartingOrEnding.IsChecked.Value;
							this._dataCollection.Configuration.EmploymentUserControlFilterProcessTypeSelected = ((this.ComboBoxFilterType.SelectedItems != null) ? Enumerable.Cast<ProcessType>(this.ComboBoxFilterType.SelectedItems).Select((ProcessType pt) => pt.NumericValue).ToList<int>() : null);
							this._dataCollection.Configuration.EmploymentUserControlFilterProcessContainsArticleTypeStatusSelected = ((this.ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems != null) ? Enumerable.Cast<ProcessContainsArticleTypeStatus>(this.ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems).Select((ProcessContainsArticleTypeStatus pt) => pt.NumericValue).ToList<int>() : null);
							this._dataCollection.Configuration.EmploymentUserControlFilterProductionTypesSelected = ((this.ComboBoxFilterProductionType.SelectedItems != null) ? Enumerable.Cast<ProductionType>(this.ComboBoxFilterProductionType.SelectedItems).Select((ProductionType s) => s.Hashcode).ToList<string>() : null);
							this._dataCollection.Configuration.EmploymentUserControlFilterShippingSelected = ((this.ComboBoxFilterShipping.SelectedItems != null) ? Enumerable.Cast<Shipping>(this.ComboBoxFilterShipping.SelectedItems).Select((Shipping s) => s.Hashcode).ToList<string>() : null);
							this._dataCollection.Configuration.EmploymentUserControlFilterProjectManagerSelected = ((this.ComboBoxFilterProjectManager.SelectedItems != null) ? Enumerable.Cast<PersonUser>(this.ComboBoxFilterProjectManager.SelectedItems).Select((PersonUser s) => s.Hashcode).ToList<string>() : null);
							this._dataCollection.Configuration.EmploymentUserControlGroupByPersonnel = this.CheckBoxGroupByPersonnel.IsChecked.Value;
							this._startDate = this.DatePickerStart.SelectedDate.Value;
							this._endDate = this.DatePickerEnd.SelectedDate.Value;
							// The end date is moved to 23:59:59 of the picked day, so the whole
							// last day is inside the range. A day picked at midnight becomes that
							// same day at 23:59:59.
							this._endDate = new DateTime(this._endDate.Year, this._endDate.Month, this._endDate.Day, 23, 59, 59);
							this._filterText = this.TextBoxSearchUserControl.TextBoxSearch.Text;
							this._showOnlyProcessesInDateRange = this.CheckBoxShowOnlyPorcessesInsideDateRange.IsChecked.Value;
							this._showArchived = this.CheckBoxShowArchived.IsChecked.Value;
							this._showCancelled = this.CheckBoxShowCancelled.IsChecked.Value;
							this._showCrew = this.CheckBoxFormatCellShowCrew.IsChecked.Value;
							this._showTransport = this.CheckBoxFormatCellShowTransport.IsChecked.Value;
							this._showArticlePosition = this.CheckBoxFormatCellShowArticlePosition.IsChecked.Value;
							// The sub-group date ordering and the exclude-planning flags are kept
							// only in fields and are not written to the configuration.
							this._orderSubGroupsByDate = this.CheckBoxOrderSubGroupsByDate.IsChecked.Value;
							this._onlyRequestedChangedPositions = this.CheckBoxOnlyRequestedChangedPositions.IsChecked.Value;
							this._excludeFinishedPlanningPositions = this.CheckBoxExcludeFinishedPlanningPositions.IsChecked.Value;
							this._excludePlanningPositions = this.CheckBoxExcludePlanningPositions.IsChecked.Value;
							this._excludeAssignedDisposalPositions = this.CheckBoxExcludeAssignedDisposalPositions.IsChecked.Value;
							this._excludeNotRequiredDisposalPositions = this.CheckBoxExcludeNotRequiredDisposalPositions.IsChecked.Value;
							this._showOnlyStartingOrEnding = this.CheckBoxShowOnlyStartingOrEnding.IsChecked.Value;
							this._selectedProcessTypes = ((this.ComboBoxFilterType.SelectedItems != null) ? Enumerable.Cast<ProcessType>(this.ComboBoxFilterType.SelectedItems).ToList<ProcessType>() : null);
							this._selectedProcessContainsArticleTypeStatus = ((this.ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems != null) ? Enumerable.Cast<ProcessContainsArticleTypeStatus>(this.ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems).ToList<ProcessContainsArticleTypeStatus>() : null);
							this._selectedProductionTypes = ((this.ComboBoxFilterProductionType.SelectedItems != null) ? Enumerable.Cast<ProductionType>(this.ComboBoxFilterProductionType.SelectedItems).ToList<ProductionType>() : null);
							this._selectedShippings = ((this.ComboBoxFilterShipping.SelectedItems != null) ? Enumerable.Cast<Shipping>(this.ComboBoxFilterShipping.SelectedItems).ToList<Shipping>() : null);
							this._selectedProjectManager = ((this.ComboBoxFilterProjectManager.SelectedItems != null) ? Enumerable.Cast<PersonUser>(this.ComboBoxFilterProjectManager.SelectedItems).ToList<PersonUser>() : null);
							// An empty variation selection is replaced by
							// ProcessVariation.Undefined, so the list handed on always has at
							// least one entry.
							this._processVariations = this.MultiSelectComboBoxProcessVariation.SelectedItems.OfType<ProcessVariation>().ToList<ProcessVariation>();
							if (this._processVariations.Count == 0)
							{
								this._processVariations.Add(ProcessVariation.Undefined);
							}
							// CreateData runs only after every filter field has been refreshed,
							// because the render methods read these fields rather than the
							// controls.
							this.CreateData();
						}
					}
					
				}
			}
			catch (Exception exception)
			{
				exception.Log(null);
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true, this._owner);
			}
		}

		/// <summary>
		/// Chooses the render mode by the first non-null source field. An empty but non-null list
		/// still selects its mode, and the mode then draws only what RenderGeneral produces.
		/// </summary>
		private void CreateData()
		{
			if (this._articles != null)
			{
				this.RenderDataForArticles();
				return;
			}
			if (this._persons != null)
			{
				this.RenderDataForPersons();
				return;
			}
			if (this._transports != null)
			{
				this.RenderDataForTransports();
				return;
			}
			this.RefreshProcessData();
		}

		private void RenderDataForArticles()
		{
			// RenderGeneral runs before any groups are created here, in each of the three list
			// modes.
			this.RenderGeneral();
			
			if (this._articles != null)
			{
				if (this._articles.Count > 0)
				{
					// Helpers are fetched once for all articles and then filtered per article
					// inside the loop, instead of being queried again for every article.
					List<ArticlePersonTransportEmploymentHelper> helpers = PersonHandlerEmploymentUserControl.SelectArticlePersonTransportEmploymentHelper(this._dataCollection, null, null, this._articles);
					// Articles are sorted by summary name and then by article number. Because the
					// field is reassigned, the sorted order persists for later renders.
					this._articles = Enumerable.OrderBy<ArticleInstance, string>(this._articles, (ArticleInstance a) => a.Summary.Name).ThenBy((ArticleInstance a) => a.ArticleNumber).ToList<ArticleInstance>();
					foreach (ArticleInstance article in this._articles)
					{
						if (article != null)
						{
							// Only helpers that have both a first and a last working day are
							// drawn. Helpers missing either one are skipped silently.
							IEnumerable<ArticlePersonTransportEmploymentHelper> articleHelpers = from h in helpers
							where h.ArticleHashcode == article.Hashcode && h.FirstWorkingDay != null && h.LastWorkingDay != null
							select h;
							// Bars are handed on in order of their first working day.
							articleHelpers = Enumerable.OrderBy<ArticlePersonTransportEmploymentHelper, DateTime?>(articleHelpers, (ArticlePersonTransportEmploymentHelper h) => h.FirstWorkingDay).ToList<ArticlePersonTransportEmploymentHelper>();
							// The group header joins the summary name and the article number, for
							// example "Name | 42".
							string text = string.Format("{0} | {1}", article.Summary.Name, article.ArticleNumber);
							ExpandableGanttRowGroup chartGroup = GanttControl.CreateGanttRowGroup(text, true, null, null);
							this.CreateGanttTaskForHelperNonConcurrent(articleHelpers, chartGroup);
						}
					}
				}
			}
		}

		private void RenderDataForPersons()
		{
			this.RenderGeneral();
			// Person mode starts with an unnamed group holding one blank row, which article mode
			// does not add.
			GanttRowGroup emptyRowGroup = GanttControl.CreateGanttRowGroup(null);
			GanttControl.CreateGanttRow(emptyRowGroup, string.Empty, string.Empty, null);
			if (this._persons != null)
			{
				if (this._persons.Count > 0)
				{
					List<ArticlePersonTransportEmploymentHelper> helpers = PersonHandlerEmploymentUserControl.SelectArticlePersonTransportEmploymentHelper(this._dataCollection, this._persons, null, null);
					// Persons are sorted by LastnameFirstname before groups are created, and the
					// field keeps that order afterwards.
					this._persons = Enumerable.OrderBy<Person, string>(this._persons, (Person p) => p.LastnameFirstname).ToList<Person>();
					foreach (Person person in this._persons)
					{
						if (person != null)
						{
							// This applies the same rule as article mode, matching on
							// PersonHashcode and requiring both working days.
							IEnumerable<ArticlePersonTransportEmploymentHelper> personHelpers = Enumerable.Where<ArticlePersonTransportEmploymentHelper>(helpers, delegate(ArticlePersonTransportEmploymentHelper h)
							{
								if (h.PersonHashcode == person.Hashcode && h.FirstWorkingDay != null)
								{
									return h.LastWorkingDay != null;
								}
								return false;
							});
							personHelpers = Enumerable.OrderBy<ArticlePersonTransportEmploymentHelper, DateTime?>(personHelpers, (ArticlePersonTransportEmploymentHelper h) => h.FirstWorkingDay).ToList<ArticlePersonTransportEmploymentHelper>();
							// Each person gets an expandable group labelled with
							// LastnameFirstname.
							string text = person.LastnameFirstname;
							ExpandableGanttRowGroup chartGroup = GanttControl.CreateGanttRowGroup(text, true, null, null);
							this.CreateGanttTaskForHelperNonConcurrent(personHelpers, chartGroup);
						}
					}
				}
			}
		}

		private void RenderDataForTransports()
		{
			this.RenderGeneral();
			// Transport mode adds the same leading blank row as person mode.
			GanttRowGroup emptyRowGroup = GanttControl.CreateGanttRowGroup(null);
			GanttControl.CreateGanttRow(emptyRowGroup, string.Empty, string.Empty, null);
			if (this._transports != null)
			{
				if (this._transports.Count > 0)
				{
					List<ArticlePersonTransportEmploymentHelper> helpers = PersonHandlerEmploymentUserControl.SelectArticlePersonTransportEmploymentHelper(this._dataCollection, null, this._transports, null);
					// Transports are sorted by name, and the reassigned field keeps that order.
					this._transports = Enumerable.OrderBy<Transport, string>(this._transports, (Transport t) => t.Name).ToList<Transport>();
					foreach (Transport transport in this._transports)
					{
						if (transport != null)
						{
							// Helpers are matched on TransportHashcode, and both working days must
							// be set for a helper to be kept.
							IEnumerable<ArticlePersonTransportEmploymentHelper> transportHelpers = Enumerable.Where<ArticlePersonTransportEmploymentHelper>(helpers, delegate(ArticlePersonTransportEmploymentHelper h)
							{
								if (h.TransportHashcode == transport.Hashcode && h.FirstWorkingDay != null)
								{
									return h.LastWorkingDay != null;
								}
								return false;
							});
							transportHelpers = Enumerable.OrderBy<ArticlePersonTransportEmploymentHelper, DateTime?>(transportHelpers, (ArticlePersonTransportEmploymentHelper h) => h.FirstWorkingDay).ToList<ArticlePersonTransportEmploymentHelper>();
							foreach (ArticlePersonTransportEmploymentHelper helper in transportHelpers)
							{
								// Each kept helper's background colour is overwritten with the
								// transport's Gantt colour, so all bars in one transport group
								// share that colour. The helper objects themselves are changed.
								helper.BackgroundColorCode = transport.GanttColorCode;
							}
							string text = transport.Name;
							// One expandable group labelled with the transport name holds that
							// transport's bars.
							ExpandableGanttRowGroup chartGroup = GanttControl.CreateGanttRowGroup(text, true, null, null);
							this.CreateGanttTaskForHelperNonConcurrent(transportHelpers, chartGroup);
						}
					}
				}
			}
		}
	}
}
