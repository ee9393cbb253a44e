/*
 * Runs the settings window's life cycle and a few of its controls. Loading stops the splash screen
 * and takes the window lock, and closing gives that lock back through _syncLogDao, but only when
 * this window holds it. The search box filters the category rows of WorkflowStackPanel. Unchecking
 * the reservation option can save the settings and clear offer reservations in the database. Every
 * handler logs its exceptions and does not rethrow them, so a failure never escapes into WPF.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.Core;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
    //==========================================================================
    public partial class SettingsHandler : Window
    {
        //======================================================================
        #region Methods
        //======================================================================

        #region ReleaseWindow
        //----------------------------------------------------------------------
        private void ReleaseWindow()
        {
            // Releases only when a sync helper exists and _lockedByMe is set, so a lock held by
            // another session is never released from here.
            if (_settingsStorableSyncHelper != null && _lockedByMe)
            {
                _syncLogDao.ReleaseObject(_settingsStorableSyncHelper);
            }
        }
        #endregion


        #endregion

        //======================================================================
        #region Events
        //======================================================================

        #region Window_Loaded
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();

                // The window is brought to the front before LockWindow runs, and any failure in
                // either step is only logged, so the window stays open.
                this.Activate();
                LockWindow();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion
        
        #region Window_Closed
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Any held lock is released before focus returns to the owner, and a missing owner
                // is skipped.
                ReleaseWindow();

                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion

        #region TextBoxSearchUserControl_TextChanged
        //----------------------------------------------------------------------
        private void TextBoxSearchUserControl_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The text of the changed box drives the filter, and an empty text shows every
                // child again.
                var textbox = (sender as TextBox);
                TextBlock currentTextBlock = null;
                // Children are visited in layout order, and each TextBlock is remembered as
                // currentTextBlock for the DockPanels after it. That is how a matching panel can
                // show its section heading again after the heading was collapsed.
                foreach (var o in WorkflowStackPanel.Children)
                {
                    // TextBox children take no part in the filter and keep their visibility.
                    if (o is TextBox)
                    {
                        continue;
                    }
                    // Verarbeite alle Kategorien Panels
                    var dockPanel = o as DockPanel;
                    if (dockPanel != null)
                    {
                        // A panel matches when any of its Labels has string content containing the
                        // search text, ignoring case. Labels whose content is not a string never
                        // match, because the null result is not equal to true. For example, the
                        // search text "mail" keeps a panel whose label reads "E-Mail".
                        if (string.IsNullOrEmpty(textbox.Text) || dockPanel.Children
                                .OfType<Label>().Any(l => ((l.Content as string)?.Contains(textbox.Text, StringComparison.InvariantCultureIgnoreCase) == true)))
                        {
                            dockPanel.Visibility = Visibility.Visible;
                            currentTextBlock.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            dockPanel.Visibility = Visibility.Collapsed;
                        }
                    }
                    // Verarbeite alle Text Abschnitte (vor den Kategorien)
                    var textBlock = o as TextBlock;
                    if (textBlock != null)
                    {
                        if (string.IsNullOrEmpty(textbox.Text))
                        {
                            textBlock.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            textBlock.Visibility = Visibility.Collapsed;
                        }
                        currentTextBlock = textBlock;
                    }
                    // Verarbeite alle Border (nach den Kategorien)
                    var border = o as Border;
                    if (border != null)
                    {
                        // Borders follow the same rule as headings, but no match brings them back,
                        // so they show only when the search is empty.
                        if (string.IsNullOrEmpty(textbox.Text))
                        {
                            border.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            border.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region CheckBoxEnableReservationForOffers_Unchecked
        //----------------------------------------------------------------------
        private void CheckBoxEnableReservationForOffers_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var caption = _dataCollection.GetTranslation("GridDelete");
                var question = _dataCollection.GetTranslation("QuestionDeleteReservationForOffers");

                // Nothing is saved or deleted unless the user answers Yes.
                if (PopupControls.YesNoDialogue(this, _dataCollection.Configuration, question, caption) == MessageBoxResult.Yes)
                {
                    // ButtonSave_Click is called with a null sender and null arguments. _skipClose
                    // is true only while that call runs and is reset right after it, so the
                    // settings are stored before the reservations are cleared.
                    _skipClose = true;
                    ButtonSave_Click(null, null);
                    _skipClose = false;

                    // Delete reservations for offers
                    var queryString = @"UPDATE positions p
                                    SET DisposedQuantity = 0
                                    WHERE p.DisposedQuantity != 0
                                    AND EXISTS (
	                                    SELECT 1
                                        FROM processes pro
                                        WHERE pro.Hashcode = p.ProcessHashcode
                                        AND pro.Processvariation != 2
                                    );
                                    UPDATE processes pro
                                    SET pro.ReservationStatusHashcode = -1
                                    WHERE pro.Processvariation != 2;";

                    // Both statements run as one command on a fresh connection. The first sets
                    // DisposedQuantity to 0 on positions whose process has a Processvariation
                    // other than 2. The second sets ReservationStatusHashcode to -1 on those same
                    // processes.
                    using (var connection = _dataCollection.Client.CreateOpenConnection())
                    {
                        using (var command = _dataCollection.Client.CreateCommand(queryString, connection))
                        {
                            command.CommandTimeout = 90001;
                            command.ExecuteNonQuery();
                        }
                    }

                    // The same translated text is passed as both message and caption.
                    var text = _dataCollection.GetTranslation("CaptureRestartApplication");
                    PopupControls.InformationDialogue(this, _dataCollection.Configuration, text, text);
                }
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        } 
        #endregion

        #endregion
    }
}
