/*
 * Provides a base window that hosts storable-editing child controls in a stack panel and drives
 * them through Save, Cancel and Apply commands. The constructor first loads the XAML layout, whose
 * Connect callback fills MainPanel and the three buttons. It then binds the commands and
 * translates the button captions, and both of those steps need the buttons to exist. Derived
 * classes call BuildUI with their child controls. After that, AugmentForm, EnableReadOnlyForm,
 * SaveGeneric and ValidateGeneric pass each call on to every stored control. CurrentStorable is
 * set by AugmentForm, and Saved is updated by the Save and Apply command handlers.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace IxriNo.Visuals.Handler.Generic
{
    public abstract class GenericHandler<T> : Window, IStorableHandlerUserControl<T>, IComponentConnector
    {
        #region Contructor

        public GenericHandler(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;

            // Must run before Initialize, because HandleCommandBindings and Translate use the
            // buttons that only Connect assigns during the load.
            InitializeComponent();

            Initialize();

            // Height follows the content while width stays fixed at 400, and the user cannot
            // resize the window.
            SizeToContent = SizeToContent.Height;
            Width = 400;
            ResizeMode = ResizeMode.NoResize;
        }

        #endregion Contructor

        #region Private Fields

        /// <summary>
        /// Shared with derived classes. Translate reads it to get the translator, so it is assigned
        /// before InitializeComponent and Initialize run.
        /// </summary>
        protected DataCollection _dataCollection;

        /// <summary>
        /// Guards InitializeComponent so the layout is loaded at most once per instance.
        /// </summary>
        private bool _contentLoaded;

        #endregion Private Fields

        #region Public Commands Fields

        /// <summary>
        /// Each command is bound to a handler in HandleCommandBindings and assigned to its button,
        /// so clicks and key gestures take the same path.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion Public Commands Fields

        #region Public Fields

        public StackPanel MainPanel;

        #endregion Public Fields

        #region Internal Fields

        internal ButtonSaveSmall ButtonSave;
        internal ButtonCancelSmall ButtonCancel;
        internal ButtonApplySmall ButtonApply;

        #endregion Internal Fields

        #region Component Loading

        /// <summary>
        /// Application.LoadComponent parses the compiled layout into this instance and calls
        /// Connect for each connected element.
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;

            Uri resourceLocator = new Uri("/IxriNo.Visuals;component/handler/generic/generichandler.xaml", UriKind.Relative);

            Application.LoadComponent(this, resourceLocator);
        }

        internal Delegate _CreateDelegate(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        /// <summary>
        /// Connection ids 1 to 4 map to the main panel and the Save, Cancel and Apply buttons. Any
        /// other id only marks the content as loaded.
        /// </summary>
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    MainPanel = (StackPanel)target;
                    return;
                case 2:
                    ButtonSave = (ButtonSaveSmall)target;
                    return;
                case 3:
                    ButtonCancel = (ButtonCancelSmall)target;
                    return;
                case 4:
                    ButtonApply = (ButtonApplySmall)target;
                    return;
                default:
                    _contentLoaded = true;
                    return;
            }
        }

        #endregion Component Loading

        #region Private Methods

        private void Initialize()
        {
            HandleCommandBindings();

            Translate();
        }

        /// <summary>
        /// Ctrl+S triggers Apply, Ctrl+Enter triggers Save and Escape triggers Cancel, each through
        /// the same command bindings as the buttons.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cbSave = new CommandBinding(CommandSave, CommandSave_Executed);
            this.CommandBindings.Add(cbSave);
            this.ButtonSave.Command = CommandSave;

            CommandBinding cbCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(cbCancel);
            this.ButtonCancel.Command = CommandCancel;

            CommandBinding cbApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(cbApply);
            this.ButtonApply.Command = CommandApply;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply is executable only while ButtonApply is enabled, so disabling the button also
        /// blocks Ctrl+S.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ButtonApply.IsEnabled;
        }

        /// <summary>
        /// Saved is overwritten with the result, so a failed apply after an earlier success sets it
        /// back to false. Exceptions are logged together with the current storable instead of
        /// propagating.
        /// </summary>
        private void CommandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Saved = Save();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Closes the window only when Save reports success; otherwise the window stays open.
        /// </summary>
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Saved = Save();

                if (Saved)
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Translate()
        {
            ControlTranslator conTrans = ControlTranslator.Instance(_dataCollection);

            conTrans.TranslateButton(ButtonSave, "ButtonSave");
            conTrans.TranslateButton(ButtonApply, "ButtonApply");
            conTrans.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        #endregion Private Methods

        #region Public Properties

        public T CurrentStorable { get; set; }
        public bool Saved { get; set; }
        public bool IsReadOnly { get; set; }

        #endregion Public Properties

        #region Public Objects

        /// <summary>
        /// Any read or write throws NotSupportedException, and ObjectToSelect below behaves the
        /// same way.
        /// </summary>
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

        #region Private Properties

        /// <summary>
        /// Null until BuildUI runs, so AugmentForm, EnableReadOnlyForm, SaveGeneric and
        /// ValidateGeneric throw NullReferenceException if called earlier.
        /// </summary>
        private List<IStorableHandlerUserControl<T>> UserControls { get; set; }

        #endregion Private Properties

        #region Protected Methods

        /// <summary>
        /// The list is copied, so later changes to the caller's list do not affect this window.
        /// Only controls that are UIElements are placed in MainPanel, but all of them take part in
        /// augmenting, saving and validating.
        /// </summary>
        protected void BuildUI(List<IStorableHandlerUserControl<T>> userControls)
        {
            UserControls = userControls.ToList();

            foreach (IStorableHandlerUserControl<T> userControl in UserControls)
            {
                if (userControl is UIElement)
                {
                    MainPanel.Children.Add(userControl as UIElement);
                }
            }
        }

        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Stores the storable and passes it to every child control in the order given to BuildUI;
        /// derived classes may override this.
        /// </summary>
        public virtual void AugmentForm(T storable)
        {
            CurrentStorable = storable;

            foreach (IStorableHandlerUserControl<T> userControl in UserControls)
            {
                userControl.AugmentForm(storable);
            }
        }

        /// <summary>
        /// Each child receives the read-only flag together with an empty string as its message.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            foreach (IStorableHandlerUserControl<T> userControl in UserControls)
            {
                userControl.EnableReadOnlyForm(readOnly, string.Empty);
            }
        }

        /// <summary>
        /// Saves children in order and stops at the first one that returns false, so later controls
        /// stay unsaved. An empty list yields true.
        /// </summary>
        protected bool SaveGeneric()
        {
            bool saved = true;

            foreach (IStorableHandlerUserControl<T> userControl in UserControls)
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
        /// Uses the same short-circuit as SaveGeneric: validation stops at the first failing
        /// control, and an empty list yields true.
        /// </summary>
        protected bool ValidateGeneric()
        {
            bool valid = true;

            foreach (IStorableHandlerUserControl<T> userControl in UserControls)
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
        /// Called by the Save and Apply commands, whose result becomes Saved. Derived classes can
        /// build it from ValidateGeneric and SaveGeneric.
        /// </summary>
        public abstract bool Save();

        public abstract bool Validate();

        #endregion Public Methods
    }
}
