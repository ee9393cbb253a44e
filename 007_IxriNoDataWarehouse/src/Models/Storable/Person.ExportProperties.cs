/*
 * Supplies a Person's values to export code by string key. A few keys are computed directly, and
 * any other key is resolved by property path and formatted as text, falling back to a custom
 * property value with that name. GetUniqueListStringProperty calls GetProperty on several
 * exportables and joins their distinct non-empty results. Errors are logged against this object
 * and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
	public partial class Person : StorableBase, IStorable, IStorableBase, IPopupStorable, IExportable, IImportable, IComparable, IPostalAddress, IProcessTemplateList, IPropertyValueHolder, IStoringEventListener
	{
		public object GetProperty(string key)
		{
			object obj = null;
			try
			{
				if (string.Compare(key, "Birthday") == 0)
				{
					// A missing birthday yields an empty string rather than null.
					obj = (Birthday.HasValue ? Birthday.Value.ToString(Configuration.DateFormat.ShortDateFormat) : string.Empty);
				}
				else if (string.Compare(key, "Adressattyp") == 0)
				{
					// The addressee type code is 0 when no variation is set, 1 for the Person
					// variation and 2 for any other variation.
					if (PersonVariation == null)
					{
						obj = 0;
					}
					else
					{
						if (PersonVariation.NumericValue == Models.Enum.PersonVariation.Person.NumericValue)
						{
							obj = 1;
						}
						else
						{
							obj = 2;
						}
					}
				}
				else if (string.Compare(key, "Const1") == 0)
				{
					obj = "1";
				}
				else if (string.Compare(key, "Const0") == 0)
				{
					obj = "0";
				}

				else if (string.Compare(key, "AddressValidFrom") == 0)
				{
					// Formats the day, month and year with no separators, so 5 March 2021 becomes
					// "05032021".
					obj = Created.ToString("ddMMyyyy") ?? "";
				}
				else if (string.Compare(key, "DataWarehouseCustClass") == 0)
				{
					obj = "";
					if (this.DataWarehouseCustClass != null)
					{
						obj = this.DataWarehouseCustClass.ExportValue;
					}
				}
				else
				{
					obj = this.GetPropertyByPath(key);
					if (obj != null)
					{
						// Lookup and enum-like values are exported through their ToString text.
						if (obj is Country || obj is Salutation || obj is Title || obj is PersonGroup || obj is Models.Enum.Currency || obj is PriceGroup || obj is Tax)
						{
							obj = obj.ToString();
						}
						else if (obj is DateTime)
						{
							obj = ((DateTime)obj).ToString(Configuration.DateFormat.DateFormat);
						}
						else if (obj is bool)
						{
							// Booleans are exported as check or cross mark characters.
							obj = (((bool)obj) ? "✓" : "✗");
						}
					}
					else if (PropertyValues != null)
					{
						// This is reached only when path lookup gives null, and it takes the first
						// custom value whose property name matches the key exactly.
						var propertyValue = PropertyValues.FirstOrDefault(pv => pv.Property != null && pv.Property.Name == key);
						if (propertyValue != null)
						{
							obj = PropertyValue.GetValueAsString(propertyValue.Property.PropertyType, propertyValue.Value);
						}
					}
					// An unresolved key in this branch gives an empty string instead of null.
					if (obj == null)
					{
						return string.Empty;
					}
				}
				return obj;
			}
			catch (Exception exception)
			{
				exception.Log(this);
				throw;
			}
		}

		public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
		{
			string text = null;
			try
			{
				List<string> list = new List<string>();
				foreach (IExportable current in exportables)
				{
					// For example, the values "A", "", "A" and "B" produce "A, B", since empty
					// values and repeats are skipped.
					string text2 = current.GetProperty(key).ToString();
					if (text2.GetType() == typeof(string) && !string.IsNullOrEmpty(text2.ToString()) && !list.Contains(text2))
					{
						list.Add(text2);
					}
				}
				if (list.Count > 0)
				{
					text = string.Join(", ", list.ToArray());
				}
				// If no exportable gives a non-empty value, the result is an empty string.
				if (text == null)
				{
					return string.Empty;
				}
			}
			catch (Exception exception)
			{
				exception.Log(this);
				throw;
			}
			return text;
		}

		public bool IsImportFlagged
		{
			get
			{
				return this._IsImportFlagged;
			}
			set
			{
				this.SetPropertyField<bool>(ref this._IsImportFlagged, value, "IsImportFlagged");
			}
		}
	}
}
