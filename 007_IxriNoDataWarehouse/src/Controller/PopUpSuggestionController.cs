/*
 * Models the rows of a suggestion pop-up, where each entry has a translated name and a list of
 * values that it joins into one display string. Values can carry typed content, and
 * PopUpSuggestionListItem pairs a piece of content with the entries found valid for it.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
	public class PopUpSuggestionEntry
	{
		public string Name { get; set; }

		public List<PopUpSuggestionValue> Values { get; set; }

		/// <summary>
		/// Highlighted values come first, then values in alphabetical order, and null or empty
		/// values are dropped, so the values "b", highlighted "c" and "" give "c | b".
		/// </summary>
		public string Value => String.Join(" | ", Values.OrderByDescending(v => v.HighlightValue).ThenBy(v => v.Value).Where(v => !String.IsNullOrEmpty(v.Value)));

		public string ShortenedValue
		{
			get
			{
				string shortenedValue = Value;
				// Text of 100 characters or more is cut to its first 100, and a null Value stays
				// null.
				if (shortenedValue?.Length >= 100)
				{
					int length = Math.Min(shortenedValue.Length, 100);
					shortenedValue = shortenedValue.Substring(0, length);
				}
				return shortenedValue;
			}
		}

		public bool IsPrimary { get; set; }

		#region Translation properties

		public string NameTranslated => DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(Name);

		#endregion

		public PopUpSuggestionEntry(string name, string value, bool isPrimary = false)
		{
			Name = name;
			Values = new List<PopUpSuggestionValue>();
			// A null value leaves the list empty rather than storing a null entry.
			if (value != null)
			{
				Values.Add(new PopUpSuggestionValue(value));
			}
			IsPrimary = isPrimary;
		}

		public PopUpSuggestionEntry(string name, List<PopUpSuggestionValue> values, bool isPrimary = false)
		{
			Name = name;
			if (values == null)
			{
				Values = new List<PopUpSuggestionValue>();
			}
			else
			{
				// The caller's list is copied, so later changes to that list do not reach this
				// entry.
				Values = new List<PopUpSuggestionValue>(values);
			}
			IsPrimary = isPrimary;
		}
	}

	public class PopUpSuggestionValue
	{
		public string Value { get; set; }

		public bool HighlightValue { get; set; }

		public PopUpSuggestionValue(string value)
		{
			Value = value;
		}

		public override string ToString()
		{
			return Value;
		}
	}

	public class PopUpSuggestionValue<T> : PopUpSuggestionValue
	{
		public T Content { get; set; }

		public PopUpSuggestionValue(T content, string value) : base(value)
		{
			Content = content;
		}
	}

	public class PopUpSuggestionListItem<T>
	{
		public T Content { get; set; }

		public List<PopUpSuggestionEntry> ValidSuggestions { get; set; }
	}
}
