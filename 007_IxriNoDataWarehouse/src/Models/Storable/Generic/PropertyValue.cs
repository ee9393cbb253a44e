using System;
using System.Linq;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Storable.Generic
{
	public class PropertyValue : IStorable, IStorableBase
	{
		/// <summary>
		/// Necessary for LoadAll and Storing (non static)
		/// </summary>
		public static Models.Config.Configuration Configuration { get; set; }

		/// <summary>
		/// Hashcode of owner.
		/// </summary>
		public string OwnerHashcode { get; set; }

		/// <summary>
		/// Used to determine effective type of owner.
		/// </summary>
		public OwnerType OwnerType { get; set; }

		/// <summary>
		/// Hashcode of property
		/// </summary>
        public string PropertyHashcode { get; set; }

		/// <summary>
		/// Actual Property.
		/// </summary>
		private Property _property;
		public Property Property 
		{
			get
			{
				return _property;
			}
			set
			{
				_property = value;
				// Storing the hashcode separately lets lookups such as GetPropertyValue match by
				// PropertyHashcode; a null property or one with an empty hashcode clears it
				// instead of keeping the previous one.
				if(_property != null && !string.IsNullOrEmpty(_property.Hashcode))
				{
					PropertyHashcode = _property.Hashcode;
				}
				else
				{
					PropertyHashcode = null;
				}
			}
		}
		
		/// <summary>
		/// Actual value.
		/// </summary>
		public bool ValueChanged { get; set; }
		private object _value;
		public object Value
		{
			get
			{
				return _value;
			}
			set
			{
				// ValueChanged is only ever set here, never cleared, so it stays true after the
				// first differing assignment even if the old value is later restored.
				if(!object.Equals(_value, value)) ValueChanged = true;
				_value = value;
			}
		}

		/// <summary>
		/// Constructor needed for LoadAll
		/// </summary>
		public PropertyValue(Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client)
		{
			// Each instance gets a fresh 32-character hex hashcode ("N" format drops the dashes);
			// the constructor arguments are not used.
			Hashcode = Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// Clone.
		/// </summary>
		/// <param name="clone"></param>
		public void Clone(ref PropertyValue clone, bool copyValue = true)
		{
			// Hashcode and the stored/loaded flags are not copied, so the clone keeps its own
			// identity.
			clone.OwnerHashcode = this.OwnerHashcode;
			clone.OwnerType = this.OwnerType;
			clone.Property = this.Property;
			if(copyValue) clone.Value = this.Value;
		}
		#region IStorable implementation
		public string Identification { get { return "PropertyValue"; } }
		public string Hashcode { get; set; }
		public bool IsStored { get; set; }
		public bool IsLoaded { get; set; }
		public bool HasChanged { get; set; }
		public bool IsDeleted { get; set; }
		public DateTime Created { get; set; }
		public DateTime Changed { get; set; }
		public string CreatedByHashcode { get; set; }
		public string LastModifiedByHashcode { get; set;}
		public void Load() {}
		public void Store() {}
		public void Update() {}
		public void Delete() {}
		#endregion
		#region Static methods
		/// <summary>
		/// Updates list of propertyValueHolder.PropertyValues with a list of PropertyValues. The list of PropertyValues should contain ALL the owned PropertyValues!
		/// </summary>
		/// <param name="propertyValues"></param>
		/// <param name="propertyValueHolder"></param>
		public static void SavePropertyValues(List<PropertyValue> propertyValues, IPropertyValueHolder propertyValueHolder)
		{
			if(propertyValues != null)
			{
				// from client
				var additionalPropertyValues = new List<PropertyValue>();
				foreach(var propertyValue in propertyValues)
				{
					// from db
					var existingPropertyValue = propertyValueHolder.PropertyValues.Where(pv => pv.Property.Hashcode == propertyValue.Property.Hashcode).FirstOrDefault();
					
					
					if(existingPropertyValue != null)
					{
						// This is a reference comparison on boxed objects, so equal boxed values
						// such as two separate 5s still count as different and are reassigned.
						if(propertyValue.Value != existingPropertyValue.Value) 
						{
							existingPropertyValue.Value = propertyValue.Value;
							// Only already stored values are flagged as changed; unstored ones are
							// saved as new anyway.
							if(existingPropertyValue.IsStored) existingPropertyValue.HasChanged = true;
						}
					}
					else
					{
						// Values with no existing match are marked as loaded but not stored, so
						// the holder treats them as new records.
						propertyValue.IsLoaded = true;
						propertyValue.IsStored = false;
						propertyValue.HasChanged = false;
						additionalPropertyValues.Add(propertyValue);
					}
				}

				if(additionalPropertyValues.Count > 0) propertyValueHolder.PropertyValues.AddRange(additionalPropertyValues);
			}
		}

		/// <summary>
		/// Augments the PropertyValues of ArticleSummary AND ArticleInstances with the PropertyValues of the Property of the PropertyGroup of the AssignedGenericPropertyGroups
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="summary"></param>
		/// <param name="ownerType"></param>
		/// <param name="ownerTypeType"></param>
		public static void AugmentPropertyValuesForArticleSummary(DataCollection dataCollection, ArticleSummary summary, OwnerType ownerType, int ownerTypeType)
		{
			// Passing -1 as the person variation skips that filter, and properties for both
			// summaries and instances are gathered into one list.
			var latestProperties = PropertyValue.GetLatestProperties(dataCollection, OwnerType.ArticleSummary, ownerTypeType, -1);
			latestProperties.AddRange(PropertyValue.GetLatestProperties(dataCollection, OwnerType.ArticleInstance, ownerTypeType, -1));
			PropertyValue.AugmentPropertyValuesForArticleSummary(dataCollection, new List<ArticleSummary>(){ summary }, ownerType, latestProperties);
		}
		
		/// <summary>
		/// Augments the PropertyValues of ArticleSummary AND ArticleInstances with the PropertyValues of the Property of the PropertyGroup of the AssignedGenericPropertyGroups
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="summaries"></param>
		/// <param name="ownerType"></param>
		/// <param name="latestProperties"></param>
		public static void AugmentPropertyValuesForArticleSummary(DataCollection dataCollection, List<ArticleSummary> summaries, OwnerType ownerType, List<Property> latestProperties)
		{
			var hashcodes = new List<string>();
			foreach(var summary in summaries)
			{
				hashcodes.AddRange(summary.ArticleInstances.Select(a => a.Hashcode));
				hashcodes.Add(summary.Hashcode);
			}
			
			var propertyValues = PropertyValueHolder.BulkLoadPropertyValues(dataCollection.Configuration, dataCollection.Client, hashcodes);
			var lookup = propertyValues.ToLookup(pv => pv.OwnerHashcode);
			
			foreach(var summary in summaries)
			{
				// The lookup returns an empty sequence for a missing key, so a summary with no
				// stored values gets an empty list.
				summary.PropertyValues = lookup[summary.Hashcode].ToList();
				foreach(var article in summary.ArticleInstances)
				{
					if(lookup.Contains(article.Hashcode))
					{
						article.PropertyValues = lookup[article.Hashcode].ToList();
					}
					else
					{
						article.PropertyValues = new List<PropertyValue>();
					}
					// Missing properties are added before cleanup, so the cleanup only drops
					// values whose property is no longer among the latest ones.
					PropertyValue.AugmentPropertyValuesForPropertyValueHolder(dataCollection, article, ownerType, latestProperties);
					var propertyValuesToShow = PropertyValue.CleanUpDeletedProperties(article, latestProperties);
					if(article.Summary.ArticleGroup != null && article.Summary.ArticleGroup.AssignedGenericPropertyGroups.Count > 0)
					{
						// When the article group has assigned groups, only values whose property
						// group is assigned are kept; otherwise all remaining values are shown.
						article.PropertyValues = propertyValuesToShow.Where(p => article.Summary.ArticleGroup.AssignedGenericPropertyGroups.Contains(p.Property.PropertyGroup)).ToList();
					}
					else
					{
						article.PropertyValues = propertyValuesToShow;
					}
				}
			}
		}
		
		/// <summary>
		/// Adds PropertyValues to the PropertyValues of a PropertyValueHolder based on latestProperties
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="propertyValueHolder"></param>
		/// <param name="ownerType"></param>
		/// <param name="latestProperties"></param>
		public static void AugmentPropertyValuesForPropertyValueHolder(DataCollection dataCollection, IPropertyValueHolder propertyValueHolder, OwnerType ownerType, List<Property> latestProperties)
		{
			var hashcodes = latestProperties.Select(lp => lp.Hashcode).ToList();
			// Values without a Property are ignored here, so a value for the same property is
			// never added twice.
			var existingPropertyHashcodes = propertyValueHolder.PropertyValues.Where(pv => pv.Property != null).Select(pv => pv.Property.Hashcode).ToList();
			var notExistingPropertyHashcode = hashcodes.Where(lph => !existingPropertyHashcodes.Contains(lph)).ToList();
			
			var additionalLatestProperties = latestProperties.Where(lp => notExistingPropertyHashcode.Contains(lp.Hashcode)).ToList();
			foreach(var lp in additionalLatestProperties)
			{
				// New values have a null Value and are not stored yet.
				var pv = new PropertyValue(dataCollection.Configuration, dataCollection.Client);
				pv.Property = lp;
				pv.OwnerHashcode = propertyValueHolder.Hashcode;
				pv.OwnerType = ownerType;
				propertyValueHolder.PropertyValues.Add(pv);
			}
		}
		
		/// <summary>
		/// Clones passed list of PropertyValues [propertyValues].
		/// </summary>
		/// <param name="propertyValues"></param>
		public static List<PropertyValue> GetPropertyValuesToShow(DataCollection dataCollection, List<PropertyValue> propertyValues)
		{
			var clonedPropertyValues = new List<PropertyValue>();
			
			var pvs = new List<PropertyValue>();
			// Copying into a separate list means later changes to the input list do not affect the
			// loop.
			pvs.AddRange(propertyValues);
			
			foreach(var pv in pvs)
			{
				var clone = new PropertyValue(dataCollection.Configuration, dataCollection.Client);
				pv.Clone(ref clone);
				clonedPropertyValues.Add(clone);
				// The sort runs again on every pass, so the list is ordered by group name and then
				// property name when it is returned; a null group name sorts first.
				clonedPropertyValues = clonedPropertyValues.OrderBy(cpv => cpv.Property.PropertyGroup?.Name).ThenBy(cpv => cpv.Property.Name).ToList();
			}
			return clonedPropertyValues; 
		}
		
		/// <summary>
		/// Gets all 'latest' Properties based on OwnerType, OwnerTypeType and PersonVariation.
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="ownerType"></param>
		/// <param name="ownerTypeType"></param>
		/// <param name="personVariation"></param>
		/// <returns></returns>
		public static List<Property> GetLatestProperties(DataCollection dataCollection, OwnerType ownerType, int ownerTypeType, int personVariation)
		{
			var latestProperties = dataCollection.Properties.Where(p => p.IsOwnerTypeExtension && p.OwnerType == ownerType).ToList();
			
			if(ownerTypeType > -1) 
			{
				// This replaces the extension-only result: it keeps properties for the owner type
				// whose OwnerTypeType matches or is -1, which means any.
				latestProperties = dataCollection.Properties.Where(p => (p.OwnerTypeType == ownerTypeType || p.OwnerTypeType == -1) && p.OwnerType == ownerType).ToList();
			}
			if(personVariation > -1) 
			{	
				// This replaces any earlier filter and ignores the owner type, keeping only
				// properties for that person variation.
				latestProperties = dataCollection.Properties.Where(p => p.PersonVariation != null && p.PersonVariation.NumericValue == personVariation).ToList();
			}
			
			return latestProperties;
		}
		
		/// <summary>
		/// Removes PropertyValues that are not in LatestProperties
		/// </summary>
		/// <param name="propertyValueHolder"></param>
		/// <param name="latestProperties"></param>
		/// <returns></returns>
		public static List<PropertyValue> CleanUpDeletedProperties(IPropertyValueHolder propertyValueHolder, List<Property> latestProperties)
		{		
			var existingProperties = propertyValueHolder.PropertyValues.Select(pv => pv.Property).ToList();
			// Contains compares Property instances with their default equality, so an equal
			// definition held as another object still counts as deleted.
			var deletedProperties = existingProperties.Where(lp => !latestProperties.Contains(lp)).ToList();
			
			return propertyValueHolder.PropertyValues.Where(p => !deletedProperties.Contains(p.Property)).ToList();
		}
		
		/// <summary>
		/// Tries to retrieve a PropertyValue instance with passed property
		/// </summary>
		/// <param name="propertyValues"></param>
		/// <param name="property"></param>
		/// <returns></returns>
		public static PropertyValue GetPropertyValue(List<PropertyValue> propertyValues, Property property)
		{
			// Returns null when there is no match; property must not be null.
			return propertyValues.FirstOrDefault(pv => pv.PropertyHashcode == property.Hashcode);
		}
		
		/// <summary>
		/// Tries to retrieve a PropertyValue instance from passed list of PropertyValues and returns its Value.
		/// </summary>
		/// <param name="propertyValues"></param>
		/// <param name="property"></param>
		/// <returns></returns>
		public static object GetPropertyValueValue(List<PropertyValue> propertyValues, Property property)
		{
			object value = null;
			var propertyValue = propertyValues.FirstOrDefault(pv => pv.PropertyHashcode == property.Hashcode);

			if(propertyValue != null)
				value = propertyValue.Value;

			return value;
		}
		
		/// <summary>
		/// Based on PropertyType passed, convert the given value and return the corresponding database values.
		/// </summary>
		/// <param name="propertyType"></param>
		/// <param name="value"></param>
		/// <param name="databaseValueInteger"></param>
		/// <param name="databaseValueDecimal"></param>
		/// <param name="databaseValueText"></param>
		public static void SetDatabaseValuesFromObjectValue(PropertyType propertyType, object value, out int? databaseValueInteger, out decimal? databaseValueDecimal, out string databaseValueText)
		{			
			databaseValueInteger = null;
			databaseValueDecimal = null;
			databaseValueText = null;
			
			if(propertyType != null && value != null)
			{
				int resultInteger;
				decimal resultDecimal;
				if(propertyType == PropertyType.Bool) 
				{
					// A Bool is stored as 1 or 0 in the integer column; value must really be a
					// bool or the cast throws.
					databaseValueInteger = (((bool)value) == true) ? 1 : 0;
				}
				else if(propertyType == PropertyType.YesNo) 
				{
					databaseValueInteger = Convert.ToInt32(value);
				}
				else if(propertyType == PropertyType.Integer && int.TryParse(value.ToString(), out resultInteger)) 
				{
					databaseValueInteger = resultInteger;
				}
				else if(propertyType == PropertyType.Decimal && decimal.TryParse(value.ToString(), out resultDecimal)) 
				{
					databaseValueDecimal = resultDecimal;
				}
				else if(propertyType == PropertyType.Text || propertyType == PropertyType.TextArea) 
				{
					databaseValueText = Convert.ToString(value);
				}
				else // a single attached image in txt format
				{
					databaseValueText = Convert.ToString(value);
				}
			}
		}
		
		/// <summary>
		/// Returns the object value from the passed database values.
		/// </summary>
		/// <param name="propertyType"></param>
		/// <param name="databaseValueInteger"></param>
		/// <param name="databaseValueDecimal"></param>
		/// <param name="databaseValueText"></param>
		/// <returns></returns>
		public static object GetObjectValueFromDatabaseValues(PropertyType propertyType, int? databaseValueInteger, decimal? databaseValueDecimal, string databaseValueText)
		{
			object objectValue = null;
			
			if(propertyType != null)
			{
				if(propertyType == PropertyType.Bool) 
				{
					// A null integer reads as false.
					objectValue = (databaseValueInteger ?? 0) == 1;
				}
				else if(propertyType == PropertyType.YesNo) 
				{
					objectValue = databaseValueInteger;
				}
				else if(propertyType == PropertyType.Integer) 
				{
					objectValue = databaseValueInteger;
				}
				else if(propertyType == PropertyType.Decimal) 
				{
					objectValue = databaseValueDecimal;
				}
				else if(propertyType == PropertyType.Text || propertyType == PropertyType.TextArea) 
				{
					objectValue = databaseValueText;
				}
				else // a single attached image in txt format
				{
					objectValue = databaseValueText;
				}
			}
			
			return objectValue;
		}
		
		/// <summary>
		/// Returns the passed value as string based on the passed PropertyType.
		/// </summary>
		/// <param name="propertyType"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string GetValueAsString(PropertyType propertyType, object value)
		{
			string sValue = string.Empty;
			
			try
			{
				if(propertyType != null && value != null)
				{
					if(propertyType == PropertyType.Bool) 
					{
						// Check mark for true, cross for false.
						sValue = (bool)value ? "\u2713" : "\u2717";
					}
					else if(propertyType == PropertyType.YesNo && Configuration.Instance != null && Convert.ToInt32(value) >= 0) 
					{
						sValue = YesNoStatus.GetYesNoStatus(Configuration.Instance, Convert.ToInt32(value)).DisplayName;
					}
					else if(propertyType == PropertyType.Integer) 
					{
						sValue = Convert.ToInt32(value).ToString();
					}
					else if(propertyType == PropertyType.Decimal) 
					{
						// Two decimals with group separators in the current culture, for example
						// 1234.5 becomes "1,234.50".
						sValue = Convert.ToDecimal(value).ToString("N2");
					}
					else if(propertyType == PropertyType.Text || propertyType == PropertyType.TextArea) 
					{
						sValue = Convert.ToString(value);
					}
					else // a single attached image in txt format
					{
						sValue = Convert.ToString(value);
					}
				}
			}
			catch(Exception ex)
			{
				if(Configuration.Instance != null)
				{
					new IxriNo.DataWarehouse.Controller.ExceptionLog(ex.ToString(), Configuration.Instance.LogPath);
				}
			}
			
			return sValue;
		}
		
		public static void AugmentPropertyValues(DataCollection dataCollection)
		{
			// Not used further below; every summary is processed whatever its article type.
			var articles = dataCollection.ArticleInstances.Where(article => article.Summary.ArticleType == ArticleType.Rental).ToList();
			
			var summaries = dataCollection.ArticleSummaries.ToList();
		
			List<PropertyValue> retValuesTmp = new List<PropertyValue>();
			foreach (ArticleSummary summary in summaries) 
			{
				AugmentPropertyValuesForArticleSummary(dataCollection, summary, OwnerType.ArticleInstance, ArticleType.Rental.NumericValue);
				foreach (var articleinstance in summary.ArticleInstances)
				{
					retValuesTmp.AddRange(articleinstance.PropertyValues.ToList());
				}
			}
			// All instance values are saved at once, including the newly added unstored ones.
			PropertyValueHolder.BulkSavePropertyValues(dataCollection.Client, retValuesTmp);
		}
		
		public static void CleanUpPropertyValues(DataCollection dataCollection)
		{
			dataCollection.Client.QueueDbStoredProcCommand("SYS_PROPERTY_VALUE_CLEAN_UP", cmd => cmd.ExecuteNonQuery());
		}
		#endregion
	}
}
