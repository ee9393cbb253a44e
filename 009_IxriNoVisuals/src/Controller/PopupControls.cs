/*
 * Opens the application's modal popup windows and turns the button the user pressed into a
 * MessageBoxResult or a bool. Each helper builds a popup handler from the configuration, message
 * and headline, sets its owner, calls ShowDialog, which blocks until the popup closes, and then
 * reads the popup's button flags. Text is looked up by key in configuration.TranslationCollection,
 * or through DataCollection.CurrentInstance when a headline is missing. The last methods are
 * fixed-text wrappers over YesNoDialogue, OkDialogue and the error popup for particular questions.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Visuals.Handler;
using System.Windows;

namespace IxriNo.Visuals.Controller
{
    public static class PopupControls
    {
        /// <summary>
        /// The result starts as Cancel, so any way of closing other than OK reports Cancel. A null
        /// message falls back to the translated "PopupDelete" text, and the headline joins the
        /// translated delete header and the translated objectName with a space, for example
        /// "Delete" and "Article" give "Delete Article".
        /// </summary>
        public static MessageBoxResult DialogueDeleteObject(this Window owner, Configuration configuration, string objectName, string message = null)
        {
            MessageBoxResult result = MessageBoxResult.Cancel;
            if (message == null)
            {
                message = configuration.TranslationCollection.GetTranslation("PopupDelete");
            }
            var headline = configuration.TranslationCollection.GetTranslation("PopupDeleteHeader") + " " + configuration.TranslationCollection.GetTranslation(objectName);
            var popup = new PopupOkCancelHandler(configuration, message, headline)
            {
                Owner = owner
            };
            popup.ShowDialog();
            if (popup.OK)
            {
                result = MessageBoxResult.OK;
            }
            return result;
        }

        /// <summary>
        /// No is the default, so every outcome other than the Yes flag maps to No; focusedButton is
        /// handed to the popup unchanged.
        /// </summary>
        public static MessageBoxResult YesNoDialogue(Window owner, Configuration configuration, string message, string headline, MessageBoxResult focusedButton = MessageBoxResult.None)
        {
            var result = MessageBoxResult.No;
            var popup = new PopupYesNoHandler(configuration, message, headline, focusedButton)
            {
                Owner = owner
            };
            popup.ShowDialog();
            if (popup.Yes)
            {
                result = MessageBoxResult.Yes;
            }
            return result;
        }

        /// <summary>
        /// Three outcomes: Yes for the normal yes button, OK for the extra button labelled
        /// yesYesButton, and No otherwise. YesYes is checked after Yes, so if both flags were set
        /// the result would be OK.
        /// </summary>
        public static MessageBoxResult YesYesNoDialogue(Window owner, Configuration configuration, string message, string headline, string yesYesButton, MessageBoxResult focusedButton = MessageBoxResult.None)
        {
            var result = MessageBoxResult.No;
            var popup = new PopupYesYesNoHandler(configuration, message, headline, yesYesButton, focusedButton)
            {
                Owner = owner
            };
            popup.ShowDialog();
            if (popup.Yes)
            {
                result = MessageBoxResult.Yes;
            }
            if (popup.YesYes)
            {
                result = MessageBoxResult.OK;
            }
            return result;
        }

        /// <summary>
        /// When the owner is not visible no popup is shown and No is returned at once. If none of
        /// the three flags is set after the dialog closes, the initial Cancel is returned;
        /// windowWidth and confirmationText are passed straight to the popup.
        /// </summary>
        public static MessageBoxResult YesNoCancelDialogue(this Window owner, Configuration configuration, string message, string headline, MessageBoxResult focusedButton = MessageBoxResult.None, int windowWidth = 0, string confirmationText = null)
        {
            var result = MessageBoxResult.Cancel;
            if (owner.Visibility == Visibility.Visible)
            {
                var popup = new PopupYesNoCancelHandler(configuration, message, headline, focusedButton, windowWidth, confirmationText);

                popup.Owner = owner ?? Application.Current.MainWindow;
                popup.ShowDialog();

                if (popup.Yes)
                {
                    result = MessageBoxResult.Yes;
                }
                else if (popup.No)
                {
                    result = MessageBoxResult.No;
                }
                else if (popup.Cancel)
                {
                    result = MessageBoxResult.Cancel;
                }
            }
            else
            {
                return MessageBoxResult.No;
            }
            return result;
        }

        /// <summary>
        /// Purely informational: the cancel button is hidden and the result is always OK. An empty
        /// headline becomes the "Information" translation only when a current DataCollection
        /// instance exists, otherwise it stays as given.
        /// </summary>
        public static MessageBoxResult InformationDialogue(Window owner, Configuration configuration, string message, string headline = null)
        {
            var result = MessageBoxResult.OK;

            if (string.IsNullOrEmpty(headline) && DataCollection.CurrentInstance != null)
            {
                headline = DataCollection.CurrentInstance.GetTranslation("Information");
            }

            var popup = new PopupOkCancelHandler(configuration, message, headline);
            

            // Without an owner the popup is centred on the screen instead of being attached to a
            // window.
            if (owner == null)
            {
                popup.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                popup.Owner = owner;
            }

            popup.ButtonCancel.Visibility = Visibility.Collapsed;
            popup.ShowDialog();
            return result;
        }

        /// <summary>
        /// Always returns OK. An empty headline, the default, is replaced by the "Error"
        /// translation when a current DataCollection instance exists; widePopup fixes the width at
        /// 1000 device-independent units.
        /// </summary>
        public static MessageBoxResult ErrorDialogue(Window owner, Configuration configuration, string message, string headline = "", bool widePopup = false)
        {
            var result = MessageBoxResult.OK;

            if (string.IsNullOrEmpty(headline) && DataCollection.CurrentInstance != null)
            {
                headline = DataCollection.CurrentInstance.GetTranslation("Error");
            }

            var popup = new PopupErrorWarningHandler(configuration, message, headline);            
            if (widePopup)
            {
                popup.Width = 1000;
            }            
            popup.Owner = owner;           
            popup.ButtonCancel.Visibility = Visibility.Collapsed;
            popup.ShowDialog();            
            return result;
        }

        /// <summary>
        /// Reports OK only when the popup's OK flag is set and Cancel in every other case.
        /// </summary>
        public static MessageBoxResult OkCancelDialogue(Window owner, Configuration configuration, string message, string headline)
        {
            var result = MessageBoxResult.Cancel;
            var popup = new PopupOkCancelHandler(configuration, message, headline)
            {
                Owner = owner
            };
            popup.ShowDialog();
            if (popup.OK)
            {
                result = MessageBoxResult.OK;
            }
            return result;
        }

        /// <summary>
        /// Single-button popup with the cancel button collapsed; useTextBox, width and height go to
        /// the popup's constructor.
        /// </summary>
        public static MessageBoxResult OkDialogue(Window owner, Configuration configuration, string message, string headline, bool useTextBox = false, int time = 0, int width = 0, int height = 0)
        {
            var result = MessageBoxResult.OK;
            var popup = new PopupOkCancelHandler(configuration, message, headline, useTextBox, width, height)
            {
                Owner = owner,
                ButtonCancel =
                {
                    Visibility = Visibility.Collapsed
                }
            };

			// The time must be handed over before ShowDialog, because ShowDialog blocks until the
			// popup has closed.
			popup.SetTime(time);
			
			popup.ShowDialog();
			
			if (popup.OK)
            {
                result = MessageBoxResult.OK;
            }
            return result;

        }

        /// <summary>
        /// Uses the "PopupMultipleDelete" text. A static call with three arguments binds to this
        /// overload, since C# prefers the candidate that needs no default argument, while the
        /// extension form owner.DialogueDeleteObject(...) can only reach the overload with the
        /// optional message.
        /// </summary>
        public static MessageBoxResult DialogueDeleteObject(Window owner, Configuration configuration, string objectName)
        {
            MessageBoxResult result = MessageBoxResult.Cancel;
            var message = configuration.TranslationCollection.GetTranslation("PopupMultipleDelete");
            var headline = configuration.TranslationCollection.GetTranslation("PopupDeleteHeader") + " " + configuration.TranslationCollection.GetTranslation(objectName);
            var popup = new PopupOkCancelHandler(configuration, message, headline)
            {
                Owner = owner
            };
            popup.ShowDialog();
            if (popup.OK)
            {
                result = MessageBoxResult.OK;
            }
            return result;
        }

        /// <summary>
        /// Same pattern as the delete dialog, using the archive message and a headline made from
        /// the archive header plus the translated object name.
        /// </summary>
        public static MessageBoxResult DialogueArchiveObject(Window owner, Configuration configuration, string objectName)
        {
            MessageBoxResult result = MessageBoxResult.Cancel;
            var message = configuration.TranslationCollection.GetTranslation("PopupArchive");
            var headline = configuration.TranslationCollection.GetTranslation("PopupArchiveHeader") + " " + configuration.TranslationCollection.GetTranslation(objectName);
            var popup = new PopupOkCancelHandler(configuration, message, headline)
            {
                Owner = owner
            };
            popup.ShowDialog();
            if (popup.OK)
            {
                result = MessageBoxResult.OK;
            }
            return result;
        }

        public static MessageBoxResult DialogueUnarchiveObject(Window owner, Configuration configuration, string objectName, string objectDescription)
        {
            MessageBoxResult result = MessageBoxResult.Cancel;
            var message = configuration.TranslationCollection.GetTranslation("PopupUnarchiveGeneric");
            var headline = configuration.TranslationCollection.GetTranslation("PopupUnarchiveHeader");
            // Both translations are format strings: objectDescription fills the message and
            // objectName fills the headline, so a headline "Unarchive {0}" with objectName "Order
            // 7" becomes "Unarchive Order 7". A placeholder index above {0} makes string.Format
            // throw a FormatException.
            var popup = new PopupOkCancelHandler(configuration, string.Format(message, objectDescription), string.Format(headline, objectName))
            {
                Owner = owner
            };
            popup.ShowDialog();
            if (popup.OK)
            {
                result = MessageBoxResult.OK;
            }
            return result;
        }

        /// <summary>
        /// Maps three custom-labelled buttons to true, false and null. A hidden owner returns null
        /// without showing anything, and null is also returned when no button flag is set.
        /// </summary>
        public static bool? CustomThreeStateDialogue(Window owner, Configuration configuration, string message, string headline, string buttonTrue, string buttonFalse, string buttonNull, MessageBoxResult focusedButton = MessageBoxResult.None)
        {
            bool? result = null;

            if (owner.Visibility != Visibility.Visible)
            {
                return result;
            }
            // Reuses the yes/no/cancel popup and replaces its three button labels with the
            // caller's texts.
            var popup = new PopupYesNoCancelHandler(configuration, message, headline, focusedButton)
            {
                ButtonYes = { Text = buttonTrue},
                ButtonNo = { Text = buttonFalse},
                ButtonCancel = { Text = buttonNull},
                Owner = owner ?? Application.Current.MainWindow,
            };

            popup.ShowDialog();

            if (popup.Yes)
            {
                result = true;
            }
            else if (popup.No)
            {
                result = false;
            }
            else if (popup.Cancel)
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Shows a single-button error popup titled with the "TitleFormularError" translation;
        /// width and height override the popup's size only when positive, so 0 keeps its own size.
        /// </summary>
        public static void ShowValidationErrorPopup(this Window owner, DataCollection dataCollection, string message, bool showSkipMessageCheckbox = false, int width = 0, int height = 0)
        {
            var popup = new PopupErrorWarningHandler(dataCollection.Configuration, message, dataCollection.Configuration.TranslationCollection.GetTranslation("TitleFormularError"))
            {
                Owner = owner,
                ButtonCancel =
                {
                    Visibility = Visibility.Collapsed
                }
            };
            if (width > 0)
            {
                popup.Width = width;
            }
            if (height > 0)
            {
                popup.Height = height;
            }
            popup.ShowDialog();
        }

        public static bool ShowSaveChangesPopup(Window owner, DataCollection dataCollection, string message)
        {
            // Supplies the translated save-changes title and the Save and Close labels for the
            // general overload below.
            return ShowSaveChangesPopup(owner, dataCollection, message, dataCollection.Configuration.TranslationCollection.GetTranslation("TitleFormularSaveChanges"), dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave"), dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClose"));
        }

        /// <summary>
        /// Reuses the error/warning popup but makes its cancel button visible and relabels both
        /// buttons; returns true only when the save (OK) button was pressed.
        /// </summary>
        public static bool ShowSaveChangesPopup(Window owner, DataCollection dataCollection, string message, string title, string saveButtonText, string cancelButtonText)
        {
            var popup = new PopupErrorWarningHandler(dataCollection.Configuration, message, title)
            {
                Owner = owner,
                ButtonCancel =
                {
                    Visibility = Visibility.Visible,
                    Text = cancelButtonText
                },
                ButtonOk =
                {
                    Text = saveButtonText
                }
            };
            popup.ShowDialog();
            return popup.OK;
        }

        public static bool ResetFactorOverride(Window owner, DataCollection dataCollection)
        {
            // True only for a Yes answer; the No button is given focus.
            return YesNoDialogue(
                owner,
                dataCollection.Configuration,
                dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionResetFactorOverride"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineResetFactorOverride"),
                MessageBoxResult.No) == MessageBoxResult.Yes;
        }

        public static bool OpenCollisionTab(Window owner, DataCollection dataCollection)
        {
            // True when OkDialogue reports OK.
            return OkDialogue(
                owner, 
                dataCollection.Configuration, 
                dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCalculateCollisions"), 
                dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCalculateCollisions")) == MessageBoxResult.OK;
        }

        public static void SaveForWarehouseRegulation(Window owner, DataCollection dataCollection)
        {
            // Only informs the user; the dialog result is not used.
            OkDialogue(
                owner,
                dataCollection.Configuration,
                dataCollection.Configuration.TranslationCollection.GetTranslation("InfoSaveForWarehouseRegulation"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineSaveForWarehouseRegulation"));
        }
    }
}
