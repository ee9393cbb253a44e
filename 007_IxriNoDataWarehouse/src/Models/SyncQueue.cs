/*
 * A queue shared between threads. `Enqueue` adds an item and wakes one thread blocked in
 * `Dequeue`, and `Dequeue` blocks while the queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace IxriNo.DataWarehouse.Models
{
    public class SyncQueue<T>
    {
        private Queue<T> _q = new Queue<T>();
        public void Enqueue(T tItem)
        {
            lock (this)
            {
                _q.Enqueue(tItem);
                Monitor.Pulse(this);
            }
        }

        public T Dequeue()
        {
            lock (this)
            {
                // The loop checks the count again after each wake-up, so a thread that wakes to an
                // empty queue waits again instead of dequeuing.
                while (_q.Count == 0)
                    Monitor.Wait(this);
                return _q.Dequeue();
            }
        }
        public int Count => _q.Count;
        public bool Contains(T item)
        {
            return _q.Contains(item);
        }
    }
}
