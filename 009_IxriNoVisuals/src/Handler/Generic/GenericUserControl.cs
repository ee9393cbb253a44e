/*
 * Provides a simple user control that stacks form elements vertically and forwards the edited
 * object to them. BuildUI sets the element list, and AugmentForm, Save and Validate then loop over
 * it, so BuildUI has to run first. Validation collects one shared error message from all elements
 * and shows it in an error dialogue owned by the containing window.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.TextFormatting;

namespace IxriNo.Visuals.Handler.Generic
{
    public class GenericUserControl<T> : UserControl, IStorableHandlerUserControl<T>
    {
        #region Constructor

        /// <summary>
        /// MainPanel depends on Content staying this StackPanel; if Content is replaced, MainPanel
        /// returns null.
        /// </summary>
        public GenericUserControl()
        {
            Content = new StackPanel();
        }
        public StackPanel MainPanel
        {
            get
            {
                return Content as StackPanel;
            }
        }
        /// <summary>
        /// Clears the panel first, so a second call replaces the earlier elements instead of adding
        /// to them. Refresh is called on every element, including ones that are not UIElements and
        /// therefore are not shown.
        /// </summary>
        public void BuildUI(List<IGenericUserControlElement> userControlElements)
        {
            MainPanel.Children.Clear();

            UserControlElements = userControlElements.ToList();

            foreach (IGenericUserControlElement userControl in UserControlElements)
            {
                if (userControl is UIElement)
                {
                    MainPanel.Children.Add(userControl as UIElement);
                }

                userControl.Refresh();
            }
        }
        #endregion Constructor

        #region Properties

        public T CurrentStorable { get; set; }
        public bool Saved { get; set; }
        public bool IsReadOnly { get; set; }

        #endregion Properties

        #region Private Properties

        private List<IGenericUserControlElement> UserControlElements { get; set; }
        public string ErrorMessage
        {
            get; set;
        }
        #endregion Private Properties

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

        #endregion

        #region Public Methods

        /// <summary>
        /// Each element receives the storable and is then refreshed, in list order.
        /// </summary>
        public void AugmentForm(T storable)
        {
            CurrentStorable = storable;

            foreach (IGenericUserControlElement userControl in UserControlElements)
            {
                userControl.AugmentForm(storable);

                userControl.Refresh();
            }
        }

        public void EnableReadOnlyForm(bool readOnly, string message)
        {

        }

        /// <summary>
        /// Every element writes into CurrentStorable, and the method returns true regardless of
        /// what the elements do.
        /// </summary>
        public bool Save()
        {
            foreach (IGenericUserControlElement userControl in UserControlElements)
            {
                userControl.Save(CurrentStorable);
            }

            return true;
        }

        /// <summary>
        /// Every element is validated with no early stop, and each can append to the same message
        /// through the ref parameter. The dialogue appears only when something failed and the
        /// message is not empty, so a failing element that adds no text makes the method return
        /// false with no dialogue.
        /// </summary>
        public bool Validate()
        {
            bool valid = true;
            string message = string.Empty;
            foreach (IGenericUserControlElement userControl in UserControlElements)
            {
                
                if (!userControl.Validate(ref message))
                {
                    valid = false;
                   
                }
                
            }
            if (valid == false && !String.IsNullOrEmpty(message))
            {
                PopupControls.ErrorDialogue(Window.GetWindow(this), DataCollection.CurrentInstance.Configuration,message,DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Error"));
            }
            return valid;

            #endregion
        }
    }
}
