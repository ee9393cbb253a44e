/*
 * Defines the dialog for a ReminderCategory, built from generic form elements. It has a required
 * name, a lock flag, and Microsoft calendar settings: client id, tenant id, a masked client
 * secret, user account and calendar name. It also has a default-for-import flag and a button that
 * tests the calendar connection. The test button saves the form first, then builds a
 * MicrosoftCalendarServiceController from the stored settings and runs its read, write and delete
 * test. The outcome is reported in a success dialog or an error popup. Save and Validate follow
 * the same generic pattern as the other category handlers: validate, save, mark as changed, store,
 * and add uniquely to the collection.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace IxriNo.Visuals.Handler
{
    public class ReminderCategoryHandler : GenericHandler<ReminderCategory>
    {
        public ReminderCategoryHandler(DataCollection dataCollection)
            : base(dataCollection)
        {
            var storableHandlerUserControlList = new List<IxriNo.Visuals.Models.IStorableHandlerUserControl<ReminderCategory>>();

            var StorableHandlerUserControl = new GenericUserControl<ReminderCategory>();
            var nonGenericGenericTileElements = new List<IGenericUserControlElement>();

            // Text
            nonGenericGenericTileElements.Add(new StringGenericUserControlElement()
            {
                BindingPath = "Name",
                LabelText = "FormName",
                IsRequired = true,
                LabelWidth = 190,
                Width = 450,
                HorizontalAlignment = HorizontalAlignment.Left
            });
            // Every element shares a 190-pixel label width inside a 450-pixel row, so the labels
            // line up in one column.
            nonGenericGenericTileElements.Add(new BoolGenericUserControlElement()
            {
                BindingPath = "LockDetailsUntilNewEntry",
                LabelText = "FormLockDetailsUntilNewEntry",
                LabelWidth = 190,
                Width = 450,
                HorizontalAlignment = HorizontalAlignment.Left
            });
            // A line element separates the general fields from the calendar integration settings
            // that follow.
            nonGenericGenericTileElements.Add(new LineGenericUserControlElement());
            nonGenericGenericTileElements.Add(new BoolGenericUserControlElement()
            {
                BindingPath = "UseMicrosoftCalendar",
                LabelText = "FormUseMicrosoftCalendar",
                LabelWidth = 190,
                Width = 450,
                HorizontalAlignment = HorizontalAlignment.Left
            });
            nonGenericGenericTileElements.Add(new StringGenericUserControlElement()
            {
                BindingPath = "ClientId",
                LabelText = "FormClientId",
                IsRequired = false,
                LabelWidth = 190,
                Width = 450,
                HorizontalAlignment = HorizontalAlignment.Left
            });
            nonGenericGenericTileElements.Add(new StringGenericUserControlElement()
            {
                BindingPath = "TenantId",
                LabelText = "FormTenantId",
                IsRequired = false,
                LabelWidth = 190,
                Width = 450,
                HorizontalAlignment = HorizontalAlignment.Left
            });
            // The client secret uses a password element, so its value is masked in the form.
            nonGenericGenericTileElements.Add(new PasswordGenericUserControlElement()
            {
                BindingPath = "ClientSecret",
                LabelText = "FormClientSecret",
                IsRequired = false,
                LabelWidth = 190,
                Width = 450,
                HorizontalAlignment = HorizontalAlignment.Left
            });
            nonGenericGenericTileElements.Add(new StringGenericUserControlElement()
            {
                BindingPath = "UserAccount",
                LabelText = "FormUserAccount",
                IsRequired = false,
                LabelWidth = 190,
                Width = 450,
                HorizontalAlignment = HorizontalAlignment.Left
            });
            nonGenericGenericTileElements.Add(new StringGenericUserControlElement()
            {
                BindingPath = "CalendarName",
                LabelText = "FormCalendarName",
                IsRequired = false,
                LabelWidth = 190,
                Width = 450,
                HorizontalAlignment = HorizontalAlignment.Left
            });
            nonGenericGenericTileElements.Add(new BoolGenericUserControlElement()
            {
                BindingPath = "IsDefaultForImport",
                LabelText = "FormIsDefaultForImport",
                LabelWidth = 190,
                Width = 450,
                HorizontalAlignment = HorizontalAlignment.Left
            });
            // The button caption is translated here, while LabelText is passed as a key like the
            // other elements.
            var testCalendarButtonValue = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTestCalendar");
            var testCalendarButton = new ButtonGenericUserControlElement()
            {
                LabelText = "FormTestCalendar",
                Value = testCalendarButtonValue,
                LabelWidth = 190,
                Width = 450,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // The click handler is attached to the element's Button before the element is added to
            // the UI.
            testCalendarButton.Button.Click += Button_Click;
            nonGenericGenericTileElements.Add(testCalendarButton);

            StorableHandlerUserControl.BuildUI(nonGenericGenericTileElements);

            storableHandlerUserControlList.Add(StorableHandlerUserControl);

            this.SizeToContent = SizeToContent.Height;
            this.Width = 500;
            this.ResizeMode = ResizeMode.NoResize;

            BuildUI(storableHandlerUserControlList);
            this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderCategory");

            AugmentForm(new ReminderCategory() { IsLoaded = true });
        }
        /// <summary>
        /// Runs the calendar test behind a loading splash screen. Errors from building the
        /// controller and from the test are collected separately, using the inner exception's
        /// message when there is one. The test runs only if the controller was built. The finally
        /// block closes the splash screen in every case, including after the awaited test finishes
        /// or throws.
        /// </summary>
        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            var messageBuilder = new StringBuilder();
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                // The return value of Save is not used; the test then reads its settings from
                // CurrentStorable, whatever the result.
                Save();

                var successful = true;

                MicrosoftCalendarServiceController microsoftCalendarServiceController = null;
                try
                {
                    microsoftCalendarServiceController = new MicrosoftCalendarServiceController
                        (
                            this.CurrentStorable.ClientId,
                            this.CurrentStorable.ClientSecretDecrypted,
                            this.CurrentStorable.TenantId
                        );

                }
                catch (Exception ex)
                {
                    successful = false;

                    // The inner exception's message is preferred when there is one; otherwise the
                    // outer message is used.
                    if (ex.InnerException != null)
                    {
                        messageBuilder.AppendLine(ex.InnerException?.Message);
                    }
                    else
                    {
                        messageBuilder.AppendLine(ex.Message);
                    }
                }

                // A null controller means construction failed and the error is already recorded,
                // so the test step is skipped.
                if (microsoftCalendarServiceController != null)
                {
                    try
                    {
                        await microsoftCalendarServiceController.TestCalendarReadWriteDelete(this.CurrentStorable.UserAccount, this.CurrentStorable.CalendarName);

                    }
                    catch (Exception ex)
                    {
                        successful = false;
                        if (ex.InnerException != null)
                        {
                            messageBuilder.AppendLine(ex.InnerException?.Message);
                        }
                        else
                        {
                            messageBuilder.AppendLine(ex.Message);
                        }
                    }
                }

                // On success the builder holds no error lines, so the dialog shows only the
                // success text.
                if (successful)
                {
                    messageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("SuccessMessageMicrosoftCalendarIntegration"));

                    var caption = _dataCollection.Configuration.TranslationCollection.GetTranslation("Success");

                    PopupControls.OkDialogue(this, _dataCollection.Configuration, messageBuilder.ToString(), caption, false);
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, messageBuilder.ToString());
                }
            }
            catch (Exception ex)
            {
                messageBuilder.AppendLine(ex.Message);
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, messageBuilder.ToString());
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(topMostWindow: this);
            }
        }

        public void AugmentGrid(ReminderCategory reminderCategory) { }

        /// <summary>
        /// After a successful generic save, the category is marked as changed and stored. AddUnique
        /// keeps the collection free of duplicate entries when the form is saved again, for example
        /// by the test button.
        /// </summary>
        public override bool Save()
        {
            bool saved = false;

            if (Validate())
            {
                saved = SaveGeneric();

                if (saved)
                {
                    this.CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(this.CurrentStorable);

                    this._dataCollection.ReminderCategories.AddUnique(this.CurrentStorable);
                }
            }
            return saved;
        }

        public override bool Validate()
        {
            return ValidateGeneric();
        }
    }
}
