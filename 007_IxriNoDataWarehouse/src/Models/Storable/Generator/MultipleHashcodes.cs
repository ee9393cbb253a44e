/*
 * Keeps a list of T objects and a comma-joined string of their hashcodes in step, rebuilding
 * whichever side is stale. Setting the string only marks the list stale. The list is rebuilt
 * lazily on the next GetObjectList call by looking each hashcode up in the current identity map
 * for T. Setting the list rewrites the string at once and marks the named property dirty on the
 * owning GenericBase.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Storable.Generator
{
	public class MultipleHashcodes<T>
	{
		/// <summary>
		/// True when the string has taken a new value since the list was last built; it also stays
		/// true when a rebuild has to be skipped.
		/// </summary>
		private bool _hashcodesChanged;
		
		private string _commaSeparatedHashcodes;
		public string CommaSeparatedHashcodes
		{ 
			get
			{
				return _commaSeparatedHashcodes;
			} 
			set
			{
				if(_commaSeparatedHashcodes != value)
				{
					_hashcodesChanged = true;
				}
				_commaSeparatedHashcodes = value;
			}
		}
		
		private List<T> ObjectList { get; set; }
		
		/// <summary>
		/// Retrieves ObjectList by using CommaSeparatedHashcodes and the identity map
		/// </summary>
		/// <returns></returns>
		public List<T> GetObjectList()
		{
			if(_hashcodesChanged)
			{
				RecreateObjectList();
			}
			return ObjectList;
		}
		
		/// <summary>
		/// Sets ObjectList and recreates the comma separated hashcodes
		/// </summary>
		/// <param name="objectList"></param>
		public void SetObjectList(List<T> objectList)
		{
			ObjectList = objectList;
			// The flag is cleared first because the list handed in is now the source of truth, and
			// any earlier string change must not overwrite it.
			_hashcodesChanged = false;
			RecreateCommaSeparatedHashcodes();
		}
		
		/// <summary>
		/// Sets ObjectList and recreates the comma separated hashcodes
		/// </summary>
		/// <param name="selectedItems"></param>
		public void SetObjectList(System.Collections.IEnumerable selectedItems)
		{
			this.SetObjectList(selectedItems.Cast<T>().ToList());
		}
		
		private GenericBase _genericBase;
		private string _propertyName;
		
		public MultipleHashcodes(GenericBase genericBase, string propertyName)
		{
			_genericBase = genericBase;
			_propertyName = propertyName;
		}
		
		private void RecreateObjectList()
		{
			if(DataCollection.CurrentInstance == null)
			{
				// Without a current DataCollection no hashcode can be resolved, so the flag stays
				// set and the next GetObjectList call retries.
				_hashcodesChanged = true;
				return;
			}
			var idMap = DataCollection.CurrentInstance.GenericStorableController.GetIdentityMap(typeof(T));
			if(idMap == null)
			{
				_hashcodesChanged = true;
				return;
			}
			ObjectList = new List<T>();
			// For example, "a,b" with only "a" in the map gives a one-item list; unknown hashcodes
			// are dropped silently.
			foreach(var hashcode in CommaSeparatedHashcodes.Split(','))
			{
				var storable = (T)idMap.Get(hashcode);
				if(storable != null)
				{
					ObjectList.Add(storable);
				}
			}
			
			_hashcodesChanged = false;
		}

		private void RecreateCommaSeparatedHashcodes()
		{
			// The string is rebuilt only when every item is an IStorableBase; otherwise the old
			// string and dirty state stay unchanged.
			if(ObjectList.All(o => o is IStorableBase))
			{
				// Writes the field rather than the property, so the list that was just set is not
				// marked stale again.
				_commaSeparatedHashcodes = string.Join(",", ObjectList.Cast<IStorableBase>().ToList().Select(o => o.Hashcode).ToList());
				_genericBase.SetDirty(_propertyName, true);
			}
		}
	}
}
