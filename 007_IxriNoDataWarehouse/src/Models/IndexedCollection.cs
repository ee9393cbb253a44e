using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models
{
  /// <summary>
  /// Keeps lookup indexes over a collection, keyed by property path. Indexes are only marked dirty
  /// when the collection or an element changes and are rebuilt the next time they are read.
  /// </summary>
  public class IndexedCollection<TCollection, TElement> : IDisposable
    where TCollection : ICollection<TElement>
  {
    /// <summary>
    /// Update index when object in collection raised CollectionsChanged
    /// </summary>
    private bool _isAssignableFromINotifyPropertyChanged = false;
    /// <summary>
    /// The Source Collection we make the index for
    /// </summary>
    public TCollection SourceCollection { get; private set; }

    /// <summary>
    /// The collection of Indizes. The string is the Property name of the element we searching for
    /// </summary>
    public Dictionary<string, CollectionIndex> Indizes { get; private set; }
    public IndexedCollection(TCollection collection)
    {
      SourceCollection = collection;

      // Only collections that raise change events invalidate the indexes by themselves; for other
      // collections the caller must call InvalidateIndizes.
      if (SourceCollection is INotifyCollectionChanged notifyCollection)
        notifyCollection.CollectionChanged += SourceCollection_CollectionChanged;

      Indizes = new Dictionary<string, CollectionIndex>();


      // We get the explicit implementation type param here
      if (typeof(INotifyPropertyChanged).IsAssignableFrom(typeof(TElement)))
      {
        _isAssignableFromINotifyPropertyChanged = true;
        using (var e = collection.GetEnumerator())
        {
          while (e.MoveNext())
            ((INotifyPropertyChanged)e.Current).PropertyChanged += AddedObject_PropertyChanged;
        }
      }
    }

    /// <summary>
    /// Finalizer removes the handlers in case Dispose was never called.
    /// </summary>
    ~IndexedCollection()
    {

      Dispose();
    }

    public void Dispose()
    {
      if (_isAssignableFromINotifyPropertyChanged)
      {
        using (var e = SourceCollection.GetEnumerator())
        {
          while (e.MoveNext())
            ((INotifyPropertyChanged)e.Current).PropertyChanged -= AddedObject_PropertyChanged;
        }
      }

      if (SourceCollection is INotifyCollectionChanged notifyCollection)
        notifyCollection.CollectionChanged -= SourceCollection_CollectionChanged;


    }


    private void SourceCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Only Add and Remove subscribe or unsubscribe items. Reset and Replace still invalidate all
      // indexes below but do not change subscriptions.
      if (_isAssignableFromINotifyPropertyChanged)
      {
        if (e.Action == NotifyCollectionChangedAction.Add)
          foreach (var item in e.NewItems)
            ((INotifyPropertyChanged)item).PropertyChanged += AddedObject_PropertyChanged;

        if (e.Action == NotifyCollectionChangedAction.Remove)
          foreach (var item in e.OldItems)
            ((INotifyPropertyChanged)item).PropertyChanged -= AddedObject_PropertyChanged;
      }

      InvalidateIndizes();
    }

    internal void AddedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only the index for the changed property is marked dirty; indexes on nested paths such as
      // "A.B" are only matched if the event reports that full name.
      // A null or empty name means all properties changed, so every index is marked dirty.
      if (string.IsNullOrEmpty(e.PropertyName))
      {
        InvalidateIndizes();
        return;
      }
      if (Indizes.ContainsKey(e.PropertyName))
        Indizes[e.PropertyName].IsDirty = true;
    }

    /// <summary>
    /// Call this function to force reindex
    /// </summary>
    public void InvalidateIndizes()
    {
      // Do not foreach the IndexedDictionary. InvalidateIndex can becalled from a worker thread and
      // modify the dictonary causes the GetEnumerator to throw IndexOutOfRangeException
      foreach (var indexData in Indizes.ToArray())
        indexData.Value.IsDirty = true;
    }


    /// <summary>
    /// Adds an Index specified by the property in expression
    /// ex: indexedCollection.AddIndex(o => o.Firstname)
    /// Use this feature only once per property. You need to call AddIndex only once or right after collection got initialized.
    /// </summary>
    public void AddIndex<TKey>(Expression<Func<TElement, TKey>> exp, Func<TElement, TKey> precompiledExpression = null)
    {
      // Calling this again for the same property replaces the existing index.
      var ic = new CollectionIndex<TKey, TElement>();
      ic.PropertyName = GetPropertyPath(exp);
      ic.Expression = precompiledExpression ?? exp.Compile();
      ic.IsDirty = true;
      Indizes[ic.PropertyName] = ic;
    }

    public void AddPrecompiledIndex<TKey>(string propertyPath, Func<TElement, TKey> precompiledExpression = null)
    {
      var ic = new CollectionIndex<TKey, TElement>();
      ic.PropertyName = propertyPath;
      ic.Expression = precompiledExpression;
      ic.IsDirty = true;
      Indizes[ic.PropertyName] = ic;
    }

    /// <summary>
    /// Removes an Index inside the collection
    /// </summary>
    public void RemoveIndex<TKey>(Expression<Func<TElement, TKey>> exp)
    {
      var propertyPath = GetPropertyPath(exp);
      if (Indizes.ContainsKey(propertyPath))
        Indizes.Remove(propertyPath);
    }

    #region SearchTypes

    /// <summary>
    /// The key type must match the type of the registered index; otherwise the cast in the overload
    /// below gives null and the search returns an empty result.
    /// </summary>
    public IEnumerable<TElement> GetIndexed<TKey, TSearch>(Expression<Func<TElement, TKey>> exp, TSearch value) where TSearch : class
    {
      var propertyPath = GetPropertyPath(exp);
      return GetIndexed(propertyPath, value);
    }


    /// <summary>
    /// Function to search by List of Types. 
    /// ex: IndexedCollection.GetIndexed("Currency",currencyTypeGermany)
    /// ex: IndexedCollection.GetIndexed("Type[0]",currencyTypeGermany)
    /// </summary>
    public IEnumerable<TElement> GetIndexed<TSearch>(string propertyName, TSearch value) where TSearch : class
    {
      // Without an index, the code logs a message and scans the collection, comparing by
      // reference.
      if (!Indizes.ContainsKey(propertyName))
      {
        ExceptionLog.Log($"Trying to get indexed property without index. Add index first: indexedCollection.AddIndex(o => o.{propertyName});");
        return SourceCollection.Where(e => e.GetPropertyByPath(propertyName) == value).ToList();
      }

      var indexed = Indizes[propertyName] as CollectionIndex<TSearch, TElement>;

      if (indexed == null)
        return Enumerable.Empty<TElement>();

      if (indexed.IsDirty || indexed.IndexData == null)
      {
        indexed.Rebuild(SourceCollection);
      }

      // Reading an index rebuilds it first if it is dirty or has never been built.
      return indexed.IndexData[value];
    }
    #endregion

    /// <summary>
    /// Walks the member chain from the innermost member outward, so o =&gt; o.A.B gives "A.B".
    /// </summary>
    private static string GetPropertyPath(Expression expr)
    {
      var sb = new StringBuilder();
      MemberExpression me;

      me = GetMemberExpression(expr);

      do
      {
        if (sb.Length > 0) sb.Insert(0, ".");
        sb.Insert(0, me.Member.Name);
        me = GetMemberExpression(me.Expression);
      }
      while (me != null);

      return sb.ToString();
    }

    private static MemberExpression GetMemberExpression(Expression expression)
    {
      if (expression is MemberExpression)
      {
        return (MemberExpression)expression;
      }
      if (expression is LambdaExpression)
      {
        var lambda = expression as LambdaExpression;
        if (lambda.Body is MemberExpression)
        {
          return (MemberExpression)lambda.Body;
        }
        if (lambda.Body is UnaryExpression)
        {
          // Handles lambdas wrapped in a conversion, for example a value-type property converted
          // to object.
          return (MemberExpression)((UnaryExpression)lambda.Body).Operand;
        }
      }
      return null;
    }
  }

  /// <summary>
  /// Indexed Storable Collection
  /// We cannot inherit from StorableCollection because Dictionaries not working with ObservableCollection ;)
  /// </summary>
  public class IndexedStorableDictionary<T> : StorableDictionary<T> where T : class, IStorableBase, INotifyPropertyChanged, new()
  {
    public IndexedCollection<IndexedStorableDictionary<T>, T> Index;
    public IndexedStorableDictionary()
      : base()
    {
      Index = new IndexedCollection<IndexedStorableDictionary<T>, T>(this);
    }

    /// <summary>
    /// Default Add doesnt call the CollectionChangedEvent so we need to watch the item and invalidate indizes 
    /// ex: collection.Add("A",a1);
    /// </summary>
    public void Add(T item)
    {
      base.Add(item);
      item.PropertyChanged -= Index.AddedObject_PropertyChanged;
      item.PropertyChanged += Index.AddedObject_PropertyChanged;
      Index.InvalidateIndizes();
    }
  }

  /// <summary>
  /// Indexed Storable Collection
  /// We cannot inherit from StorableCollection because Dictionaries not working with ObservableCollection ;)
  /// </summary>
  public class IndexedGenericStorableDictionary<T> : GenericStorableDictionary<T> where T : class, IStorableBase, INotifyPropertyChanged, new()
  {
    public IndexedCollection<IndexedGenericStorableDictionary<T>, T> Index;

    public IndexedGenericStorableDictionary()
      : base()
    {
      Index = new IndexedCollection<IndexedGenericStorableDictionary<T>, T>(this);
    }

    /// <summary>
    /// Default Add doesnt call the CollectionChangedEvent so we need to watch the item and invalidate indizes 
    /// ex: collection.Add("A",a1);
    /// </summary>
    public new void Add(T item)
    {
      base.Add(item);
      item.PropertyChanged -= Index.AddedObject_PropertyChanged;
      item.PropertyChanged += Index.AddedObject_PropertyChanged;
      Index.InvalidateIndizes();
    }
  }
}
