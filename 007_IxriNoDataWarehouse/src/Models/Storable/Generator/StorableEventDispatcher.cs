using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing;

namespace IxriNo.DataWarehouse.Models.Storable.Generator
{
    public class StorableEventDispatcher
    {
		static List<DispatcherEntry> _storableEventDispatcherEntries = new List<DispatcherEntry>();
				
		private class DispatcherEntry
		{
        	public Type Type;
			public EventType EventType;
        	public Action<object, StorableEventArgs> Callback;
			/// <summary>
			/// Because Filter runs on the calling thread, it must not touch UI objects.
			/// </summary>
			public Func<object, bool> Filter; // Filter is not executed on the UI Thread
		}
		public static Dispatcher Dispatcher { get; set; }

		/// <summary>
		/// Registers a type and a callback that will be invoked when the event type is triggered for the passed type.
		/// </summary>
		/// <param name="t">Type for which to register</param>
		/// <param name="eventType">Event type for which callback is invoked</param>
		/// <param name="callback">Calledback action.</param>
		public static void RegisterStorableEventCallback(Type t, EventType eventType, Action<object, StorableEventArgs> callback, Func<object, bool> filter = null)
		{
			_storableEventDispatcherEntries.Add(new DispatcherEntry{ Type = t, EventType = eventType, Callback = callback, Filter = filter });
		}

		/// <summary>
		/// Unregisters a type and remvoes a callback for this type.
		/// </summary>
		/// <param name="t">Type to unregister</param>
		/// <param name="eventType">Event type for which the callback no longer is invoked</param>
		/// <param name="callback">Callback to remove.</param>
		public static void UnregisterStorableEventCallback(Type t, EventType eventType, Action<object, StorableEventArgs> callback)
		{
			// Delegates are compared by value equality, so passing an equivalent delegate to the
			// same method and target removes the entry.
			_storableEventDispatcherEntries.RemoveAll(entry => entry.Type == t && entry.EventType == eventType && (Delegate)entry.Callback == (Delegate)callback);
		}

		/// <summary>
		/// Invokes all callbacks registered for the type of the passed storable that subscribed to the event type.
		/// </summary>
		/// <param name="sender">Sender of the StorableEventArgs.</param>
		/// <param name="storable">Storable to which the event is related.</param>
		/// <param name="eventType">Event type.</param>
		public static void Invoke(object sender, object storable, EventType eventType)
		{
			if(storable == null) return;

			// Iterates over a snapshot, so callbacks that register or unregister do not break the
			// loop. Only the exact runtime type matches, so derived types are not dispatched.
			var entriesForType = _storableEventDispatcherEntries.ToList().Where(entry => entry.Type == storable.GetType() && entry.EventType == eventType);

			foreach(var entry in entriesForType)
			{
				try
				{
					// The try block only catches exceptions from the filter or from queuing; an
					// exception thrown by the callback happens later on the UI thread.
					if(entry.Filter == null || entry.Filter(storable))
					{
						Action a = () => {
							entry.Callback(sender, new StorableEventArgs { Storable = storable, EventType = eventType });
						};
						// Dispatcher must be set before any event fires, or this throws and the
						// exception is only logged.
						Dispatcher.BeginInvoke(a);
					}
				}
				catch(Exception ex)
				{
					ex.Log();
				}
			}
		}
    }
}
