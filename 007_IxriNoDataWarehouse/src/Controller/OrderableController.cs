using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// A collection of static methods to reorder orderable objects.
    /// </summary>
    public static class OrderableController
    {
        /// <summary>
        /// Generates a list of lists. The inner lists contain all successive objects.
        /// The order of the lists is embedded in the objects. 
        /// 
        /// When the object list consist of the following objects (with their order numbers):
        /// 
        /// A (0); B(1); C(2); D(4); E(6)
        /// 
        /// The resulting list consists of the these lists:
        /// 
        /// a = (A; B; C)
        /// b = (D)
        /// c = (E)
        /// 
        /// </summary>
        /// <param name="orderables">The list of all orderable Items.</param>
        /// <returns></returns>
        public static List<List<T>> GenerateSequentialBlocks<T>(this ICollection<T> orderables) where T : IOrderable
        {
            var result = new List<List<T>>();

            var block = new List<T>();

            // Orders are sorted first, so input order does not matter. Equal orders do not differ
            // by one, so a duplicate starts a new block.
            foreach (var o in orderables.OrderBy(p => p.Order))
            {
                // A new block starts whenever the gap is not exactly one, e.g. orders 2 and 4 land
                // in separate blocks.
                if (block.Count == 0 || block.Last().Order + 1 == o.Order)
                {
                    block.Add(o);
                }
                else
                {
                    result.Add(block);
                    block = new List<T>();
                    block.Add(o);
                }
            }

            // Empty input gives an empty result rather than one empty block.
            if (block.Count > 0)
            {
                result.Add(block);
            }

            return result;
        }

        /// <summary>
        /// Moves up the passed orderable (cannot be indiced lower than 0!)
        /// </summary>
        /// <param name="orderable">The Orderable to be moved.</param>
        public static void MoveUp<T>(this ICollection<T> orderables, T obj) where T : IOrderable
        {
            MoveUp(orderables, obj.SingleObjectToList());
        }

        /// <summary>
        /// Moves down the passed orderable.
        /// </summary>
        /// <param name="orderable">The Orderable to be moved.</param>
        public static void MoveDown<T>(this ICollection<T> orderables, T obj) where T : IOrderable
        {
            MoveDown(orderables, obj.SingleObjectToList());
        }

        /// <summary>
        /// Moves the whole block up (cannot be indiced lower than 0!)
        /// </summary>
        /// <param name="orderable">The Orderable to be moved.</param>
        public static void MoveUp<T>(this ICollection<T> orderables, ICollection<T> block) where T : IOrderable
        {
            if (block.Count > 0)
            {
                // The neighbour is the highest order below the block's lowest, so a gap in the
                // numbering is skipped over.
                var p = LastObjectBeforeBlock(orderables, block);

                if (p != null)
                {
                    foreach (var o in block)
                    {
                        // A member already at 0 stays at 0, so a block starting at 0 can end up
                        // with duplicate orders.
                        if (o.Order > 0)
                        {
                            o.Order--;
                        }
                    }

                    var max = block.Max(o => o.Order);

                    // The displaced neighbour goes directly behind the moved block, e.g. block 3,4
                    // with neighbour 2 becomes 2,3 with neighbour 4.
                    p.Order = max + 1;
                }
            }
        }

        /// <summary>
        /// Gets the last object in an order collection before a given block.
        /// </summary>
        /// <param name="orderables">The orderables.</param>
        /// <param name="block">The block.</param>
        /// <returns></returns>
        public static T LastObjectBeforeBlock<T>(this ICollection<T> orderables, ICollection<T> block) where T : IOrderable
        {
            var lowestMovingObject = block.OrderBy(p => (p).Order).FirstOrDefault();

            // Returns default when nothing lies below the block, and MoveUp then does nothing.
            return orderables.OrderByDescending(p => (p).Order).FirstOrDefault(p => (p).Order < (lowestMovingObject).Order);
        }

        /// <summary>
        /// Gets the first object after a given block.
        /// </summary>
        /// <param name="orderables">The orderables.</param>
        /// <param name="block">The block.</param>
        /// <returns></returns>
        public static T FirstObjectAfterBlock<T>(this ICollection<T> orderables, ICollection<T> block) where T : IOrderable
        {
            var highestMovingObject = block.OrderBy(p => (p).Order).LastOrDefault();

            // Returns default when nothing lies above the block, and MoveDown then does nothing.
            return orderables.OrderBy(p => (p).Order).FirstOrDefault(p => (p).Order > (highestMovingObject).Order);
        }

        /// <summary>
        /// Moves the whole block down.
        /// </summary>
        /// <param name="orderable">The ordables.</param>
        /// <param name="block">The block.</param>
        public static void MoveDown<T>(this ICollection<T> orderables, ICollection<T> block) where T : IOrderable
        {
            if (block.Count > 0)
            {
                var p = FirstObjectAfterBlock(orderables, block);

                if (p != null)
                {
                    foreach (var o in block)
                    {
                        // The cap is the neighbour's order, which lies above every block member,
                        // so each member moves down by one.
                        if (o.Order < p.Order)
                        {
                            o.Order++;
                        }
                    }

                    var min = block.Min(o => o.Order);

                    // The displaced neighbour goes directly in front of the moved block, e.g.
                    // block 3,4 with neighbour 5 becomes 4,5 with neighbour 3.
                    p.Order = min - 1;
                }
            }
        }

        /// <summary>
        /// Moves an object down to a given position.
        /// </summary>
        /// <param name="orderables"> The collection of order objects</param>
        /// <param name="obj">The order object to be moved</param>
        /// <param name="position">The position the object is supposed to move to.</param>
        public static void MoveToPosition<T>(ICollection<T> orderables, T obj, int position) where T : IOrderable
        {
            // This snapshot is taken before obj is given its new order, so it reflects the orders
            // at the time of the call.
            var objectCollection = orderables.Where(o => o.Order >= position).ToList();
            //Delete the moved object from the list
            objectCollection.Remove(obj);

            //Move it at the end of the object collection
            var max = 0;
            if (orderables.Count() > 0)
            {
                // Parking obj after the current maximum moves it clear of the range that is about
                // to shift.
                max = orderables.Max(o => o.Order) + 1;
            }
            obj.Order = max;

            if (objectCollection.Count > 0)
            {
                // MoveDown shifts the whole later group by one and pulls the object right after
                // it, here the parked obj, in front of the group.
                MoveDown(orderables, objectCollection);
            }
        }

        /// <summary>
        /// Cleans up the orderables. There will be no missing numbers and all orderables will have unique numbers.
        /// 
        /// The indexing is either 0 or 1 based.
        /// </summary>
        /// <param name="orderables">The orderables.</param>
        /// <param name="zeroBased">Set <c>True</c> for zero based indexing. Set <c>False</c> for one based indexing.</param>
        public static void CleanUpOrderNumbers<T>(this ICollection<T> orderables, bool zeroBased = true) where T : IOrderable
        {
            // OrderBy is deferred and runs once in the foreach below; it is a stable sort, so
            // items with equal orders keep their collection order when renumbered.
            var orderedCollection = orderables.OrderBy(o => o.Order);
            var n = 0;

            if (!zeroBased)
            {
                n++;
            }

            foreach (var o in orderedCollection)
            {
                // Items are numbered consecutively from 0, or from 1 when zeroBased is false, e.g.
                // 3,3,7 becomes 0,1,2.
                o.Order = n++;
            }
        }

        /// <summary>
        /// Adds the object at the desired position and moves the others that follow.
        /// </summary>
        /// <param name="orderables">The collection of orderable objects</param>
        /// <param name="newObject">The new object to be inserted in the collection</param>
        /// <param name="orderPosition">The position the new object is meant to be</param>
        public static void AddAtPosition<T>(this ICollection<T> orderables, T newObject, int orderPosition) where T : IOrderable
        {
            AddAtPosition(orderables, newObject.SingleObjectToList(), orderPosition);
        }

        /// <summary>
        /// Adds the objects at a given start position and pushes the objects right behind them.
        /// </summary>
        /// <param name="orderables">The orderables.</param>
        /// <param name="newObjects">The new objects.</param>
        /// <param name="startOrderPosition">The start order position.</param>
        public static void AddAtPosition<T>(this ICollection<T> orderables, ICollection<T> newObjects, int startOrderPosition)
            where T : IOrderable
        {
            // Items at or after the start position are captured before the new items are appended,
            // so the new items are never shifted themselves.
            var objectCollection = orderables.Where(o => o.Order >= startOrderPosition).ToList();

            foreach (var newObject in newObjects)
            {
                //Move it at the end of the object collection
                var max = 0;
                if (orderables.Count() > 0)
                {
                    // Each new item is appended after the current maximum, so the new items keep
                    // their order relative to each other.
                    max = orderables.Max(o => o.Order) + 1;
                }
                newObject.Order = max;
                orderables.Add(newObject);
            }

            if (objectCollection.Count > 0)
            {
                // Each pass moves the later group down one slot and pulls in the next appended
                // item, so n passes open n slots.
                for (int i = 0; i < newObjects.Count; i++)
                {
                    MoveDown(orderables, objectCollection);
                }
            }
        }
    }
}
