/*
 * Filters a list of article instances down to those that are neither inside a container nor held
 * by an overlapping reservation of another project, then rebuilds the data grid's columns, fills
 * the four amount labels and rebinds the grid, keeping its previous sort. The first remaining
 * article decides the columns: CREW adds a leading person-name column, TRANSPORT a leading licence
 * column, and any other type (or the selectableCrewAndTransport flag) adds a checkbox column tied
 * to selectedPiecesHashcodes and the two handlers. Amount texts come from the passed values minus
 * articleOffset, unless the article is unmanaged, where they show infinity or are recomputed for
 * containers.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using IxriNo.DataWarehouse.Models.Enum;
using System.Windows.Media;
using TextBlock = System.Windows.Controls.TextBlock;

namespace CyraRex.Handler
{
    public class ProcessArticleDisposalController
    {
        /// <summary>
        /// The amount parameters are value copies, so the reassignments below change only what is
        /// displayed, never the caller's variables.
        /// </summary>
        public static void RefreshDataGridArticleChildren(DataCollection dataCollection, List<ArticleInstance> articles, List<WorkingDay> workingDays, List<string> selectedPiecesHashcodes, decimal amountTotal, decimal amountAvailable, decimal amountBooked, decimal amountReserved, decimal articleOffset, DataGrid dataGrid, TextBlock articleChildrenAmount, TextBlock articleChildrenAmountAvailable, Label articleChildrenAmountBooked, Label articleChildrenAmountReserved, RoutedEventHandler CheckBox_Checked, RoutedEventHandler CheckBox_Unchecked, Process process, bool selectableCrewAndTransport = false)
        {
			// A null list is treated as empty, so the grid is still rebuilt with no rows and the
			// amount labels still get filled.
			if (articles == null)
			{
				articles = new List<ArticleInstance>();
			}
			// Keeps every reservation when process is null, otherwise only those of other process
			// projects, grouped by article summary hashcode; a summary with no reservations yields
			// an empty group rather than an exception.
			var relevanteReservierungen = dataCollection.ReservedArticles.Where(ra => process == null || ra.ProcessProject?.Hashcode != process.ProcessProjectHashcode).ToLookup(ra => ra.ArticleSummary?.Hashcode);
			List<ArticleInstance> filteredArticles = new List<ArticleInstance>();
			foreach (var art in articles)
			{
				// An article is dropped when any parent link names it as the child, and also when
				// a reservation with at least one working day overlapping workingDays lists its
				// hashcode; reservations without working days never exclude anything.
				if (!ContainerArticleChildrenController.GetParents(dataCollection, art).ToList()
				   .Any(cac => cac.ChildArticle?.Hashcode == art.Hashcode))
				{
					// Wenn der Artikelinhalt nicht Teil eines Containers ist
					if (!relevanteReservierungen[art.SummaryHashcode]
					   .Where(ra => ra.ProcessProject != null && ra.ProcessProject.WorkingDays?.Count > 0 &&
							  WorkingDayController.WorkingDaysOverlap(workingDays, ra.ProcessProject.WorkingDays))
					   .SelectMany(ra => ra.Articles).Any(a => a.Hashcode == art.Hashcode))
					{
						// Wenn keine überschneidenden Reservierungen für diesen Artikelinhalt vorliegen
						filteredArticles.Add(art); // In die Liste der zu zeigenden Artikel aufnehmen.
					}
				}
			}

			// The visibility filter for the current client is applied later, when the grid is
			// bound.
			articles = filteredArticles;
			// Sorting
			ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(dataGrid);
            // Sort column and direction are read before the columns are cleared, because the clear
            // discards them; they are reapplied after rebinding.
            string sortColumnHeader = DataGridFactory.GetDataGridSortColumn(dataGrid);
            dataGrid.Columns.Clear();

            // The base columns come from the configured short article column set, and the inserts
            // below are placed in front of them.
            DataGridControls.RenderDataGridColumns(dataGrid, dataCollection.Configuration.ShortArticleColumns, true);
            // Only the first article's type is checked, so the whole list is treated as that type.
            if (articles.Count > 0 && articles[0].Summary.ArticleType.Value == "CREW")
            {
                dataGrid.Columns.Insert(0, DataGridFactory.CreateTextColumn(dataCollection.Configuration.TranslationCollection.GetTranslation("GridCrew"), "Person.Name", null));
            }
            else if (articles.Count > 0 && articles[0].Summary.ArticleType.Value == "TRANSPORT")
            {
                dataGrid.Columns.Insert(0, DataGridFactory.CreateTextColumn(dataCollection.Configuration.TranslationCollection.GetTranslation("GridLicenceNumber"), "Transport.LicenceNumber", null));
            }
            // Inserted at index 0 after the crew or transport column, so the checkbox ends up
            // first; for example CREW with selectableCrewAndTransport gives checkbox, name, then
            // the configured columns, and an empty list without the flag gets no checkbox.
            if ((articles.Count > 0 && !articles[0].Summary.ArticleType.Value.In("CREW", "TRANSPORT")) || selectableCrewAndTransport)
            {
                dataGrid.Columns.Insert(0, DataGridFactory.CreateCheckBoxColumn(selectedPiecesHashcodes, CheckBox_Checked, CheckBox_Unchecked, null, false));
            }
            // Only total and available are reduced by the offset; for example total 10, available
            // 4 and offset 2 display as 8 and 2, while booked and reserved stay as passed.
            amountTotal = amountTotal - articleOffset;
            amountAvailable = amountAvailable - articleOffset;
			string amountTotalString = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormAmount")} {amountTotal}";
			string amountAvailableString = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormAvailable")} {amountAvailable}"; // Verfügbar
			string amountBookedString = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormBooked")} {amountBooked}"; // Gebucht
			string amountReservedString = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormReserved")} {amountReserved}"; // Reserviert
			ArticleInstance article = articles.Count > 0 ? articles[0] : null;

			// True when infinity is displayed; it suppresses the red warning below.
			bool amountIsNormal = false;
			// && binds tighter than ||, so this is either an unmanaged non-container article, or
			// no article at all with the offset-adjusted total at least int.MaxValue.
			if (article != null && article.Summary.ManagementType == ArticleManagementType.NoManagement &&
				article.Summary.ArticleVariation != ArticleVariation.Container || article == null && amountTotal >= int.MaxValue)
			{
				amountTotalString = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormAmount")} {"∞"}";
				amountAvailableString = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormAvailable")} {"∞"}";
				amountIsNormal = true;
			}
			else if (article != null && article.Summary.ManagementType == ArticleManagementType.NoManagement &&
			         article.Summary.ArticleVariation == ArticleVariation.Container)
			{
				// For an unmanaged container all four amounts are recomputed over the working
				// days' time span, replacing the passed values and ignoring the offset.
				var allArticleSummaries = dataCollection.ArticleSummaries;

				amountTotal = ArticleController.CalculateTotalContainerAmount(article.Summary, WorkingDayController.GetStartTime(workingDays), WorkingDayController.GetEndTime(workingDays));
				amountAvailable = ArticleController.CalculateAvailableContainerAmount(dataCollection.Configuration, dataCollection.Client, allArticleSummaries, workingDays, article.Summary);
				amountBooked = ArticleController.CalculateBookedContainerAmount(dataCollection.Configuration, dataCollection.Client, allArticleSummaries, workingDays, article.Summary);
				amountReserved = ArticleController.CalculateReservedContainerAmount(dataCollection.Configuration, dataCollection.Client, allArticleSummaries, workingDays, article.Summary);
				amountTotalString = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormAmount")} {amountTotal}";
				amountAvailableString = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormAvailable")} {amountAvailable}";
				amountBookedString = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormBooked")} {amountBooked}";
				amountReservedString = $"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormReserved")} {amountReserved}";
			}

			articleChildrenAmount.Text = amountTotalString;
			articleChildrenAmountAvailable.Text = amountAvailableString;
			articleChildrenAmountBooked.Content = amountBookedString;
			articleChildrenAmountReserved.Content = amountReservedString;
			// Example: available 3 with offset 3 gives 0, which is shown in bold red; infinite
			// amounts are never highlighted.
			if (amountAvailable <= 0 && !amountIsNormal)
			{
				articleChildrenAmountAvailable.Foreground = Brushes.Red;
				articleChildrenAmountAvailable.FontWeight = FontWeights.Bold;
			}
			else
			{
				// The same text block is reused on each call, so a previous red highlight has to
				// be reset explicitly.
				articleChildrenAmountAvailable.Foreground = Brushes.Black;
				articleChildrenAmountAvailable.FontWeight = FontWeights.Regular;
			}

			// Clearing the source first forces the grid to rebind even when it already holds a
			// source.
			dataGrid.ItemsSource = null;
			// The Where is lazy, so client visibility is evaluated whenever the grid enumerates
			// the items.
			dataGrid.ItemsSource = articles.Where(a => a.IsVisibleForCurrentClient);
			// Restores the sort captured before the columns were cleared.
			DataGridFactory.SortDataGrid(dataGrid, sortColumnHeader, sortDirection);
			dataGrid.Items.Refresh();
		}
    }
}
