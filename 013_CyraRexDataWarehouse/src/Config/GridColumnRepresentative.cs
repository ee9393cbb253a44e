/*
 * Describes one grid column by binding, translation, format, position, width, visibility and
 * version, and is marked Serializable so it can be stored as layout data. AugmentColumnChanges
 * merges a newly built column list into a stored one, matching columns by Binding. Stored columns
 * keep their Index and Width, new bindings are appended and vanished ones are dropped. Descriptive
 * fields change only when the incoming Version is higher.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyraRex.DataWarehouse.Config
{

	/// <summary>
	/// create by / deserialize from snapshot data (complete
	/// configurable: format, width, translation, etc.)
	/// </summary>
	[Serializable]
	public class GridColumnRepresentative
	{
		/// <summary>
		/// Only a strictly higher incoming Version replaces a stored column's translation and
		/// IsBool values in AugmentColumnChanges. The constructor without a format or version
		/// parameter leaves it at 0.
		/// </summary>
		private int _version;
		public int Version
		{
			get { return _version; }
			set { _version = value; }
		}

		[NonSerialized]
		private bool _widthIsModified;
		public bool WidthIsModified
		{
			get { return _widthIsModified; }
			set { _widthIsModified = value; }
		}

		/// <summary>
		/// -1 means no assigned position; AugmentColumnChanges sets all indices back to -1 when
		/// every stored index was 0.
		/// </summary>
		private int _index = -1;
		public int Index
		{
			get { return _index; }
			set { _index = value; }
		}

		private float _width = -1;
		public float Width
		{
			get { return _width; }
			set { _width = value; }
		}

		public string Binding { get; set; }

		public string TranslationCode { get; set; }

		public string Translation { get; set; }

		public string Format { get; set; }


		/// <summary>
		/// create by serializing a column snapshot for layout data
		/// </summary>
		public GridColumnRepresentative(string binding, string translationCode, bool isVisible = true)
		{
			// For a call with three arguments whose third is a bool, C# picks this overload over
			// the isBool one because it needs no default values filled in. So new
			// GridColumnRepresentative(b, t, true) sets IsVisible, not IsBool.
			Binding = binding;
			TranslationCode = translationCode;
			IsVisible = isVisible;
		}



		/// <summary>
		/// create by creating a notification
		/// </summary>
		public GridColumnRepresentative(string binding, string translationCode, string format, bool isVisible = true, int version = 1)
		{
			Binding = binding;
			TranslationCode = translationCode;
			this.Format = format;
			this.Version = version;
			IsVisible = isVisible;
		}


		/// <summary>
		/// create by creating a notification
		/// </summary>
		public GridColumnRepresentative(string binding, string translationCode, bool isBool, bool isVisible = true, int version = 1)
		{
			Binding = binding;
			TranslationCode = translationCode;
			IsBool = isBool;
			Version = version;
			IsVisible = isVisible;
		}






		public bool IsBool { get; set; }

		public bool IsVisible { get; set; }


		public static List<GridColumnRepresentative> AugmentColumnChanges(List<GridColumnRepresentative> oldColumns,
			List<GridColumnRepresentative> newColumns)
		{
			bool allIndicesAreCleared = false;

			if (oldColumns == null)
				oldColumns = new List<GridColumnRepresentative>();


			// An empty list also counts as cleared, since 0 == 0. Stored indices 0, 0, 0 set the
			// flag, but 0, 2, 0 do not.
			if (oldColumns.Count(col => col.Index == 0) == oldColumns.Count)
				allIndicesAreCleared = true;

			#region add all properties which are not present in old representation but new

			for (int i = 0; i < newColumns.Count; i++)
			{
				GridColumnRepresentative newColumnRepresentative = newColumns[i];
				// An unmatched new column is appended as the same object, not a copy, so both
				// lists then share it.
				GridColumnRepresentative column = oldColumns.FirstOrDefault(c => c.Binding == newColumnRepresentative.Binding);

				// add new column
				if (column == null)
				{
					oldColumns.Add(newColumnRepresentative);
				}
				// update existing column
				else
				{
					// Format is copied on every match regardless of Version, and Index, Width and
					// IsVisible are never overwritten.
					column.Format = newColumnRepresentative.Format;

                    
					// Version controll: update complete column (not changing index & width)
					if (newColumnRepresentative.Version > column.Version)
					{
						column.Version = newColumnRepresentative.Version;
						column.Binding = newColumnRepresentative.Binding;
						column.TranslationCode = newColumnRepresentative.TranslationCode;
						column.Translation = newColumnRepresentative.Translation;
						column.IsBool = newColumnRepresentative.IsBool;
					}
				}
			}

			#endregion


			#region remove all old properties that are not present anymore in new representation

			// Runs backwards so that RemoveAt does not shift items still to be visited.
			for (int i = oldColumns.Count - 1; i >= 0; i--)
			{
				GridColumnRepresentative oldColumnRepresentative = oldColumns[i];
				GridColumnRepresentative column = newColumns.FirstOrDefault(c => c.Binding == oldColumnRepresentative.Binding);
				if (column == null)
				{
					oldColumns.RemoveAt(i);
				}
			}

			#endregion



			#region reset indices if all of them were cleared

			// The reset also applies to columns appended above.
			if (allIndicesAreCleared)
			{
				foreach (GridColumnRepresentative col in oldColumns)
					col.Index = -1;
			}

			#endregion



			// Returns the passed list, changed in place. A null newColumns makes the first loop
			// throw.
			return oldColumns;
		}


	}
}
