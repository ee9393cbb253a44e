/*
 * Wraps items in observable selection records for bindable lists. Each record holds one item in
 * Content plus a selected flag, a quantity, an order, selectable and preselected flags and a
 * display name, and it raises PropertyChanged only when a value really changes. The static
 * CreateSelectableObjectList overloads turn a sequence into a list of such records, filling each
 * field from an optional per-item delegate; the shorter overloads pass null for the omitted
 * delegates to the six-parameter form. The variants with two to four type arguments add Content2
 * to Content4 and redeclare the factories with new so they return the derived record type, but
 * their factories fill only Content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// Every setter below compares before it assigns, so writing the current value again raises no
    /// PropertyChanged event and no binding is refreshed.
    /// </summary>
    public class SelectionHelper<T> : ISelectable, IContentWrapper<T>, INotifyPropertyChanged, IOrderable
    {
        /// <summary>
        /// Fields start at their defaults: not selected, quantity 0, order 0, not selectable, not
        /// preselected, default content and a null display name.
        /// </summary>
        private bool _isSelected;
        private decimal _selectedQuantity;
        private int _order;
        /// <summary>
        /// Backs IsSelectable, so a record built without an isSelectablePredicate stays not
        /// selectable.
        /// </summary>
        private bool _isSelectedable;
        private bool _isPreselected;
        private T _content;
        private string _displayName;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    FirePropertyChanged();
                }
            }
        }

        public decimal SelectedQuantity
        {
            get => _selectedQuantity;
            set
            {
                // Decimal comparison is by value, so changing 1.0m to 1.00m counts as no change
                // and raises no event.
                if (value != _selectedQuantity)
                {
                    _selectedQuantity = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Order is only stored and announced; the factories never set it, so every created record
        /// starts with order 0.
        /// </summary>
        public int Order
        {
            get => _order;
            set
            {
                if (value != _order)
                {
                    _order = value;
                    FirePropertyChanged();
                }
            }
        }

        public bool IsSelectable
        {
            get => _isSelectedable;
            set
            {
                if (value != _isSelectedable)
                {
                    _isSelectedable = value;
                    FirePropertyChanged();
                }
            }
        }

        public bool IsPreselected
        {
            get => _isPreselected;
            set
            {
                if (value != _isPreselected)
                {
                    _isPreselected = value;
                    FirePropertyChanged();
                }
            }
        }

        public T Content
        {
            get => _content;
            set
            {
                // The static object.Equals handles null on either side and otherwise uses the
                // item's own Equals, so a value-type T is boxed for the comparison and a reference
                // type without an Equals override is compared by reference.
                if (!Equals(value, _content))
                {
                    _content = value;
                    FirePropertyChanged();
                }
            }
        }

        public string DisplayName
        {
            get => _displayName;
            set
            {
                // String inequality compares text, not instances, so assigning an equal string
                // from elsewhere raises nothing, while null and the empty string count as
                // different.
                if (value != _displayName)
                {
                    _displayName = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Convenience overload that takes only a display-name delegate and leaves all other fields
        /// at their defaults.
        /// </summary>
        public static List<SelectionHelper<T>> CreateSelectableObjectList(IEnumerable<T> inputContent, Func<T, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, null, null, null, null, displayNamePredicate);
        }

        /// <summary>
        /// A lambda returning a number binds here as a quantity predicate, while one returning bool
        /// binds to the selection overloads, because bool does not convert to decimal.
        /// </summary>
        public static List<SelectionHelper<T>> CreateSelectableObjectList(IEnumerable<T> inputContent, Func<T, decimal> quantityPredicate, Func<T, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, quantityPredicate, null, null, null, displayNamePredicate);
        }

        public static List<SelectionHelper<T>> CreateSelectableObjectList(IEnumerable<T> inputContent, Func<T, bool> isSelectedPredicate, Func<T, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, null, isSelectedPredicate, null, null, displayNamePredicate);
        }

        /// <summary>
        /// Takes the selection, selectability and preselection delegates in that order; any of the
        /// last three can stay null to skip that field.
        /// </summary>
        public static List<SelectionHelper<T>> CreateSelectableObjectList(IEnumerable<T> inputContent, Func<T, bool> isSelectedPredicate, Func<T, bool> isSelectablePredicate = null, Func<T, bool> isPreselectedPredicate = null, Func<T, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, null, isSelectedPredicate, isSelectablePredicate, isPreselectedPredicate, displayNamePredicate);
        }

        /// <summary>
        /// Walks inputContent once, in its own order, creating one record per element, so duplicate
        /// items give separate records that share the same Content. An empty sequence gives an
        /// empty list, and a null one makes the foreach throw NullReferenceException.
        /// </summary>
        public static List<SelectionHelper<T>> CreateSelectableObjectList(IEnumerable<T> inputContent, Func<T, decimal> quantityPredicate, Func<T, bool> isSelectedPredicate, Func<T, bool> isSelectablePredicate, Func<T, bool> isPreselectedPredicate, Func<T, string> displayNamePredicate)
        {
            var result = new List<SelectionHelper<T>>();
            foreach (var source in inputContent)
            {
                // Each delegate runs once per item, in the order quantity, selected, selectable,
                // preselected, display name. No handler can be attached yet, so the change events
                // raised while the record is filled reach no one.
                var target = new SelectionHelper<T>();
                target.Content = source;
                if (quantityPredicate != null)
                {
                    // A null delegate skips its field entirely; a delegate that returns the
                    // default value also leaves the field unchanged and raises nothing, since the
                    // setter sees no change.
                    target.SelectedQuantity = quantityPredicate(source);
                }
                if (isSelectedPredicate != null)
                {

                    target.IsSelected = isSelectedPredicate(source);
                }
                if (isSelectablePredicate != null)
                {
                    target.IsSelectable = isSelectablePredicate(source);
                }
                if (isPreselectedPredicate != null)
                {

                    target.IsPreselected = isPreselectedPredicate(source);
                }
                if (displayNamePredicate != null)
                {
                    target.DisplayName = displayNamePredicate(source);
                }


                result.Add(target);
            }

            return result;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling setter's name, for example "IsSelected". The
        /// method is protected so derived records can announce Content2 to Content4 the same way.
        /// </summary>
        protected void FirePropertyChanged([CallerMemberName]string propertyName = "")
        {
            // With no subscriber the null-conditional call is skipped, so the setters work before
            // any binding attaches.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Adds a second, independent value in Content2; the factories below set only Content, so
    /// callers fill Content2 on each returned record themselves.
    /// </summary>
    public class SelectionHelper<T1, T2> : SelectionHelper<T1>, INotifyPropertyChanged
    {
        private T2 _content2;

        public T2 Content2
        {
            get => _content2;
            set
            {
                if (!Equals(value, _content2))
                {
                    _content2 = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Declared with new to hide the inherited factories, so calls through this type return
        /// records of this type. The unqualified calls inside resolve to this class's overloads
        /// because these hide the base ones of equal signature.
        /// </summary>
        public static new List<SelectionHelper<T1, T2>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, null, null, null, null, displayNamePredicate);
        }

        public static new List<SelectionHelper<T1, T2>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, decimal> quantityPredicate, Func<T1, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, quantityPredicate, null, null, null, displayNamePredicate);
        }

        public static new List<SelectionHelper<T1, T2>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, bool> isSelectedPredicate, Func<T1, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, null, isSelectedPredicate, null, null, displayNamePredicate);
        }

        public static new List<SelectionHelper<T1, T2>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, bool> isSelectedPredicate, Func<T1, bool> isSelectablePredicate = null, Func<T1, bool> isPreselectedPredicate = null, Func<T1, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, null, isSelectedPredicate, isSelectablePredicate, isPreselectedPredicate, displayNamePredicate);
        }

        /// <summary>
        /// Runs the same loop as the base factory but constructs SelectionHelper&lt;T1, T2&gt;
        /// records, so Content2 stays at default(T2).
        /// </summary>
        public static new List<SelectionHelper<T1, T2>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, decimal> quantityPredicate, Func<T1, bool> isSelectedPredicate, Func<T1, bool> isSelectablePredicate, Func<T1, bool> isPreselectedPredicate, Func<T1, string> displayNamePredicate)
        {
            var result = new List<SelectionHelper<T1, T2>>();
            foreach (var source in inputContent)
            {
                var target = new SelectionHelper<T1, T2>();
                target.Content = source;
                if (quantityPredicate != null)
                {
                    target.SelectedQuantity = quantityPredicate(source);
                }
                if (isSelectedPredicate != null)
                {

                    target.IsSelected = isSelectedPredicate(source);
                }
                if (isSelectablePredicate != null)
                {
                    target.IsSelectable = isSelectablePredicate(source);
                }
                if (isPreselectedPredicate != null)
                {

                    target.IsPreselected = isPreselectedPredicate(source);
                }
                if (displayNamePredicate != null)
                {
                    target.DisplayName = displayNamePredicate(source);
                }


                result.Add(target);
            }

            return result;
        }
    }
    /// <summary>
    /// The Obsolete attribute carries no error flag, so code using this type compiles with a
    /// warning only.
    /// </summary>
    [Obsolete("Wenn soviele Typargumente benutzt werden, bitte wenn sinnvoll ein neues Objekt erstellen")]
    public class SelectionHelper<T1, T2, T3> : SelectionHelper<T1, T2>, INotifyPropertyChanged
    {
        private T3 _content3;

        /// <summary>
        /// Adds Content3 on top of Content and Content2, with the same change check and
        /// notification.
        /// </summary>
        public T3 Content3
        {
            get => _content3;
            set
            {
                if (!Equals(value, _content3))
                {
                    _content3 = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Hides the two-argument factories so that results are typed SelectionHelper&lt;T1, T2,
        /// T3&gt;, and the chain of overloads resolves entirely within this class.
        /// </summary>
        public static new List<SelectionHelper<T1, T2, T3>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, null, null, null, null, displayNamePredicate);
        }

        public static new List<SelectionHelper<T1, T2, T3>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, decimal> quantityPredicate, Func<T1, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, quantityPredicate, null, null, null, displayNamePredicate);
        }

        public static new List<SelectionHelper<T1, T2, T3>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, bool> isSelectedPredicate, Func<T1, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, null, isSelectedPredicate, null, null, displayNamePredicate);
        }

        public static new List<SelectionHelper<T1, T2, T3>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, bool> isSelectedPredicate, Func<T1, bool> isSelectablePredicate = null, Func<T1, bool> isPreselectedPredicate = null, Func<T1, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, null, isSelectedPredicate, isSelectablePredicate, isPreselectedPredicate, displayNamePredicate);
        }

        /// <summary>
        /// Content2 and Content3 are left at their defaults for the caller to assign after
        /// creation.
        /// </summary>
        public static new List<SelectionHelper<T1, T2, T3>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, decimal> quantityPredicate, Func<T1, bool> isSelectedPredicate, Func<T1, bool> isSelectablePredicate, Func<T1, bool> isPreselectedPredicate, Func<T1, string> displayNamePredicate)
        {
            var result = new List<SelectionHelper<T1, T2, T3>>();
            foreach (var source in inputContent)
            {
                // Constructs the three-argument record so that the list's element type matches the
                // declared return type.
                var target = new SelectionHelper<T1, T2, T3>();
                target.Content = source;
                if (quantityPredicate != null)
                {
                    target.SelectedQuantity = quantityPredicate(source);
                }
                if (isSelectedPredicate != null)
                {

                    target.IsSelected = isSelectedPredicate(source);
                }
                if (isSelectablePredicate != null)
                {
                    target.IsSelectable = isSelectablePredicate(source);
                }
                if (isPreselectedPredicate != null)
                {

                    target.IsPreselected = isPreselectedPredicate(source);
                }
                if (displayNamePredicate != null)
                {
                    target.DisplayName = displayNamePredicate(source);
                }


                result.Add(target);
            }

            return result;
        }
    }

    /// <summary>
    /// Carries the same warning-only Obsolete marking as the three-argument type and adds Content4
    /// as the last wrapped value.
    /// </summary>
    [Obsolete("Wenn soviele Typargumente benutzt werden, bitte wenn sinnvoll ein neues Objekt erstellen")]
    public class SelectionHelper<T1, T2, T3, T4> : SelectionHelper<T1, T2, T3>, INotifyPropertyChanged
    {
        private T4 _content4;

        public T4 Content4
        {
            get => _content4;
            set
            {
                if (!Equals(value, _content4))
                {
                    _content4 = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Redeclared once more with new, so each level of the hierarchy returns lists of its own
        /// record type from the same overload shapes.
        /// </summary>
        public static new List<SelectionHelper<T1, T2, T3, T4>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, null, null, null, null, displayNamePredicate);
        }

        public static new List<SelectionHelper<T1, T2, T3, T4>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, decimal> quantityPredicate, Func<T1, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, quantityPredicate, null, null, null, displayNamePredicate);
        }

        public static new List<SelectionHelper<T1, T2, T3, T4>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, bool> isSelectedPredicate, Func<T1, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, null, isSelectedPredicate, null, null, displayNamePredicate);
        }

        public static new List<SelectionHelper<T1, T2, T3, T4>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, bool> isSelectedPredicate, Func<T1, bool> isSelectablePredicate = null, Func<T1, bool> isPreselectedPredicate = null, Func<T1, string> displayNamePredicate = null)
        {
            return CreateSelectableObjectList(inputContent, null, isSelectedPredicate, isSelectablePredicate, isPreselectedPredicate, displayNamePredicate);
        }

        public static new List<SelectionHelper<T1, T2, T3, T4>> CreateSelectableObjectList(IEnumerable<T1> inputContent, Func<T1, decimal> quantityPredicate, Func<T1, bool> isSelectedPredicate, Func<T1, bool> isSelectablePredicate, Func<T1, bool> isPreselectedPredicate, Func<T1, string> displayNamePredicate)
        {
            var result = new List<SelectionHelper<T1, T2, T3, T4>>();
            foreach (var source in inputContent)
            {
                // Only Content is filled here; Content2, Content3 and Content4 keep their
                // defaults.
                var target = new SelectionHelper<T1, T2, T3, T4>();
                target.Content = source;
                if (quantityPredicate != null)
                {
                    target.SelectedQuantity = quantityPredicate(source);
                }
                if (isSelectedPredicate != null)
                {

                    target.IsSelected = isSelectedPredicate(source);
                }
                if (isSelectablePredicate != null)
                {
                    target.IsSelectable = isSelectablePredicate(source);
                }
                if (isPreselectedPredicate != null)
                {

                    target.IsPreselected = isPreselectedPredicate(source);
                }
                if (displayNamePredicate != null)
                {
                    target.DisplayName = displayNamePredicate(source);
                }


                result.Add(target);
            }

            return result;
        }
    }

}
