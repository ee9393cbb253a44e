/*
 * Handles the window-level events of the article position editor. Expanding a section resizes its
 * grid row and records the state in the shared configuration, and window size changes are written
 * back to that configuration. On load the position is locked through the sync log, or the form
 * goes read-only if someone else holds it, and on close only a lock this window took is released.
 * Closing can prompt to save first. Most handlers catch and log exceptions so a failure stays
 * inside the event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CyraRex.Models;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Buttons;
using CyraRex.Handler;

namespace CyraRex.Handler
{
    public partial class ProcessArticlePositionHandler
    {
        private void ExpanderContent_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Expanded events raised before initialization is complete are ignored, so they
                // neither resize a row nor change the configuration.
                if (_isInitialized)
                {
                    // OriginalSource is cast directly, so an event coming from something other
                    // than an Expander throws and is logged below.
                    SetExpanderContent_Expanded((Expander)e.OriginalSource, true);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        /// <summary>
        /// The expander's own grid row is resized: "*" lets an expanded section take the remaining
        /// space, and "Auto" shrinks a collapsed one to its header. For example, an expander in row
        /// 2 that is expanded sets GridInfo.RowDefinitions[2] to one star. Only the three named
        /// expanders have their state stored; any other expander just resizes its row.
        /// </summary>
        private void SetExpanderContent_Expanded(Expander expander, bool expanded)
        {
            GridLengthConverter gridLengthConverter = new GridLengthConverter();
            int rowIndex = Grid.GetRow(expander);
            GridInfo.RowDefinitions[rowIndex].Height = (GridLength)gridLengthConverter.ConvertFromString(expanded ? "*" : "Auto");
            if (expander == ExpanderContentInfo1)
            {
                _dataCollection.Configuration.ExpanderPositionInfoIsExpanded = expanded;
                return;
            }
            if (expander == ExpanderContentInfo2)
            {
                _dataCollection.Configuration.ExpanderPositionInfo2IsExpanded = expanded;
                return;
            }
            if (expander == ExpanderContentInfo3)
            {
                _dataCollection.Configuration.ExpanderPositionInfo3IsExpanded = expanded;
            }
        }

        public void SetDateLabelStatus()
        {
            // The label is enabled only while no delivery date is selected in the picker.
            if (DatePickerDeliveryDate.SelectedDate.HasValue)
            {
                LabelInheritedDeliveryDate.IsEnabled = false;
            }
            else
            {
                LabelInheritedDeliveryDate.IsEnabled = true;
            }
            // Every date change, including clearing the date, marks the position as changed when
            // one is loaded.
            if (Position != null)
            {
                Position.HasChanged = true;
            }
        }

        private void DatePickerDeliveryDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            SetDateLabelStatus();
        }

        private void ConnectedOrdersTabUserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This runs only when the control becomes visible and has not been filled yet.
            if ((bool)e.NewValue && !_connectedOrdersTabUserControlSeen)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Order);
                    if (_position != null)
                    {
                        // The seen flag is set only after a position is present, so while the
                        // position is null the control is tried again each time it is shown.
                        ConnectedOrdersTabUserControl.AugmentForm(_position);
                        // The button for selecting a connected position is hidden when the
                        // position already has an order connection.
                        ButtonSelectConnectedPosition.Visibility = OrderConnectionController.PositionHasOrderConnection(_dataCollection, _position) ? Visibility.Collapsed : Visibility.Visible;
                        _connectedOrdersTabUserControlSeen = true;
                    }
                }
                catch (Exception ex)
                {
                    ExceptionLogExtensions.Log(ex, _position);
                }
                finally
                {
                    // Stopping the splash screen in finally keeps it from staying open when
                    // filling the control fails.
                    SplashScreenFactory.StopSplashScreen(true, this);
                }
            }
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                this.HideMinimizeButton();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true, null);
                this.Activate();
                // The lock check runs after the window is shown and activated, so the read-only
                // notice appears on a visible form.
                LockWindow();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void LockWindow()
        {
            if (_position != null)
            {
                string lockedBy = null;
                // ObjectIsLocked fills lockedBy through the ref argument, and that value is
                // appended in brackets to the translated notice.
                if (_syncLogDao.ObjectIsLocked(_position, ref lockedBy))
                {
                    EnableReadOnlyForm(true, string.Format("{0} ({1})", _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"), lockedBy));
                    return;
                }
                _syncLogDao.LockObject(_position);
                // This flag is the only thing that allows ReleaseWindow to release the lock later.
                _lockedByMe = true;
            }
        }

        private void ReleaseWindow()
        {
            // A window that opened read-only because of another holder's lock never releases that
            // lock.
            if (_position != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(_position);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // The lock is released before the owner window is activated again.
                ReleaseWindow();
                CleanUpGarbage();
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        public void LoadWindowSize()
        {
            // A stored size is applied only when it is positive and inside the window's min and
            // max. For example, a stored height of 50 with MinHeight 300 is ignored, and the
            // height from the layout stays.
            if (_dataCollection.Configuration.PositionWindowHeight > 0 && _dataCollection.Configuration.PositionWindowHeight >= MinHeight && _dataCollection.Configuration.PositionWindowHeight <= MaxHeight)
            {
                Height = _dataCollection.Configuration.PositionWindowHeight;
            }
            if (_dataCollection.Configuration.PositionWindowWidth > 0 && _dataCollection.Configuration.PositionWindowWidth >= MinWidth && _dataCollection.Configuration.PositionWindowWidth <= MaxWidth)
            {
                Width = _dataCollection.Configuration.PositionWindowWidth;
            }
        }

        public void SaveWindowSize()
        {
            // Values are stored without checks, and LoadWindowSize filters them when it reads
            // them.
            _dataCollection.Configuration.PositionWindowHeight = Height;
            _dataCollection.Configuration.PositionWindowWidth = Width;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Every resize writes the current size, so the configuration always holds the
                // latest one.
                SaveWindowSize();
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The prompt appears only when saving is possible, the current user wants the
                // question, and nothing has been saved yet.
                if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        // A failed save cancels the close so the edits are not lost. Answering No
                        // closes without saving.
                        if (Save(false))
                        {
                            Saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex);
            }
        }

        private void CleanUpGarbage()
        {
        }

        private void StockMovementUserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if ((bool)e.NewValue && !_stockMovementTabUserControlSeen)
                {
                    // The stock movements for the current position are loaded when the control
                    // becomes visible.
                    StockMovementUserControl.Augment(Position);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogExtensions.Log(ex, _position);
            }

        }
    }
}
