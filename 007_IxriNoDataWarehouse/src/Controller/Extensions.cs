/*
 * Static extension helpers for the warehouse app. They cover lenient string and data-reader
 * conversions, collection and dictionary adds that skip duplicates or existing keys, recursive
 * walks over parent/child relations, WPF grid and image helpers, business-day date arithmetic, and
 * byte-level encoding, hashing and LZMA compression. Many methods forward to other controllers
 * (ReaderConversion, SelectionHelper, HolidayController, StoringProcessor, ExportFileController),
 * and state lives only within a call, such as the visited lists passed down the recursive walks.
 * BuildHierarchyFromFlatList links a flat list into HierarchyTree nodes whose Depth setter
 * cascades to descendants, so the roots are the nodes still at depth 0 afterwards. CompressLZMA
 * writes the header that DecompressLZMA reads back, and both return their input array unchanged
 * when they fail.
 */
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using SevenZip.Compression.LZMA;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Holds only static extension methods plus the nested HierarchyTree node type that the
    /// hierarchy helpers build and search.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Chooses how ItemAtInfiniteIndex treats an index outside the list: Loop wraps it around,
        /// Clamp pins it to the first or last element.
        /// </summary>
        public enum SearchType { Clamp, Loop }

        /// <summary>
        /// With Loop the double modulo maps negative indexes too: for a list of 3, index -1 gives
        /// ((-1 % 3) + 3) % 3 = 2 and index 4 gives 1. An empty list has no valid result: Loop
        /// divides by a zero Count and Clamp indexes position 0.
        /// </summary>
        public static T ItemAtInfiniteIndex<T>(this IList<T> listInput, int index, SearchType searchType = SearchType.Loop)
        {
            // simulate infinite loop
            if (searchType == SearchType.Loop)
                return listInput[((index % listInput.Count) + listInput.Count) % listInput.Count];
            // or just clamp to ends
            if (searchType == SearchType.Clamp)
            {
                // Clamp example for a list of 3: index -5 gives element 0, index 7 gives element
                // 2, and index 1 is returned as is.
                if (index < 0) return listInput[0];
                if (index > listInput.Count - 1) return listInput[listInput.Count - 1];
                return listInput[index];
            }

            // Reached only by a SearchType value outside the two declared ones, which gets plain
            // indexing with its usual out-of-range exception.
            return listInput[index];
        }

        /// <summary>
        /// Adds only when the key is non-null and absent, so an existing entry keeps its old value
        /// and the call returns false instead of throwing as Add would.
        /// </summary>
        public static bool TryAdd<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue item)
        {
            var wasAdded = false;

            if (key != null)
            {
                if (!dict.ContainsKey(key))
                {
                    dict.Add(key, item);
                    wasAdded = true;
                }
            }

            return wasAdded;
        }

        /// <summary>
        /// Uniqueness is decided by the storables' Hashcode, not by reference or Equals, using a
        /// linear scan over the whole collection for each call. A null item is never added and
        /// gives false.
        /// </summary>
        public static bool AddUnique<T>(this ICollection<T> listInput, T item) where T : IStorableBase
        {
            if ((item != null) && listInput.All(i => i.Hashcode != item.Hashcode))
            {
                listInput.Add(item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns one flag per input item in enumeration order, true where that item was added.
        /// Items is enumerated twice, once by Count() to size the array and once to add, so it must
        /// yield the same sequence both times. Null items gives an empty array.
        /// </summary>
        public static bool[] AddUniqueRange<T>(this ICollection<T> listInput, IEnumerable<T> items) where T : IStorableBase
        {
            var addList = new bool[0];
            if (items != null)
            {
                addList = new bool[items.Count()];
                // Starts at -1 because of the pre-increment below, so the first item writes slot
                // 0.
                var i = -1;
                foreach (var item in items)
                    addList[++i] = listInput.AddUnique(item);
            }
            return addList;
        }

        /// <summary>
        /// Same Hashcode rule as the generic AddUnique, for ISkill lists.
        /// </summary>
        public static bool AddUnique(this IList<ISkill> listInput, ISkill item)
        {
            if ((item != null) && listInput.All(i => i.Hashcode != item.Hashcode))
            {
                listInput.Add(item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lenient parse: null, empty or unparsable text gives 0 instead of an exception, so a real
        /// 0 and a failed parse look the same. TryParse uses the current culture.
        /// </summary>
        public static int ToInt(this string input)
        {
            int result = 0;
            int.TryParse(input, out result);
            return result;
        }

        /// <summary>
        /// Same lenient rule as ToInt: any failure gives 0. Decimal separators follow the current
        /// culture, so "1,5" and "1.5" parse differently under different cultures.
        /// </summary>
        public static decimal ToDecimal(this string input)
        {
            var result = new decimal();
            decimal.TryParse(input, out result);
            return result;
        }

        /// <summary>
        /// Same lenient rule: failure gives 0, parsed with the current culture.
        /// </summary>
        public static Single ToFloat(this string input)
        {
            Single result = 0;
            Single.TryParse(input, out result);
            return result;
        }

        // Reads a column of the current row by name, as ReaderConversion does.
        public static string ToString(this IDataReader reader, string key) => IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, key);

        public static int ToInt32(this IDataReader reader, string key) => IxriNo.Core.Storing.Controller.ReaderConversion.ToInt32(reader, key);

        public static long ToLong(this IDataReader reader, string key) => IxriNo.Core.Storing.Controller.ReaderConversion.ToLong(reader, key);

        public static decimal ToDecimal(this IDataReader reader, string key) => IxriNo.Core.Storing.Controller.ReaderConversion.ToDecimal(reader, key);

        public static double ToDouble(this IDataReader reader, string key) => IxriNo.Core.Storing.Controller.ReaderConversion.ToDouble(reader, key);

        public static float ToFloat(this IDataReader reader, string key) => IxriNo.Core.Storing.Controller.ReaderConversion.ToFloat(reader, key);

        public static bool ToBool(this IDataReader reader, string key) => IxriNo.Core.Storing.Controller.ReaderConversion.ToBool(reader, key);

        public static DateTime ToDateTime(this IDataReader reader, string key) => IxriNo.Core.Storing.Controller.ReaderConversion.ToDateTime(reader, key);

        public static DateTime? ToNullableDateTime(this IDataReader reader, string key) => IxriNo.Core.Storing.Controller.ReaderConversion.ToNullableDateTime(reader, key);

        public static byte[] ToByteArray(this IDataReader reader, string key) => IxriNo.Core.Storing.Controller.ReaderConversion.ToByteArray(reader, key);

        /// <summary>
        /// True when the member carries an attribute whose type is named attributeName, with or
        /// without the "Attribute" suffix. Matching by name lets callers test for attributes
        /// whose type they do not reference.
        /// </summary>
        public static bool AttributeIsDefined(this MemberInfo member, string attributeName)
        {
            // A null member or empty name is treated as no attribute instead of throwing.
            if (member == null || string.IsNullOrEmpty(attributeName))
                return false;

            // GetCustomAttributes(true) also returns attributes inherited from base members. Only
            // the short type name is compared, so attributes of the same name from different
            // namespaces all match; for example "Browsable" matches BrowsableAttribute.
            return member.GetCustomAttributes(true).Any(a => a.GetType().Name == attributeName || a.GetType().Name == attributeName + "Attribute");
        }

        //Add a TryGetValue wrapper to return the default value if not contained
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
        {
            // Check if dictionary is null
            if (dictionary == null)
                return defaultValue;

            // Check if key is null
            if (key == null)
                return defaultValue;

            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }

        // A Dictionary is both an IDictionary and an IReadOnlyDictionary; this overload keeps the
        // null-safe lookup above from being ambiguous with the framework's GetValueOrDefault.
        public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue))
        {
            // The cast makes this call resolve to the IDictionary overload above instead of back
            // to this method.
            return ((IDictionary<TKey, TValue>)dictionary).GetValueOrDefault(key, defaultValue);
        }

        /// <summary>
        /// Pre-order depth-first walk: runs action on obj, then recurses into every element c of
        /// list for which childsPredicate(obj, c) is true. The one tmpChildsInHierarchy list is
        /// shared by the whole walk, so each node is visited at most once. That stops cycles and
        /// also skips a node reachable through a second parent. A null obj or action does nothing.
        /// </summary>
        public static void SetPropertyRecursive<T>(this IEnumerable<T> list, T obj, Func<T, T, bool> childsPredicate, Action<T> action, List<T> tmpChildsInHierarchy = null)
        {
            if (tmpChildsInHierarchy == null) tmpChildsInHierarchy = new List<T>();
            if ((obj != null) && (action != null) && (!tmpChildsInHierarchy.Contains(obj)))
            {
                action?.Invoke(obj);
                tmpChildsInHierarchy.Add(obj);
                if ((list != null) && (childsPredicate != null))
                    foreach (var child in list.Where(c => childsPredicate(obj, c)))
                        list.SetPropertyRecursive(child, childsPredicate, action, tmpChildsInHierarchy);
            }
        }
        /// <summary>
        /// Collects the descendants of obj in list, where childsPredicate(parent, candidate) marks
        /// a direct child. The direct children of obj come first, followed by the descendants found
        /// under them. obj itself is not put in the visited list, so in a cycle it can show up as
        /// its own descendant; for A with child B and B with child A, the result for A is [B, A].
        /// </summary>
        public static List<T> GetChildsRecursive<T>(this IEnumerable<T> list, T obj, Func<T, T, bool> childsPredicate, List<T> tmpChildsInHierarchy = null)
        {
            if (tmpChildsInHierarchy == null) tmpChildsInHierarchy = new List<T>();
            var result = new List<T>();
            if ((obj != null) && (list != null) && (childsPredicate != null))
            {
                List<T> childsTemp = new List<T>();
                foreach (var child in list.Where(c => childsPredicate?.Invoke(obj, c) == true))
                    if (!tmpChildsInHierarchy.Contains(child))
                    {
                        result.Add(child);
                        tmpChildsInHierarchy.Add(child);
                        // Each recursive call gets a copy of the visited list, so ancestors still
                        // break cycles but nodes marked in one branch are not marked in sibling
                        // branches, and a node reachable by two paths is returned once per path.
                        childsTemp.AddRange(list.GetChildsRecursive(child, childsPredicate, tmpChildsInHierarchy.ToList()));
                    }
                // Grandchildren are appended only after all direct children, so results are
                // grouped by branch after the first level.
                result.AddRange(childsTemp);
            }
            return result;
        }

        /// <summary>
        /// Builds a forest from a flat list: each item becomes a node, and any node whose parent
        /// key, by any of the parentKeySelectors, equals another node's key becomes that node's
        /// child. Several selectors allow several kinds of parent link at once. TKey is compared by
        /// the lookup's default equality.
        /// </summary>
        public static List<HierarchyTree<TKey, T>> BuildHierarchyFromFlatList<TKey, T>(this IEnumerable<T> list,
            Func<T, TKey> keySelector,
            params Func<T, TKey>[] parentKeySelectors) where TKey : class
                                                       where T : IStorableBase
        {
            // Each node is given keySelector so its Children collection and Find can key nodes by
            // their item.
            var allNodes = list.Select(o => new HierarchyTree<TKey, T>(keySelector) { Item = o }).ToList();

            var lookups = new List<ILookup<TKey, HierarchyTree<TKey, T>>>();

            foreach (var parentKeySelector in parentKeySelectors)
            {
                // One lookup per parent selector groups all nodes by the parent key they point to,
                // so finding a node's children is a single lookup per selector.
                var lookup = allNodes.ToLookup(o => parentKeySelector(o.Item));
                lookups.Add(lookup);
            }

            foreach (var node in allNodes)
            {
                foreach (var lookup in lookups)
                {
                    // Children are the nodes whose parent key matches this node's own key.
                    // AddChild sets each child's Depth to this node's Depth + 1, and the Depth
                    // setter pushes the change down, so the final depths do not depend on which
                    // node is linked first.
                    node.AddChilds(lookup[keySelector(node.Item)].ToList());
                }
                // Parent is assigned per linking node, so a node listed under two parents keeps
                // the last one processed as its Parent.
                foreach (var child in node.Children)
                    child.Parent = node;
            }

            // Roots are the nodes never linked as a child, whose Depth stays at its initial 0.
            return allNodes.Where(o => o.Depth == 0).ToList();
        }

        /// <summary>
        /// Searches the roots in order and returns the first node whose key equals value, or null.
        /// Each root is searched with HierarchyTree.Find.
        /// </summary>
        public static HierarchyTree<TKey, T> FindInHierarchy<TKey, T>(this IEnumerable<HierarchyTree<TKey, T>> fullHierarchy, TKey value) where TKey : class
        {
            HierarchyTree<TKey, T> result = null;
            foreach (var node in fullHierarchy)
            {
                result = node.Find(value);
                if (result != null)
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the first node in depth-first pre-order, root by root, for which predicate is
        /// true, or null when none matches.
        /// </summary>
        public static HierarchyTree<TKey, T> RecursionFirstOrDefault<TKey, T>(this IEnumerable<HierarchyTree<TKey, T>> fullHierarchy, Func<HierarchyTree<TKey, T>, bool> predicate) where TKey : class
        {
            HierarchyTree<TKey, T> result = null;
            foreach (var node in fullHierarchy)
            {
                result = node.RecursionFirstOrDefault(predicate);
                if (result != null)
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the <see cref="DataGridRow"/> at <paramref name="rowIndex"/>.
        /// </summary>
        ///<remarks>Uses <see cref="ItemContainerGenerator"/>.ContainerFromIndex(rowIndex)
        /// as DataGridRow.
        /// As o is virtualized, can be null.</remarks>
        public static DataGridRow GetRowByIndex(DataGrid dataGrid, int rowIndex)
        {
            // Besides returning the row, this also changes the grid's selection to the item at
            // rowIndex.
            DataGridRow result = null;
            try
            {
                // With row virtualization a row that is off screen has no container yet, so this
                // can be null.
                result = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
                // Selection is cleared first, so afterwards at most the target item is selected.
                // An index past the end leaves the grid with nothing selected.
                dataGrid.SelectedItems.Clear();
                object item = null;
                if (rowIndex < dataGrid.Items.Count)
                    item = dataGrid.Items[rowIndex];

                dataGrid.SelectedItem = item;

                if (result == null && item != null)
                {
                    // Scrolling the item into view makes the grid create its container, so the
                    // second lookup can find the row that the first one missed.
                    dataGrid.ScrollIntoView(item);
                    result = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
                }

            }
            catch(Exception ex)
            {
                // Any failure is logged and the method returns whatever row it had found, possibly
                // null, so callers must check for null.
                ex.Log();
            }
            return result;
        }

        /// <summary>
        /// Membership test using the default equality of T; for example 3.In(1, 2, 3) is true.
        /// </summary>
        public static bool In<T>(this T obj, params T[] args)
        {
            return args.Contains(obj);
        }

        /// <summary>
        /// Comparison-aware variant for strings, for example
        /// "abc".In(StringComparison.OrdinalIgnoreCase, "ABC") is true.
        /// </summary>
        public static bool In(this string obj, StringComparison comp, params string[] args)
        {
            return args.Any(s => string.Equals(s, obj, comp));
        }

        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            // A null source gives false because the lifted comparison of a null int? with 0 is
            // false. A null toCheck makes IndexOf throw ArgumentNullException.
            return source?.IndexOf(toCheck, comp) >= 0;
        }

        /// <summary>
        /// Wraps one storable in a new StorableDictionary, which is left empty when obj is null.
        /// </summary>
        public static StorableDictionary<T> SingleObjectToStorableDictionary<T>(this T obj) where T :class, IStorableBase
        {
            var list = new StorableDictionary<T>();
            if ( obj != null)
                list.Add(obj);
            return list;
        }

        /// <summary>
        /// Wraps one object in a new list, which is empty when obj is null.
        /// </summary>
        public static List<T> SingleObjectToList<T>(this T obj)
        {
            var list = new List<T>();
            if ( obj != null)
                list.Add(obj);
            return list;
        }

        /// <summary>
        /// Shallow copy of any object: a new instance of the same class whose fields hold the
        /// same values and references as the source. Callers replace what the copy must not share
        /// (e.g. a protocol's article list). Null gives null.
        /// </summary>
        public static object CloneObject(this object obj)
        {
            // MemberwiseClone is protected on object, so it is reached through reflection with
            // NonPublic and Instance binding flags.
            return obj == null ? null : typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(obj, null);
        }

        /// <summary>
        /// Matching is done by the Wildcard type built from toCheck and the given regex options.
        /// </summary>
        public static bool WildcardContains(this string source, string toCheck, RegexOptions options)
        {
            var wildcard = new Wildcard(toCheck,options);
            return wildcard.IsMatch(source);
        }

        /// <summary>
        /// Lazy and order-preserving: only the first element for each key is yielded, and later
        /// elements whose key is already in the set are skipped because HashSet.Add returns false
        /// for them.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var seenKeys = new HashSet<TKey>();
            foreach (var element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Splits an ascending int sequence into runs of consecutive values. For example [1, 2, 3,
        /// 5, 6, 6, 9] yields [1..3], [5..6] and [9]. An empty input yields nothing, and the input
        /// is enumerated several times (Any, First, Skip).
        /// </summary>
        public static IEnumerable<IEnumerable<int>> GroupConsecutive(this IEnumerable<int> list)
        {
            if (list.Any())
            {
                int count = 1;
                int startValue = list.First();
                int lastValue = startValue;

                foreach (int i in list.Skip(1))
                {
                    // A descending step throws, but lazily: the runs before it have already been
                    // yielded when the exception surfaces.
                    if (i < lastValue)
                    {
                        throw new ArgumentException("List is not sorted.");
                    }

                    if (i - lastValue == 1)
                    {
                        count++;
                    }
                    else
                    {
                        // A repeated value (difference 0) falls through here without ending the
                        // run, so duplicates merge into the current run instead of starting a new
                        // one.
                        if (i != lastValue)
                        {
                            yield return Enumerable.Range(startValue, count);
                            startValue = i;
                            count = 1;
                        }
                    }

                    lastValue = i;
                }

                // Emits the run still open when the input ends, which is why a one-element input
                // still yields one run.
                yield return Enumerable.Range(startValue, count);
            }
        }

        public static string FirstToLower(this string str)
        {
            // Lowercases only the first character, using the invariant culture; for example "Name"
            // gives "name". Null and empty strings are returned unchanged.
            return !string.IsNullOrEmpty(str) ? char.ToLowerInvariant(str[0]) + str.Substring(1) : str;
        }

        public static string GetTranslatedBool(this bool b)
        {
            // Translations are used only when the whole configuration chain exists, which avoids
            // null references before it is loaded.
            if (DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.Configuration != null && DataCollection.CurrentInstance.Configuration.TranslationCollection != null)
            {

                // The translation keys are the literal words "True" and "False".
                if (b)
                    return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("True");
                else
                    return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("False");
            }
            else
            {
                // Without a translation collection, bool.ToString gives "True" or "False".
                return b.ToString();
            }
        }

        /// <summary>
        /// Truncates to maxLength characters; for example "abcdef" with 3 gives "abc". Shorter
        /// strings and null come back unchanged. A negative maxLength on a non-null string makes
        /// Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public static string GetMaxLengthString(this string str, int maxLength)
        {
            if (str != null)
            {
                if (str.Length > maxLength)
                {
                    return str.Substring(0, maxLength);
                }
            }
            return str;
        }

        /// <summary>
        /// These overloads only forward to SelectionHelper, passing null for every predicate the
        /// caller leaves out. The overloads differ by delegate return type (decimal quantity versus
        /// bool selection), so a lambda's return type picks the overload.
        /// </summary>
        public static List<SelectionHelper<T>> CreateSelectableObjectList<T>(this IEnumerable<T> inputContent, Func<T,String> displayNamePredicate = null)
        {
            return SelectionHelper<T>.CreateSelectableObjectList(inputContent, null, null, null, null,displayNamePredicate);
        }

        public static List<SelectionHelper<T>> CreateSelectableObjectList<T>(this IEnumerable<T> inputContent, Func<T, decimal> quantityPredicate, Func<T, String> displayNamePredicate = null)
        {
            return SelectionHelper<T>.CreateSelectableObjectList(inputContent, quantityPredicate, null, null, null, displayNamePredicate);
        }

        public static List<SelectionHelper<T>> CreateSelectableObjectList<T>(this IEnumerable<T> inputContent, Func<T, bool> isSelectedPredicate, Func<T, String> displayNamePredicate = null)
        {
            return SelectionHelper<T>.CreateSelectableObjectList(inputContent, null, isSelectedPredicate, null, null, displayNamePredicate);
        }

        public static List<SelectionHelper<T>> CreateSelectableObjectList<T>(this IEnumerable<T> inputContent, Func<T, bool> isSelectedPredicate, Func<T, bool> isSelectablePredicate, Func<T, bool> isPreselectedPredicate = null,Func<T,String> displayNamePredicate = null)
        {
            return SelectionHelper<T>.CreateSelectableObjectList(inputContent, null, isSelectedPredicate, isSelectablePredicate, isPreselectedPredicate, displayNamePredicate);
        }

        public static List<SelectionHelper<T>> CreateSelectableObjectList<T>(this IEnumerable<T> inputContent, Func<T,decimal> quantityPredicate, Func<T, bool> isSelectedPredicate, Func<T, bool> isSelectablePredicate, Func<T, bool> isPreselectedPredicate, Func<T, String> displayNamePredicate)
        {
            return SelectionHelper<T>.CreateSelectableObjectList(inputContent, quantityPredicate, isSelectedPredicate, isSelectablePredicate, isPreselectedPredicate, displayNamePredicate);
        }

        /// <summary>
        /// Two-type-parameter forms of the same forwarding, for SelectionHelper&lt;T1, T2&gt;.
        /// </summary>
        public static List<SelectionHelper<T1, T2>> CreateSelectableObjectList<T1, T2>(this IEnumerable<T1> inputContent, Func<T1, String> displayNamePredicate = null)
        {
            return SelectionHelper<T1, T2>.CreateSelectableObjectList(inputContent, null, null, null, null, displayNamePredicate);
        }

        public static List<SelectionHelper<T1, T2>> CreateSelectableObjectList<T1, T2>(this IEnumerable<T1> inputContent, Func<T1,decimal> quantityPredicate,Func<T1, String> displayNamePredicate = null)
        {
            return SelectionHelper<T1, T2>.CreateSelectableObjectList(inputContent, quantityPredicate, null, null, null, displayNamePredicate);
        }

        public static List<SelectionHelper<T1, T2>> CreateSelectableObjectList<T1, T2>(this IEnumerable<T1> inputContent, Func<T1, bool> isSelectedPredicate, Func<T1, String> displayNamePredicate = null)
        {
            return SelectionHelper<T1, T2>.CreateSelectableObjectList(inputContent, null, isSelectedPredicate, null, null, displayNamePredicate);
        }

        public static List<SelectionHelper<T1, T2>> CreateSelectableObjectList<T1, T2>(this IEnumerable<T1> inputContent, Func<T1, bool> isSelectedPredicate, Func<T1, bool> isSelectablePredicate = null, Func<T1, bool> isPreselectedPredicate = null, Func<T1, String> displayNamePredicate = null)
        {
            return SelectionHelper<T1, T2>.CreateSelectableObjectList(inputContent, null, isSelectedPredicate, isSelectablePredicate, isPreselectedPredicate, displayNamePredicate);
        }

        public static List<SelectionHelper<T1, T2>> CreateSelectableObjectList<T1, T2>(this IEnumerable<T1> inputContent, Func<T1,decimal> quantityPredicate, Func<T1, bool> isSelectedPredicate, Func<T1, bool> isSelectablePredicate, Func<T1, bool> isPreselectedPredicate, Func<T1, String> displayNamePredicate)
        {
            return SelectionHelper<T1, T2>.CreateSelectableObjectList(inputContent, quantityPredicate, isSelectedPredicate, isSelectablePredicate, isPreselectedPredicate, displayNamePredicate);
        }

        /// <summary>
        /// Moves date by the given number of working days, counting only Monday to Friday days that
        /// IsHoliday does not report. The start date itself is not counted; for example Friday + 1
        /// gives the next Monday when that Monday is not a holiday, and Monday - 1 gives the
        /// previous Friday. Days = 0 returns the date unchanged, even if it falls on a weekend or
        /// holiday.
        /// </summary>
        public static DateTime AddBusinessDays(this DateTime date, int days, List<Holiday> holidays = null, Country country = null, County county = null)
        {
            var result = date;

            // The sign of days sets the direction; the loop then counts days toward zero.
            bool increment = (days > 0);

            while ((increment && days > 0) || (!increment && days < 0))
            {
                // shift one day in the desired direction
                result = result.AddDays(increment ? 1 : -1);

                // check to see if new date falls on a weekend
                if (result.DayOfWeek < DayOfWeek.Saturday &&
                    result.DayOfWeek > DayOfWeek.Sunday &&
                    !result.IsHoliday(holidays, country, county))
                {
                    // If shifting forward, decrease remaining days 
                    //  If shifting backward, increase remaining days
                    if (increment)
                        days--;
                    else
                        days++;
                }
            }
            // The time of day is kept, because only AddDays is applied.
            return result;
        }

        /// <summary>
        /// HolidayController decides whether a holiday applies, using the given list, country,
        /// county and next-working-day flag; any match counts.
        /// </summary>
        public static bool IsHoliday(this DateTime date, IEnumerable<Holiday> holidays, Country country = null, County county = null, bool considerInNextWorkingDay = false)
        {
            return HolidayController.GetHolidaysAtDate(date, country, county, holidays, considerInNextWorkingDay).Count > 0;
        }

        /// <summary>
        /// Seconds are dropped and minutes round to the nearest half hour: 10:14 gives 10:00, 10:15
        /// and 10:44 give 10:30, 10:45 gives 11:00. The new DateTime has Kind Unspecified. At 23:45
        /// or later the result rolls into the next day.
        /// </summary>
        public static DateTime ToNearestHalfHour(this DateTime dateTime)
        {
            DateTime tempTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, 0, 0);
            if (dateTime.Minute >= 45)
            {
                tempTime = tempTime.AddMinutes(60);
            }
            else if (dateTime.Minute >= 15)
            {
                tempTime = tempTime.AddMinutes(30);
            }
            return tempTime;
        }

        /// <summary>
        /// A drawing image (e.g. a rendered graph) as WPF image source: written to memory as PNG
        /// and read back, frozen so any thread may show it.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapSource ToBitmapSource(this System.Drawing.Image image)
        {
            using (var stream = new MemoryStream())
            {
                // The image is written as PNG so the alpha channel is kept through the round trip.
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                var bitmap = new System.Windows.Media.Imaging.BitmapImage();
                bitmap.BeginInit();
                // OnLoad reads the whole stream during EndInit, so the bitmap stays usable after
                // the using block disposes the stream.
                bitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                // Freezing makes the bitmap read-only, so other threads can use it.
                bitmap.Freeze();
                return bitmap;
            }
        }

        /// <summary>
        /// Copies all four channels, alpha included, from the drawing color to a media color.
        /// </summary>
        public static System.Windows.Media.Color ToMediaColor(this System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Copies all four channels, alpha included, from the media color to a drawing color.
        /// </summary>
        public static System.Drawing.Color ToDrawingColor(this System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Alpha is dropped: R=255, G=128, B=0 gives "#FF8000" at any opacity.
        /// </summary>
        public static string ToHexString(this System.Drawing.Color c)
        {
            return string.Format("#{0}{1}{2}", c.R.ToString("X2"), c.G.ToString("X2"), c.B.ToString("X2"));
        }

        /// <summary>
        /// Same RGB-only hex format as the drawing color overload.
        /// </summary>
        public static string ToHexString(this System.Windows.Media.Color c)
        {
            return string.Format("#{0}{1}{2}", c.R.ToString("X2"), c.G.ToString("X2"), c.B.ToString("X2"));
        }

        /// <summary>
        /// The new collection keys each item by keySelector.
        /// </summary>
        public static ConcurrentDictionaryList<TKey, T> ToConcurrentDictionaryList<TKey, T>(this IEnumerable<T> enumerable, Func<T, TKey> keySelector) where T : class
        {
            var result = new ConcurrentDictionaryList<TKey, T>(keySelector);
            result.AddRange(enumerable);
            return result;
        }

        /// <summary>
        /// Strips every char that char.IsControl reports, including tab, CR and LF, so "a\tb" gives
        /// "ab". Null gives an empty string, not null.
        /// </summary>
        public static string RemoveControlCharacters(this string input)
        {
            if (input == null)
                return string.Empty;
            return new string(input.Where(c => !Char.IsControl(c)).ToArray());
        }

        /// <summary>
        /// Copies the sequence into a new StorableDictionary through its AddRange.
        /// </summary>
        public static StorableDictionary<T> ToStorableDictionary<T>(this IEnumerable<T> enumerable) where T : class, IStorableBase
        {
            var result = new StorableDictionary<T>();
            result.AddRange(enumerable);
            return result;
        }

        /// <summary>
        /// Copies the sequence into a new IndexedStorableDictionary through its AddRange.
        /// </summary>
        public static IndexedStorableDictionary<T> ToIndexedStorableDictionary<T>(this IEnumerable<T> enumerable) where T : class, IStorableBase, INotifyPropertyChanged, new()
        {
            var result = new IndexedStorableDictionary<T>();
            result.AddRange(enumerable);
            return result;
        }

        /// <summary>
        /// Runs action on each item, in the collection's own enumeration order.
        /// </summary>
        public static void ForEach<T1, T2>(this ConcurrentDictionaryList<T1, T2> dict, Action<T2> action) where T2 : class
        {
            foreach (var item in dict)
            {
                action(item);
            }
        }

        /// <summary>
        /// When some types of the assembly cannot be loaded, GetTypes throws
        /// ReflectionTypeLoadException. Its Types array has null in place of each failed type, so
        /// the filter keeps only the types that did load.
        /// </summary>
        public static IEnumerable<Type> GetLoadableTypes(this Assembly assembly)
        {
            if (assembly == null)
                throw new ArgumentNullException("assembly");
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>
        /// UTF-8 bytes are Base64-encoded, then each character is shifted up by its own index. For
        /// example "ab" gives Base64 "YWI=" and then "YXK@". Null passes through. DecryptPassword
        /// undoes exactly these steps.
        /// </summary>
        public static string EncryptPassword(this string password)
        {
            if (password == null)
                return null;
            var passwordChars = Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(password)).ToCharArray();
            for (int i = 0; i < passwordChars.Length; i++)
            {
                passwordChars[i] = (char)(passwordChars[i] + i);
            }
            return new string(passwordChars);
        }

        /// <summary>
        /// Shifts each character back down by its index and decodes the Base64 as UTF-8. Text that
        /// was not produced by EncryptPassword will usually make FromBase64String throw
        /// FormatException, which is not caught here.
        /// </summary>
        public static string DecryptPassword(this string encrypted)
        {
            if (encrypted == null)
                return null;
            var passwordChars = encrypted.ToCharArray();
            for (int i = 0; i < encrypted.Length; i++)
            {
                passwordChars[i] = (char)(encrypted[i] - i);
            }
            var passwordBytes = Convert.FromBase64String(new string(passwordChars));
            return UTF8Encoding.UTF8.GetString(passwordBytes);
        }

        /// <summary>
        /// Encodes the UTF-8 bytes as Base64; null and empty strings are returned unchanged.
        /// </summary>
        public static string ToBase64(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Empty or null input gives false and hands the input back. Any well-formed Base64 counts
        /// as success, even plain text such as "abcd" whose bytes are not UTF-8; those bytes decode
        /// with replacement characters.
        /// </summary>
        public static bool TryParseBase64(this string text, out string decodedText)
        {
            if (string.IsNullOrEmpty(text))
            {
                decodedText = text;
                return false;
            }

            try
            {
                var encodedDataAsBytes = Convert.FromBase64String(text);
                decodedText = Encoding.UTF8.GetString(encodedDataAsBytes);
                return true;
            }
            catch(Exception ex)
            {
                // Malformed input is logged together with the text, and decodedText becomes null.
                ex.Log(text);
                decodedText = null;
                return false;
            }
        }

        /// <summary>
        /// Wraps the text in the RTF block start and end markers, with a space after the start
        /// marker. When escape is true, ExportFileController escapes the text for RTF Unicode
        /// first.
        /// </summary>
        public static string GetFormattedRtfString(this string input, bool escape = true)
        {
            var result = input;

            if (escape)
                result = ExportFileController.GetRtfUnicodeEscapedString(result, true);

            return $"{RtfController.RtfBlockStart} {result}{RtfController.RtfBlockEnd}";
        }

        /// <summary>
        /// Stores, updates, deletes or loads the storable through the StoringProcessor.
        /// </summary>
        public static bool HandleStorable(this IStorableBase storable)
        {
            return StoringProcessor.HandleStorable(storable);
        }

        /// <summary>
        /// Collection form of HandleStorable, passed as one call to StoringProcessor.
        /// </summary>
        public static bool HandleStorable<T>(this IEnumerable<T> storables) where T : IStorableBase
        {
            return StoringProcessor.HandleStorable(storables);
        }

        /// <summary>
        /// Each run of text between invalid file-name characters is kept and the pieces are joined
        /// with "_", so every invalid char becomes one underscore, e.g. "a/b:c" gives "a_b_c". Null
        /// or empty gives an empty string.
        /// </summary>
        public static string ReplaceInvalidFileNameChars(this string input)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(input))
            {
                char[] invalidLetters = System.IO.Path.GetInvalidFileNameChars();
                result = string.Join("_", input.Split(invalidLetters));
            }
            return result;
        }

        /// <summary>
        /// Adds the items one by one, so a bound view sees each of them arrive.
        /// </summary>
        public static void AddRange<T>(this System.Collections.ObjectModel.ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Removes the items one by one, so a bound view sees each of them go.
        /// </summary>
        public static void RemoveAll<T>(this System.Collections.ObjectModel.ObservableCollection<T> collection, IEnumerable<T> items)
        {
            // The snapshot lets items be the collection itself or a view over it without changing
            // the sequence during removal. Items not in the collection are skipped by Remove.
            foreach (var item in items.ToList())
            {
                collection.Remove(item);
            }
        }

        /// <summary>
        /// Merges collection into source without overwriting: keys already in source keep their
        /// value. A null collection throws ArgumentNullException.
        /// </summary>
        public static void AddRange<T, S>(this Dictionary<T, S> source, Dictionary<T, S> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("Empty collection");
            }

            foreach (var item in collection)
            {
                if (!source.ContainsKey(item.Key))
                {
                    source.Add(item.Key, item.Value);
                }
            }
        }
        /// <summary>
        /// Returns the SHA-1 digest as 40 uppercase hex characters, two per byte.
        /// </summary>
        public static string GetHashSHA1(this byte[] data)
        {
            using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
            {
                var result = sha1.ComputeHash(data);
                return string.Concat(result.Select(x => x.ToString("X2")));
            }
        }

        /// <summary>
        /// Output layout is the 5-byte encoder property header, then the uncompressed length as 8
        /// bytes with the low byte first, then the compressed data. DecompressLZMA reads exactly
        /// this layout back. On any failure the error is logged, success is false and the input
        /// array itself is returned.
        /// </summary>
        public static byte[] CompressLZMA(this byte[] toCompress, out bool success)
        {
            success = true;
            try
            {
                var encoder = new SevenZip.Compression.LZMA.Encoder();
                using (var inStream = new MemoryStream(toCompress))
                {
                    using (var outStream = new MemoryStream())
                    {
                        encoder.WriteCoderProperties(outStream);
                        // The length is written byte by byte, low byte first, matching the
                        // BitConverter.ToInt64 read in DecompressLZMA on little-endian machines.
                        for (int i = 0; i < 8; i++)
                            outStream.WriteByte((Byte)(inStream.Length >> (8 * i)));
                        // The -1 sizes make the encoder read the input stream to its end.
                        encoder.Code(inStream, outStream, -1, -1, null);
                        return outStream.ToArray();
                    }
                }
            }
            catch(Exception ex)
            {
                ex.Log();
                ex.Log("Compression failed!");
                success = false;
                return toCompress;
            }
        }

        /// <summary>
        /// Reads the 5-byte property header and 8-byte length written by CompressLZMA, then decodes
        /// until that many bytes are produced. On failure the same input array is returned, so data
        /// that was never compressed comes back as is. debugHashcode appears only in the log
        /// message.
        /// </summary>
        public static byte[] DecompressLZMA(this byte[] toDecompress, string debugHashcode)
        {
            try
            {
                var decoder = new SevenZip.Compression.LZMA.Decoder();
                using (var inStream = new MemoryStream(toDecompress))
                {
                    using (var outStream = new MemoryStream())
                    {
                        byte[] properties2 = new byte[5];
                        inStream.Read(properties2, 0, 5);
                        var fileLengthBytes = new byte[8];
                        inStream.Read(fileLengthBytes, 0, 8);
                        long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);
                        decoder.SetDecoderProperties(properties2);
                        // The declared output length, not the input size, bounds the decoding; the
                        // full stream length is passed as the input size, header included.
                        decoder.Code(inStream, outStream, inStream.Length, fileLength, null);
                        return outStream.ToArray();
                    }
                }
            }
            catch(Exception ex) 
            {
                // OverflowException is not logged, but its input is still returned unchanged.
                if (!(ex is OverflowException))
                {
                    ex.Log();
                    ex.Log("Decompression failed! Data not compressed? Hashcode: " + debugHashcode);
                }
                return toDecompress;
            }
        }

        /// <summary>
        /// Skips null, so the list receives only real values.
        /// </summary>
        public static void AddIfNotNull<T>(this List<T> list, T value) where T : class
        {
            if (value != null)
            {
                list.Add(value);
            }
        }

        /// <summary>
        /// Groups values under a key: the first value for a key creates its list, and later values
        /// are appended to that list.
        /// </summary>
        public static void AddOrCreate<T1, T2>(this Dictionary<T1, List<T2>> dict, T1 key, T2 value)
        {
            List<T2> valueList;
            if (dict.TryGetValue(key, out valueList))
            {
                // look up succeeded, add to the existing list
                valueList.Add(value);
            }
            else
            {
                dict.Add(key, new List<T2>() { value });
            }
        }

        /// <summary>
        /// Node of a tree built by BuildHierarchyFromFlatList. Item is the wrapped object, Children
        /// are keyed by their items' keys, and Depth counts the levels from the root.
        /// </summary>
        public class HierarchyTree<TKey, T> where TKey : class
        {
            /// <summary>
            /// Kept so Find can compare this node's own key; Children uses the same selector for
            /// its keys.
            /// </summary>
            readonly Func<T, TKey> _keySelector;

            public HierarchyTree(Func<T, TKey> keySelector)
            {
                _keySelector = keySelector;
                // Children are keyed by the key of each child's Item, which is what lets Find look
                // up a direct child by key.
                Children = new ConcurrentDictionaryList<TKey, HierarchyTree<TKey, T>>(i => keySelector(i.Item));
            }

            /// <summary>
            /// Set by BuildHierarchyFromFlatList, not by AddChild, so nodes linked by hand through
            /// AddChild have no Parent.
            /// </summary>
            public HierarchyTree<TKey, T> Parent { get; set; }

            public T Item { get; set; }

            public ConcurrentDictionaryList<TKey, HierarchyTree<TKey, T>> Children { get; set; }

            int _depth;
            /// <summary>
            /// Setting Depth also sets every descendant's depth: for root 0 with a child and a
            /// grandchild, they become 1 and 2. This is why linking order does not matter when a
            /// tree is built.
            /// </summary>
            public int Depth
            {
                get
                {
                    return _depth;
                }
                set
                {
                    _depth = value;
                    var depth = _depth + 1;
                    foreach (var child in Children)
                    {
                        child.Depth = depth;
                    }
                }
            }

            public void AddChilds(List<HierarchyTree<TKey, T>> childs)
            {
                foreach (var child in childs)
                {
                    AddChild(child);
                }
            }

            /// <summary>
            /// Adds through the Children collection's AddUnique and then places the child, with its
            /// subtree, one level below this node.
            /// </summary>
            public void AddChild(HierarchyTree<TKey, T> child)
            {
                Children.AddUnique(child);
                child.Depth = Depth + 1;
            }

            /// <summary>
            /// Depth-first pre-order over all descendants; this node itself is not passed to
            /// action.
            /// </summary>
            public void RecursionLoopChilds(Action<HierarchyTree<TKey, T>> action)
            {
                foreach (var child in Children)
                {
                    action(child);
                    child.RecursionLoopChilds(action);
                }
            }
            
            /// <summary>
            /// Checks this node first, then each child subtree in order, and returns the first
            /// match or null.
            /// </summary>
            public HierarchyTree<TKey, T> RecursionFirstOrDefault(Func<HierarchyTree<TKey, T>, bool> predicate)
            {
                if (predicate( this))
                    return this;
                foreach (var child in Children)
                {
                    var found = child.RecursionFirstOrDefault(predicate);
                    if (found != null)
                        return found;
                }
                return null;
            }

            /// <summary>
            /// Checks this node's key, then a direct child lookup by key, and only then recurses
            /// through the child subtrees. The key test uses TKey's default equality.
            /// </summary>
            public HierarchyTree<TKey, T> Find(TKey value)
            {
                if (EqualityComparer<TKey>.Default.Equals(_keySelector(Item), value))
                    return this;
                var result = Children[value];

                if (result != null)
                    return result;

                foreach (var child in Children)
                {
                    var found = child.Find(value);
                    if (found != null)
                        return found;
                }
                return null;
            }

            public List<T> ItemsToFlatList()
            {
                // The capacity is only the initial guess of this node plus its direct children;
                // the list grows as deeper nodes are added.
                var result = new List<T>(Children.Count + 1);
                // The result lists this node's item first, then its descendants' items in
                // depth-first pre-order.
                result.Add(Item);
                RecursionLoopChilds((c) => { result.Add(c.Item); });
                return result;
            }
        }
    }
}
