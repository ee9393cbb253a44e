/*
 * Edits one outgoing mail server through a generated form. The constructor builds the form once
 * and then passes a new, loaded server to AugmentForm; the element list in BuildUI binds each
 * field to a property by name. Save runs Validate and then SaveGeneric. Only if both succeed does
 * it set the creator and editor, store the server, add it to the collection and write a created or
 * edited history entry, depending on whether the server was stored before.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using System.Collections.Generic;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Editor of an outgoing mail server. It starts with a new server; AugmentForm switches it to
    /// an existing one. Save stores the server, adds it to the collection and writes the history.
    /// </summary>
    public class SmtpHandler : GenericHandler<Smtp>
    {
        public SmtpHandler(DataWarehouse.DataCollection dataCollection) : base(dataCollection)
        {
            // The form is built before the new server is handed to AugmentForm, and the title is
            // taken from the configuration's translations.
            BuildUI();
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSmtp");
            AugmentForm(new Smtp() { IsLoaded = true });
        }

        private void BuildUI()
        {
            List<Models.IStorableHandlerUserControl<Smtp>> uiElements = new List<Models.IStorableHandlerUserControl<Smtp>>();

            // One generated control holds every field; it goes into the list handed to the base
            // BuildUI.
            GenericUserControl<Smtp> genericControl = new();

            // Fields appear in list order. Name is the only required field. Port starts at 587 and
            // may not go below 0, UseSsl starts ticked, and the Microsoft 365 fields are
            // explicitly not required.
            List<IGenericUserControlElement> elements = new List<IGenericUserControlElement>
            {
                new StringGenericUserControlElement { BindingPath = nameof(Smtp.Name), LabelText = "FormName", LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left, IsRequired = true },
                new LineGenericUserControlElement(),
                new StringGenericUserControlElement { BindingPath = nameof(Smtp.Host), LabelText = "FormSmtpHost", LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
                new IntGenericUserControlElement { BindingPath = nameof(Smtp.Port), LabelText = "FormPort", Value = 587, MinValue = 0, LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
                new BoolGenericUserControlElement { BindingPath = nameof(Smtp.UseSsl), LabelText = "FormSMTPUseSSL", Value = true, LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
                new StringGenericUserControlElement { BindingPath = nameof(Smtp.User), LabelText = "FormUsername", LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
                new PasswordGenericUserControlElement { BindingPath = nameof(Smtp.Password), LabelText = "FormPassword", LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
                new StringGenericUserControlElement { BindingPath = nameof(Smtp.MailAddress), LabelText = "FormMail", LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
                new StringGenericUserControlElement { BindingPath = nameof(Smtp.DisplayName), LabelText = "FormSender", LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
                new StringGenericUserControlElement { BindingPath = nameof(Smtp.BccReceiver), LabelText = "FormBccReceiver", LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
                new LineGenericUserControlElement(),
                new HeadlineGenericUserControlElement { LabelText = "FormMicrosoft365", LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
                new BoolGenericUserControlElement { BindingPath = nameof(Smtp.UseMicrosoftExchange), LabelText = "FormUseMicrosoft365", LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
                new StringGenericUserControlElement { BindingPath = nameof(Smtp.ClientId), LabelText = "FormClientId", IsRequired = false, LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
                new StringGenericUserControlElement { BindingPath = nameof(Smtp.TenantId), LabelText = "FormTenantId", IsRequired = false, LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
                new PasswordGenericUserControlElement { BindingPath = nameof(Smtp.ClientSecret), LabelText = "FormClientSecret", IsRequired = false, LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
                new StringGenericUserControlElement { BindingPath = nameof(Smtp.UserAccount), LabelText = "FormUserAccount", IsRequired = false, LabelWidth = 190, Width = 450, HorizontalAlignment = HorizontalAlignment.Left },
            };
            genericControl.BuildUI(elements);
            uiElements.Add(genericControl);
            // Height follows the content, while the width stays fixed at 500 and the window cannot
            // be resized.
            this.SizeToContent = SizeToContent.Height;
            this.Width = 500;
            this.ResizeMode = ResizeMode.NoResize;
            BuildUI(uiElements);
        }

        /// <summary>
        /// Saves only when validation passes; a new server gets its creator, is added to the
        /// collection once and gets a "created" history entry, an existing one an "edited" entry.
        /// </summary>
        public override bool Save()
        {
            // When validation fails, success stays false, SaveGeneric is not called and nothing is
            // stored.
            bool success = false;

            if (Validate())
            {
                success = SaveGeneric();
                if (success)
                {
                    // This is read before storing, so it tells whether the server was stored
                    // before this save. A server not yet stored gets both creator and last editor
                    // set to the current user, plus a created history entry.
                    bool isNew = !CurrentStorable.IsStored;
                    if (isNew)
                        CurrentStorable.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    CurrentStorable.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);
                    // AddUnique keeps an edited server from being added to the collection a second
                    // time.
                    _dataCollection.Smtps.AddUnique(CurrentStorable);

                    if (isNew)
                        HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Smtp, CurrentStorable);
                    else
                        HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Smtp, CurrentStorable);
                }
            }

            return success;
        }

        public override bool Validate()
        {
            // Only the generic form checks apply, such as the required Name.
            return ValidateGeneric();
        }
    }
}
