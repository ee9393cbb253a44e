/*
 * Handles the grid's toggle commands for the positions selected in DataGridArticles. Most commands
 * first sync their checkbox when the command did not come from that checkbox, then write its state
 * into each selected Position and mark it HasChanged. If the selection has descendants and the
 * user agrees, the new value is copied down the tree through _positions.SetPropertyRecursive.
 * Afterwards PositionsChanged is raised with the whole collection and the grid is redrawn. The
 * visibility toggles at the end skip the checkbox, the prompt and the event. Any exception is
 * logged and swallowed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex.Resources
{
	public partial class ProcessHandlerPositionsTabUserControl
	{
		/// <summary>
		/// A checked CheckBoxCharge means the positions are not charged: IsCharged is written as
		/// the inverse of the box.
		/// </summary>
		private void CommandHidePositionInProcess_Executed( object sender, RoutedEventArgs e )
		{
			try
			{
				if ( DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0 )
				{
					// A ToggleButton source has already flipped its own IsChecked on click, so the
					// box is flipped here only when the command came from elsewhere, such as a
					// menu or shortcut; flipping it again would cancel the click. Example: the box
					// is false and the command comes from a menu, so the box becomes true and
					// IsCharged becomes false.
					if ( !( e.OriginalSource is ToggleButton ) )
					{
						CheckBoxCharge.IsChecked = !CheckBoxCharge.IsChecked;
					}

					// Defaults to No, so without a prompt only the selected rows change.
					var messageBoxResult = MessageBoxResult.No;
					var selectedPositions = DataGridArticles.SelectedItems.OfType<Position>().ToList();

					// The recursive lookup is compared with the selection size; only a larger
					// result, e.g. 5 entries for 2 selected rows, means there are descendants to
					// ask about. With 2 entries for 2 rows no dialog appears and messageBoxResult
					// stays No.
					if ( GetChildPositionsRecursive( selectedPositions, false ).Count > selectedPositions.Count )
						messageBoxResult = PopupControls.YesNoDialogue( _owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangeChildPositionsToo"),
							_dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangeChildPositionsTooHeadline"), MessageBoxResult.Yes );

					for ( int i = 0; i < DataGridArticles.SelectedItems.Count; i++ )
					{
						// The hard cast throws for a non-Position item, which ends in the catch;
						// rows handled earlier in the loop keep their new values.
						var position = ( Position ) DataGridArticles.SelectedItems[i];
						position.IsCharged = !CheckBoxCharge.IsChecked;
						position.HasChanged = true;

						if ( messageBoxResult == MessageBoxResult.Yes )
						{
							// Descendants are matched through either ParentPositionHashcode or
							// ReferenceParentPositionHashcode. They receive the value already
							// stored on this parent, so they end up equal to it instead of being
							// flipped.
							_positions.SetPropertyRecursive( position, ( parent, child ) => parent.Hashcode == child.ParentPositionHashcode || parent.Hashcode == child.ReferenceParentPositionHashcode,
								p => { p.IsCharged = position.IsCharged; } );
						}
					}

					// Listeners receive the full _positions collection, not only the changed rows.
					PositionsChanged?.Invoke( this, _positions );
					RefreshDataGridPositions( null, false );
				}
			}
			catch ( Exception exception )
			{
				// Errors are only logged and never rethrown, so changes made before the exception
				// stay in place.
				exception.Log( null );
			}
		}

		/// <summary>
		/// Same flow as hiding in process, applied to ShowPrices: a checked box hides the prices on
		/// the printout.
		/// </summary>
		private void CommandHidePricesOnPrintout_Executed( object sender, RoutedEventArgs e )
		{
			try
			{
				if ( DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0 )
				{
					if ( !( e.OriginalSource is ToggleButton ) )
					{
						CheckBoxHidePrices.IsChecked = !CheckBoxHidePrices.IsChecked;
					}

					var messageBoxResult = MessageBoxResult.No;
					var selectedPositions = DataGridArticles.SelectedItems.OfType<Position>().ToList();

					if ( GetChildPositionsRecursive( selectedPositions, false ).Count > selectedPositions.Count )
						messageBoxResult = PopupControls.YesNoDialogue( _owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangeChildPositionsToo"),
							_dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangeChildPositionsTooHeadline"), MessageBoxResult.Yes );

					for ( int i = 0; i < DataGridArticles.SelectedItems.Count; i++ )
					{
						var position = ( Position ) DataGridArticles.SelectedItems[i];
						position.ShowPrices = !CheckBoxHidePrices.IsChecked;
						position.HasChanged = true;

						if ( messageBoxResult == MessageBoxResult.Yes )
						{
							_positions.SetPropertyRecursive( position, ( parent, child ) => parent.Hashcode == child.ParentPositionHashcode || parent.Hashcode == child.ReferenceParentPositionHashcode,
								p => { p.ShowPrices = position.ShowPrices; } );
						}
					}

					PositionsChanged?.Invoke( this, _positions );
					RefreshDataGridPositions( null, false );
				}
			}
			catch ( Exception exception )
			{
				exception.Log( null );
			}
		}

		/// <summary>
		/// Same flow applied to ShowOnPacklist: a checked box hides the position on the pack list.
		/// </summary>
		private void CommandHidePositionOnPacklist_Executed( object sender, RoutedEventArgs e )
		{
			try
			{
				if ( DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0 )
				{
					if ( !( e.OriginalSource is ToggleButton ) )
					{
						CheckBoxHideOnPacklist.IsChecked = !CheckBoxHideOnPacklist.IsChecked;
					}

					var messageBoxResult = MessageBoxResult.No;
					var selectedPositions = DataGridArticles.SelectedItems.OfType<Position>().ToList();

					if ( GetChildPositionsRecursive( selectedPositions, false ).Count > selectedPositions.Count )
						messageBoxResult = PopupControls.YesNoDialogue( _owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangeChildPositionsToo"),
							_dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangeChildPositionsTooHeadline"), MessageBoxResult.Yes );

					for ( int i = 0; i < DataGridArticles.SelectedItems.Count; i++ )
					{
						var position = ( Position ) DataGridArticles.SelectedItems[i];
						position.ShowOnPacklist = !CheckBoxHideOnPacklist.IsChecked;
						position.HasChanged = true;

						if ( messageBoxResult == MessageBoxResult.Yes )
						{
							_positions.SetPropertyRecursive( position, ( parent, child ) => parent.Hashcode == child.ParentPositionHashcode || parent.Hashcode == child.ReferenceParentPositionHashcode,
								p => { p.ShowOnPacklist = position.ShowOnPacklist; } );
						}
					}

					PositionsChanged?.Invoke( this, _positions );
					RefreshDataGridPositions( null, false );
				}
			}
			catch ( Exception exception )
			{
				exception.Log( null );
			}
		}

		#region Commands

		/// <summary>
		/// Switches IgnoreForDispo for the selection, but refuses to switch it on for certain Crew
		/// or Transport positions, see the guard below.
		/// </summary>
		private void CommandToggleIgnoreDispo_Executed( object sender, RoutedEventArgs e )
		{
			try
			{
				if ( DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0 )
				{
					if ( !( e.OriginalSource is ToggleButton ) )
					{
						CheckBoxIgnoreForDispo.IsChecked = !CheckBoxIgnoreForDispo.IsChecked;
					}

					// Switching on is refused if any selected non-optional position has a Crew or
					// Transport article type and already holds Articles. Cast throws for
					// non-Position items, unlike the OfType filter used further down.
					if ( CheckBoxIgnoreForDispo.IsChecked && DataGridArticles.SelectedItems.Cast<Position>()
						.Any( p => !p.OptionalPosition && p.ArticleSummary != null &&
						           p.ArticleSummary.ArticleType.In( ArticleType.Crew, ArticleType.Transport ) &&
						           p.Articles != null &&
						           p.Articles.Count > 0 ) )
					{
						PopupControls.OkDialogue( _owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositions"),
							_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositionsHeadline"), false );
						// Resetting the box undoes the earlier flip, so the checkbox matches the
						// untouched positions; nothing is modified on this path and
						// PositionsChanged is not raised.
						CheckBoxIgnoreForDispo.IsChecked = false;
					}
					else
					{
						var messageBoxResult = MessageBoxResult.No;
						var selectedPositions = DataGridArticles.SelectedItems.OfType<Position>().ToList();

						if ( GetChildPositionsRecursive( selectedPositions, false ).Count > selectedPositions.Count )
							messageBoxResult = PopupControls.YesNoDialogue( _owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangeChildPositionsToo"),
								_dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangeChildPositionsTooHeadline"), MessageBoxResult.Yes );

						for ( int i = 0; i < DataGridArticles.SelectedItems.Count; i++ )
						{
							var position = ( Position ) DataGridArticles.SelectedItems[i];
							position.IgnoreForDispo = CheckBoxIgnoreForDispo.IsChecked;

							// Ignoring dispo also clears the selected position's disposed
							// quantity. The recursive copy below sets only IgnoreForDispo, so
							// descendants keep their DisposedQuantity.
							if ( position.IgnoreForDispo )
							{
								position.DisposedQuantity = 0;
							}

							position.HasChanged = true;

							if ( messageBoxResult == MessageBoxResult.Yes )
							{
								_positions.SetPropertyRecursive( position, ( parent, child ) => parent.Hashcode == child.ParentPositionHashcode || parent.Hashcode == child.ReferenceParentPositionHashcode,
									p => { p.IgnoreForDispo = position.IgnoreForDispo; } );
							}
						}

						PositionsChanged?.Invoke( this, _positions );
						RefreshDataGridPositions( null, false );
					}
				}
			}
			catch ( Exception exception )
			{
				exception.Log( null );
			}
		}

		/// <summary>
		/// Ignoring for delivery is tied to the pack list: ShowOnPacklist is set to the opposite of
		/// IgnoreForDelivery, both here and in the copy to descendants.
		/// </summary>
		private void CommandToggleIgnoreForDelivery_Executed( object sender, RoutedEventArgs e )
		{
			try
			{
				if ( DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0 )
				{
					if ( !( e.OriginalSource is ToggleButton ) )
					{
						CheckBoxIgnoreForDelivery.IsChecked = !CheckBoxIgnoreForDelivery.IsChecked;
					}

					var messageBoxResult = MessageBoxResult.No;
					var selectedPositions = DataGridArticles.SelectedItems.OfType<Position>().ToList();

					if ( GetChildPositionsRecursive( selectedPositions, false ).Count > selectedPositions.Count )
						messageBoxResult = PopupControls.YesNoDialogue( _owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangeChildPositionsToo"),
							_dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangeChildPositionsTooHeadline"), MessageBoxResult.Yes );

					for ( int i = 0; i < DataGridArticles.SelectedItems.Count; i++ )
					{
						var position = ( Position ) DataGridArticles.SelectedItems[i];
						position.IgnoreForDelivery = CheckBoxIgnoreForDelivery.IsChecked;
						position.ShowOnPacklist = !CheckBoxIgnoreForDelivery.IsChecked;
						position.HasChanged = true;

						if ( messageBoxResult == MessageBoxResult.Yes )
						{
							_positions.SetPropertyRecursive( position, ( parent, child ) => parent.Hashcode == child.ParentPositionHashcode || parent.Hashcode == child.ReferenceParentPositionHashcode,
								p =>
								{
									p.IgnoreForDelivery = position.IgnoreForDelivery;
									p.ShowOnPacklist = position.ShowOnPacklist;
								} );
						}
					}

					PositionsChanged?.Invoke( this, _positions );
					RefreshDataGridPositions( null, false );
				}
			}
			catch ( Exception exception )
			{
				exception.Log( null );
			}
		}

		/// <summary>
		/// Makes the selected positions optional or not, with the same Crew and Transport guard as
		/// the dispo command.
		/// </summary>
		private void CommandToggleOptionalPosition_Executed( object sender, RoutedEventArgs e )
		{
			try
			{
				if ( DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0 )
				{
					if ( !( e.OriginalSource is ToggleButton ) )
					{
						CheckBoxOptionalPosition.IsChecked = !CheckBoxOptionalPosition.IsChecked;
					}

					// Same guard as for dispo, but optional positions are not excluded, so any
					// selected Crew or Transport position holding Articles blocks the change.
					if ( CheckBoxOptionalPosition.IsChecked &&
						 DataGridArticles.SelectedItems.Cast<Position>().Any( p =>
							 p.ArticleSummary != null && p.ArticleSummary.ArticleType.In( ArticleType.Crew, ArticleType.Transport ) &&
							 p.Articles != null &&
							 p.Articles.Count > 0 ) )
					{
						PopupControls.OkDialogue( _owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositions"),
							_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDisposedArticlesInCrewOrTransportPositionsHeadline"), false );
						CheckBoxOptionalPosition.IsChecked = false;
					}
					else
					{
						var messageBoxResult = MessageBoxResult.No;
						var selectedPositions = DataGridArticles.SelectedItems.OfType<Position>().ToList();

						if ( GetChildPositionsRecursive( selectedPositions, false ).Count > selectedPositions.Count )
							messageBoxResult = PopupControls.YesNoDialogue( _owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangeChildPositionsToo"),
								_dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionChangeChildPositionsTooHeadline"), MessageBoxResult.Yes );

						for ( int i = 0; i < DataGridArticles.SelectedItems.Count; i++ )
						{
							var position = ( Position ) DataGridArticles.SelectedItems[i];
							position.OptionalPosition = CheckBoxOptionalPosition.IsChecked;
							// An optional position is also ignored for dispo, and a non-optional
							// one is taken back into dispo; DisposedQuantity is not reset here.
							position.IgnoreForDispo = position.OptionalPosition;
							position.HasChanged = true;

							if ( messageBoxResult == MessageBoxResult.Yes )
							{
								_positions.SetPropertyRecursive( position, ( parent, child ) => parent.Hashcode == child.ParentPositionHashcode || parent.Hashcode == child.ReferenceParentPositionHashcode,
									p =>
									{
										p.OptionalPosition = position.OptionalPosition;
										p.IgnoreForDispo = position.IgnoreForDispo;
									} );
							}
						}

						PositionsChanged?.Invoke( this, _positions );
						RefreshDataGridPositions( null, false );
					}
				}
			}
			catch ( Exception exception )
			{
				exception.Log( null );
			}
		}

		/// <summary>
		/// Unlike the checkbox commands, these visibility toggles flip each selected position's own
		/// value, so a mixed selection stays mixed: rows holding true and false become false and
		/// true.
		/// </summary>
		private void CommandShowManufacturer_Executed( object sender, RoutedEventArgs e )
		{
			try
			{
				if ( DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0 )
				{
					for ( int i = 0; i < DataGridArticles.SelectedItems.Count; i++ )
					{
						var position = ( Position ) DataGridArticles.SelectedItems[i];
						position.ManufacturerVisibility = !position.ManufacturerVisibility;
						position.HasChanged = true;
					}

					// No descendant prompt and no PositionsChanged event here; only the grid is
					// refreshed.
					RefreshDataGridPositions( null, false );
				}
			}
			catch ( Exception exception )
			{
				exception.Log( null );
			}
		}

		/// <summary>
		/// Flips ManufacturerNameVisibility per selected row, in the same way as the manufacturer
		/// toggle.
		/// </summary>
		private void CommandShowManufacturerName_Executed( object sender, RoutedEventArgs e )
		{
			try
			{
				if ( DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0 )
				{
					for ( int i = 0; i < DataGridArticles.SelectedItems.Count; i++ )
					{
						var position = ( Position ) DataGridArticles.SelectedItems[i];
						position.ManufacturerNameVisibility = !position.ManufacturerNameVisibility;
						position.HasChanged = true;
					}

					RefreshDataGridPositions( null, false );
				}
			}
			catch ( Exception exception )
			{
				exception.Log( null );
			}
		}

		/// <summary>
		/// Flips DiscountVisibility per selected row; the prompt and the event are skipped as in
		/// the other visibility toggles.
		/// </summary>
		private void CommandShowDiscount_Executed( object sender, RoutedEventArgs e )
		{
			try
			{
				if ( DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0 )
				{
					for ( int i = 0; i < DataGridArticles.SelectedItems.Count; i++ )
					{
						var position = ( Position ) DataGridArticles.SelectedItems[i];
						position.DiscountVisibility = !position.DiscountVisibility;
						position.HasChanged = true;
					}

					RefreshDataGridPositions( null, false );
				}
			}
			catch ( Exception exception )
			{
				exception.Log( null );
			}
		}

		/// <summary>
		/// Flips WorkingDaysVisibility per selected row, independently of the other visibility
		/// flags.
		/// </summary>
		private void CommandShowWorkingDays_Executed( object sender, RoutedEventArgs e )
		{
			try
			{
				if ( DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0 )
				{
					for ( int i = 0; i < DataGridArticles.SelectedItems.Count; i++ )
					{
						var position = ( Position ) DataGridArticles.SelectedItems[i];
						position.WorkingDaysVisibility = !position.WorkingDaysVisibility;
						position.HasChanged = true;
					}

					RefreshDataGridPositions( null, false );
				}
			}
			catch ( Exception exception )
			{
				exception.Log( null );
			}
		}

		/// <summary>
		/// Flips DifferentWorkingDaysVisibility per selected row; it is separate from
		/// WorkingDaysVisibility, so the two can differ.
		/// </summary>
		private void CommandShowDifferentWorkingDays_Executed( object sender, RoutedEventArgs e )
		{
			try
			{
				if ( DataGridArticles.SelectedItems != null && DataGridArticles.SelectedItems.Count > 0 )
				{
					for ( int i = 0; i < DataGridArticles.SelectedItems.Count; i++ )
					{
						var position = ( Position ) DataGridArticles.SelectedItems[i];
						position.DifferentWorkingDaysVisibility = !position.DifferentWorkingDaysVisibility;
						position.HasChanged = true;
					}

					RefreshDataGridPositions( null, false );
				}
			}
			catch ( Exception exception )
			{
				exception.Log( null );
			}
		}

		#endregion Commands
	}
}
