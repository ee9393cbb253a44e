/*
 * Provides a user control that lays child controls out in two equal-width columns and treats both
 * columns as one form. BuildUI fills the left and right lists and panels. After that, AugmentForm,
 * Save and Validate walk the left list and then the right list, so BuildUI has to run first.
 * CurrentStorable holds the object last passed to AugmentForm.
 */
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler.Generic
{
    public class TwoColumnUserControl<T> : UserControl, IStorableHandlerUserControl<T>
    {
        #region Constructor

        /// <summary>
        /// The two default column definitions get equal star widths, so each panel takes half the
        /// width. The right margin of 5 on the left panel keeps the columns apart, and AddChild
        /// makes the grid the control's content.
        /// </summary>
        public TwoColumnUserControl()
        {
            //Initialize left main panel
            MainPanelLeft = new StackPanel();
            MainPanelLeft.Margin = new Thickness(0, 0, 5, 0);

            //Initialize right main panel
            MainPanelRight = new StackPanel();

            //Create main grid containing both main panels
            Grid mainGrid = new Grid();
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition());
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition());
            mainGrid.Children.Add(MainPanelLeft);
            mainGrid.Children.Add(MainPanelRight);

            Grid.SetColumn(MainPanelLeft, 0);
            Grid.SetColumn(MainPanelRight, 1);

            AddChild(mainGrid);
        }

        #endregion Constructor

        #region Public Fields

        public StackPanel MainPanelLeft;
        public StackPanel MainPanelRight;

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Backing field of CurrentStorable, set by AugmentForm.
        /// </summary>
        private T _currentStorable;

        #endregion Private Fields

        #region Private Properties

        /// <summary>
        /// Both lists stay null until BuildUI runs, so calling AugmentForm, Save or Validate
        /// earlier throws NullReferenceException.
        /// </summary>
        private List<IStorableHandlerUserControl<T>> UserControlsLeft { get; set; }
        private List<IStorableHandlerUserControl<T>> UserControlsRight { get; set; }

        #endregion Private Properties

        #region Public Properties

        public T CurrentStorable
        {
            get
            {
                return _currentStorable;
            }
            set
            {
                _currentStorable = value;
            }
        }

        public bool Saved { get; set; }
        public bool IsReadOnly { get; set; }

        #endregion Public Properties

        #region Public Objects

        public object TabToOpen
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public object ObjectToSelect
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion Public Objects

        #region Public Methods

        /// <summary>
        /// Controls in the left column receive the storable before those in the right column.
        /// </summary>
        public void AugmentForm(T storable)
        {
            CurrentStorable = storable;

            CurrentStorable = storable;

            foreach (IStorableHandlerUserControl<T> userControl in UserControlsLeft)
            {
                userControl.AugmentForm(storable);
            }

            foreach (IStorableHandlerUserControl<T> userControl in UserControlsRight)
            {
                userControl.AugmentForm(storable);
            }
        }

        public void EnableReadOnlyForm(bool readOnly, string message)
        {
        }

        /// <summary>
        /// Each column's loop stops at its own first failing control, so the right column is still
        /// tried after a left failure. The result is false if any attempted save failed, and true
        /// when both lists are empty.
        /// </summary>
        public bool Save()
        {
            bool saved = true;

            foreach (IStorableHandlerUserControl<T> userControl in UserControlsLeft)
            {
                if (!userControl.Save())
                {
                    saved = false;

                    break;
                }
            }

            foreach (IStorableHandlerUserControl<T> userControl in UserControlsRight)
            {
                if (!userControl.Save())
                {
                    saved = false;

                    break;
                }
            }

            return saved;
        }

        /// <summary>
        /// Uses the same per-column short-circuit as Save: a failure ends only the loop for its own
        /// column.
        /// </summary>
        public bool Validate()
        {
            bool valid = true;

            foreach (IStorableHandlerUserControl<T> userControl in UserControlsLeft)
            {
                if (!userControl.Validate())
                {
                    valid = false;

                    break;
                }
            }

            foreach (IStorableHandlerUserControl<T> userControl in UserControlsRight)
            {
                if (!userControl.Validate())
                {
                    valid = false;

                    break;
                }
            }

            return valid;
        }

        /// <summary>
        /// Both lists are copied, so changing the caller's lists afterwards has no effect. The
        /// panels are not cleared first, and only UIElement implementers are shown, though every
        /// control stays in the lists for augmenting, saving and validating.
        /// </summary>
        public void BuildUI(List<IStorableHandlerUserControl<T>> userControlsLeft, List<IStorableHandlerUserControl<T>> userControlsRight)
        {
            UserControlsLeft = userControlsLeft.ToList();

            foreach (IStorableHandlerUserControl<T> userControl in UserControlsLeft)
            {
                if (userControl is UIElement)
                {
                    MainPanelLeft.Children.Add(userControl as UIElement);
                }
            }

            UserControlsRight = userControlsRight.ToList();

            foreach (IStorableHandlerUserControl<T> userControl in UserControlsRight)
            {
                if (userControl is UIElement)
                {
                    MainPanelRight.Children.Add(userControl as UIElement);
                }
            }
        }

        #endregion Public Methods
    }
}
