using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxriNo.Core.Models.Transfer
{
    /// <summary>
    /// Wraps an item for selection lists. Each setter raises PropertyChanged only when the value
    /// actually differs.
    /// </summary>
    public class SelectionHelper<T> : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setters pass nameof explicitly, so the CallerMemberName default is not relied on.
        /// </summary>
        protected void FirePropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _isSelected;

        /// <summary>
        /// Independent of IsPreselected; setting one never changes the other.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    FirePropertyChanged(nameof(IsSelected));
                }
            }
        }

        private decimal _selectedQuantity;

        /// <summary>
        /// Decimal equality ignores trailing zeros, so changing 1.0 to 1.00 raises no event.
        /// </summary>
        public decimal SelectedQuantity
        {
            get { return _selectedQuantity; }
            set
            {
                if (value != _selectedQuantity)
                {
                    _selectedQuantity = value;
                    FirePropertyChanged(nameof(SelectedQuantity));
                }
            }
        }

        private int _order;

        /// <summary>
        /// None of the factory methods set this, so it stays 0 unless assigned.
        /// </summary>
        public int Order
        {
            get { return _order; }
            set
            {
                if (value != _order)
                {
                    _order = value;
                    FirePropertyChanged(nameof(Order));
                }
            }
        }

        #region stray elements

        private bool _isSelectedable;

        /// <summary>
        /// Defaults to false, so helpers built without a selectable predicate report not
        /// selectable.
        /// </summary>
        public bool IsSelectable
        {
            get { return _isSelectedable; }
            set
            {
                if (value != _isSelectedable)
                {
                    _isSelectedable = value;
                    FirePropertyChanged(nameof(IsSelectable));
                }
            }
        }

        private bool _isPreselected;
        public bool IsPreselected
        {
            get { return _isPreselected; }
            set
            {
                if (value != _isPreselected)
                {
                    _isPreselected = value;
                    FirePropertyChanged(nameof(IsPreselected));
                }
            }
        }
        #endregion

        private T _content;

        /// <summary>
        /// usually the entity wrapped inside this SelectionHelper
        /// </summary>
        public T Content
        {
            get { return _content; }
            set
            {
                // Uses object.Equals, so null is handled and types without an Equals override
                // compare by reference.
                if (!Equals(value, _content))
                {
                    _content = value;
                    FirePropertyChanged(nameof(Content));
                }
            }
        }

        private string _displayName;

        /// <summary>
        /// separate convenience field for infobox, graphical representation etc.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                // String inequality compares by value, so assigning equal text raises no event.
                if (value != _displayName)
                {
                    _displayName = value;
                    FirePropertyChanged(nameof(DisplayName));
                }
            }
        }

        #region CreateSelectableObjectList
        /// <summary>
        /// normal constructor without preselection
        /// </summary>
        /// <param name="inputContent">content</param>
        /// <param name="displayNamePredicate">displayname constructor, maybe useful if T not intrinsically displayable</param>
        /// <returns></returns>
        public static List<SelectionHelper<T>> CreateSelectableObjectList(IEnumerable<T> inputContent,
            Func<T, string> displayNamePredicate = null)
        // invoked with locally defined lamda expressions or anonymous methods
            => CreateSelectableObjectList(inputContent, null, null, null, null, displayNamePredicate);

        /// <summary>
        /// normal constructor without preselection but quantity, e.g. in RentalConfirmationList
        /// </summary>
        /// <param name="inputContent">content</param>
        /// <param name="quantityPredicate">quantity constructor</param>
        /// <param name="displayNamePredicate">displayname constructor, maybe useful if T not intrinsically displayable</param>
        /// <returns></returns>
        public static List<SelectionHelper<T>> CreateSelectableObjectList(IEnumerable<T> inputContent,
            Func<T, decimal> quantityPredicate, Func<T, string> displayNamePredicate = null)
            => CreateSelectableObjectList(inputContent, quantityPredicate, null, null, null, displayNamePredicate);

        /// <summary>
        /// constructor with preselection 
        /// used basically for TimeTracking-Dialog
        /// </summary>
        /// <param name="inputContent">content</param>
        /// <param name="isSelectedPredicate">isSelected constructor</param>
        /// <param name="displayNamePredicate">displayname constructor, maybe useful if T not intrinsically displayable</param>
        /// <returns></returns>
        public static List<SelectionHelper<T>> CreateSelectableObjectList(IEnumerable<T> inputContent, 
            Func<T, bool> isSelectedPredicate, Func<T, string> displayNamePredicate = null)
            => CreateSelectableObjectList(inputContent, null, isSelectedPredicate, null, null, displayNamePredicate);

        /// <summary>
        /// constructor with selectable specification apart from preselection
        /// </summary>
        /// <param name="inputContent">content</param>
        /// <param name="isSelectedPredicate">isSelected constructor</param>
        /// <param name="isSelectablePredicate">isSelectable constructor</param>
        /// <param name="isPreselectedPredicate">isPreselected constructor</param>
        /// <param name="displayNamePredicate">displayname constructor, maybe useful if T not intrinsically displayable</param>
        /// <returns></returns>
        public static List<SelectionHelper<T>> CreateSelectableObjectList(IEnumerable<T> inputContent,
            Func<T, bool> isSelectedPredicate, Func<T, bool> isSelectablePredicate = null,
            Func<T, bool> isPreselectedPredicate = null, Func<T, string> displayNamePredicate = null)
            => CreateSelectableObjectList(inputContent, null, isSelectedPredicate, isSelectablePredicate,
                isPreselectedPredicate, displayNamePredicate);
                
        /// <summary>
        /// constructor with selectable specification apart from preselection and quantity
        /// </summary>
        /// <param name="inputContent">content</param>
        /// <param name="quantityPredicate">quantity constructor</param>
        /// <param name="isSelectedPredicate">isSelected constructor</param>
        /// <param name="isSelectablePredicate">isSelectable constructor</param>
        /// <param name="isPreselectedPredicate">isPreselected constructor</param>
        /// <param name="displayNamePredicate">displayname constructor, maybe useful if T not intrinsically displayable</param>
        /// <returns></returns>
        public static List<SelectionHelper<T>> CreateSelectableObjectList(IEnumerable<T> inputContent,
            Func<T, decimal> quantityPredicate, Func<T, bool> isSelectedPredicate, Func<T, bool> isSelectablePredicate,
            Func<T, bool> isPreselectedPredicate, Func<T, string> displayNamePredicate)
        {
            // Builds one helper per item in input order. A null predicate leaves its property at
            // the default: false, 0 or null.
            var tmpList = new List<SelectionHelper<T>>();
            // An empty sequence yields an empty list; a null sequence throws.
            foreach (var item in inputContent)
            {
                // Properties set here and below raise events before any handler can be attached,
                // so none are delivered.
                var helper = new SelectionHelper<T> {Content = item};
                if (quantityPredicate != null) helper.SelectedQuantity = quantityPredicate(item);
                //Set all properties within the selection helper
                if (isSelectedPredicate != null) helper.IsSelected = isSelectedPredicate(item);
                if (isSelectablePredicate != null) helper.IsSelectable = isSelectablePredicate(item);
                if (isPreselectedPredicate != null) helper.IsPreselected = isPreselectedPredicate(item);
                // Without a predicate DisplayName stays null.
                if (displayNamePredicate != null) helper.DisplayName = displayNamePredicate(item);
                //Add the selection helper to selection list
                tmpList.Add(helper);
            }

            // Order is not assigned here and is 0 for every helper.
            return tmpList;
        }
        #endregion


    }
}
