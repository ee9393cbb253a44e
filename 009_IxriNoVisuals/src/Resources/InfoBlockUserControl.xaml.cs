/*
 * Shows a notice banner for a stored object and, when that object is locked, offers administrators
 * a button that releases the lock. Initialize keeps the owner window and data collection and wires
 * the clear-lock command, reading its button text from the collection's translations, so it must
 * run before the command is used. AugmentForm then supplies the object the command acts on.
 * SetInfoNotice and ClearInfoNotice switch the banner's visibility and label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    ///     Interaction logic for InfoBlockUserControl.xaml
    /// </summary>
    public partial class InfoBlockUserControl : UserControl
    {
        /// <summary>
        /// Bound to ButtonClearLock in HandleCommandBindings; CanClearLock decides availability and
        /// CommandClearLock_Executed does the work.
        /// </summary>
        public RoutedCommand CommandClearLock = new RoutedCommand();
        private DataCollection _dataCollection;

        private Window _owner;
        /// <summary>
        /// Null until AugmentForm is called, which keeps the clear-lock command disabled.
        /// </summary>
        private IStorableBase _storable;

        public InfoBlockUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _dataCollection = dataCollection;

            _owner = owner;
            HandleCommandBindings();
        }

        public void AugmentForm(IStorableBase storable)
        {
            _storable = storable;
        }

        private void HandleCommandBindings()
        {
            // Binding the command on the control itself routes its CanExecute and Executed calls
            // from the button to these two handlers.
            CommandBinding commandBindingLockClear = new CommandBinding(CommandClearLock, CommandClearLock_Executed,
                CanClearLock);

            CommandBindings.Add(commandBindingLockClear);
            ButtonClearLock.Command = CommandClearLock;
            ButtonClearLock.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClearLock");
        }

        private void CanClearLock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only once an object is set and the user holds ADMINISTRATE in the
            // Administration container, the same right TryShowClearLock checks for the button's
            // visibility.
            e.CanExecute = _storable != null && UserRightsController.ProoveUserRight(
                               _dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask,
                               UserRightContainer.Administration, "ADMINISTRATE");
        }

        private void CommandClearLock_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The lock is released only after the user confirms with OK. Any exception is
                // handed to a new ExceptionLog with the configured log path and the object, and is
                // not rethrown.
                if (PopupControls.OkCancelDialogue(_owner, DataCollection.CurrentInstance.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageClearLock"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleClearLock")) ==
                    MessageBoxResult.OK)
                {
                    DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject.ReleaseObject(_dataCollection, _storable);
                }
            }
            catch (Exception exception)
            {
                ExceptionLog exceptionLog = new ExceptionLog(exception.ToString(),
                    _dataCollection.Configuration.LogPath, _storable);
            }
        }

        public void SetInfoNotice(string notice, bool objectIsLocked = false)
        {
            // A null or empty notice hides the banner instead of showing an empty label. The
            // clear-lock area is re-evaluated only when objectIsLocked is true.
            if (!string.IsNullOrEmpty(notice))
            {
                LabelInfoNotice.Content = notice;
                this.MainGrid.Visibility = Visibility.Visible;

                if (objectIsLocked)
                {
                    TryShowClearLock(_dataCollection);
                }
            }
            else
            {
                ClearInfoNotice();
            }
        }

        public void ClearInfoNotice()
        {
            LabelInfoNotice.Content = null;
            this.MainGrid.Visibility = Visibility.Collapsed;
        }

        private void TryShowClearLock(DataCollection dataCollection)
        {
            // Administrators see the clear-lock area; for everyone else it is collapsed.
            if (UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask,
                    UserRightContainer.Administration, "ADMINISTRATE"))
            {
                GridClearLock.Visibility = Visibility.Visible;
            }
            else
            {
                GridClearLock.Visibility = Visibility.Collapsed;
            }
        }
    }
}
