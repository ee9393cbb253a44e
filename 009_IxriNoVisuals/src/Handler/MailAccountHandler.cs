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

namespace IxriNo.Visuals.Handler
{
	/// <summary>
	/// Builds the edit window for a MailAccount. It has a POP3 section (host, username, password,
	/// port, SSL, delete mail), a Microsoft 365 section (flag, client id, tenant id, client secret,
	/// user account) and a test button. The test handler shows a splash screen, calls Save and
	/// builds a MicrosoftMailServiceController from CurrentStorable's client id, decrypted secret
	/// and tenant id. It then awaits TestMailRead for the user account and reports the collected
	/// messages in a success or error popup. Save validates and persists, then stores the record,
	/// adds it to MailAccounts and refreshes the "Mail" data grid through the ITabManager obtained
	/// from Di.
	/// </summary>
	public class MailAccountHandler : GenericHandler<MailAccount>
	{
		public MailAccountHandler(DataWarehouse.DataCollection dataCollection) : base(dataCollection)
		{
			// The controls are built first, then the title is set, then a new MailAccount whose
			// only preset is IsLoaded is loaded.
			BuildUI();
			Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("MailAccount");
			AugmentForm(new MailAccount() { IsLoaded = true });
		}

		private void BuildUI()
		{
			List<Models.IStorableHandlerUserControl<MailAccount>> UIElements = new List<Models.IStorableHandlerUserControl<MailAccount>>();

			GenericUserControl<MailAccount> genericControl = new();

			// The button is created before the list so its Click handler can be wired here,
			// although it sits near the end of the form.
			var testAccountButton = new ButtonGenericUserControlElement
			{
				LabelText = "FormTestAccount",
				Value = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonTestAccount"),
				LabelWidth = 190,
				Width = 450,
				HorizontalAlignment = HorizontalAlignment.Left
			};
			testAccountButton.Button.Click += Button_Click;

			List<IGenericUserControlElement> elements = new List<IGenericUserControlElement>
			{
				new StringGenericUserControlElement
				{
					// Every element uses label width 190, width 450 and left alignment, inside a
					// window fixed at width 500.
					BindingPath = "Name",
					LabelText = "FormName",
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left,
					IsRequired = true
				},
				new LineGenericUserControlElement(),
				new HeadlineGenericUserControlElement
				{
					LabelText = "FormPop3",
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left
				},
				new StringGenericUserControlElement
				{
					BindingPath = "Host",
					LabelText = "FormHost",
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left
				},
				new StringGenericUserControlElement
				{
					BindingPath = "Username",
					LabelText = "FormUsername",
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left
				},
				new PasswordGenericUserControlElement
				{
					BindingPath = "Password",
					LabelText = "FormPassword",
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left
				},
				new IntGenericUserControlElement
				{
					BindingPath = "Port",
					LabelText = "FormPort",
					Value = 995,
					MinValue = 0,
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left
				},
				new BoolGenericUserControlElement
				{
					BindingPath = "EnableSsl",
					LabelText = "FormSMTPUseSSL",
					Value = true,
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left
				},
				new BoolGenericUserControlElement
				{
					BindingPath = "DeleteMail",
					LabelText = "FormDeleteMail",
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left
				},
				new LineGenericUserControlElement(),
				new HeadlineGenericUserControlElement
				{
					LabelText = "FormMicrosoft365",
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left
				},
				new BoolGenericUserControlElement
				{
					BindingPath = nameof(MailAccount.UseMicrosoftExchange),
					LabelText = "FormUseMicrosoft365",
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left,
				},
				new StringGenericUserControlElement
				{
					BindingPath = nameof(MailAccount.ClientId),
					LabelText = "FormClientId",
					IsRequired = false,
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left
				},
				new StringGenericUserControlElement
				{
					BindingPath = nameof(MailAccount.TenantId),
					LabelText = "FormTenantId",
					IsRequired = false,
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left
				},
				new PasswordGenericUserControlElement
				{
					BindingPath = nameof(MailAccount.ClientSecret),
					LabelText = "FormClientSecret",
					IsRequired = false,
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left
				},
				new StringGenericUserControlElement
				{
					BindingPath = nameof(MailAccount.UserAccount),
					LabelText="FormUserAccount",
					IsRequired = false,
					LabelWidth = 190,
					Width = 450,
					HorizontalAlignment = HorizontalAlignment.Left
				},
				testAccountButton,
				new LineGenericUserControlElement(),
			};
			genericControl.BuildUI(elements);
			UIElements.Add(genericControl);
			this.SizeToContent = SizeToContent.Height;
			this.Width = 500;
			this.ResizeMode = System.Windows.ResizeMode.NoResize;
			BuildUI(UIElements);
		}

		/// <summary>
		/// Declared async void to fit the Click event signature. Every exception, including those
		/// after the await, lands in the catch blocks below.
		/// </summary>
		private async void Button_Click(object sender, RoutedEventArgs e)
		{
			var messageBuilder = new StringBuilder();

			try
			{
				// The splash screen appears before Save runs, and the finally block stops it on
				// every path.
				SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

				//Save changes
				this.Save();

				// The test reads its settings from CurrentStorable after the Save call above. The
				// Save result doesn't decide whether the test runs.
				bool successful = true;

				// This stays null if the constructor throws, and then the connection test below is
				// skipped.
				DataWarehouse.Controller.MicrosoftMailServiceController microsoftMailServiceController = null;

				//Create Microsoft mail service
				try
				{
					microsoftMailServiceController = new DataWarehouse.Controller.MicrosoftMailServiceController(CurrentStorable.ClientId, CurrentStorable.ClientSecretDecrypted, CurrentStorable.TenantId);
				}
				catch (Exception ex)
				{
					successful = false;
					// The inner exception's message is preferred when one exists, otherwise the
					// exception's own message is used. Each failure adds one line to the report.
					if (ex.InnerException != null)
						messageBuilder.AppendLine(ex.InnerException?.Message);
					else
						messageBuilder.AppendLine(ex.Message);
				}
				
				//Test connection
				if (microsoftMailServiceController != null) 
				{
					try
					{
						// The mailbox tested is the one named in UserAccount.
						await microsoftMailServiceController.TestMailRead(CurrentStorable.UserAccount);
					}
					catch (Exception ex)
					{
						successful = false;
						if (ex.InnerException != null)
							messageBuilder.AppendLine(ex.InnerException?.Message);
						else
							messageBuilder.AppendLine(ex.Message);
					}
				}

				// The flag stays true only when neither catch ran, so in that case the builder is
				// empty and the popup shows just the success text.
				if (successful)
				{
					messageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("SuccessMessageMicrosoftAccountIntegration"));
					var caption = _dataCollection.Configuration.TranslationCollection.GetTranslation("Success");

					PopupControls.OkDialogue(this, _dataCollection.Configuration, messageBuilder.ToString(), caption, false);
				}
				else
					PopupControls.ShowValidationErrorPopup(this, _dataCollection, messageBuilder.ToString(), false);
			}
			catch (Exception ex)
			{
				// Reached when something outside the two inner try blocks throws, such as the
				// splash screen or Save. The message is appended to any lines already collected.
				messageBuilder.AppendLine(ex.Message);
				PopupControls.ShowValidationErrorPopup(this, _dataCollection, messageBuilder.ToString(), false);
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(true, this);
			}
		}

		public override bool Save()
		{
			bool success = false;

			if (Validate())
			{
				success = SaveGeneric();
				if (success)
				{
					CurrentStorable.HasChanged = true;
					StoringProcessor.HandleStorable(CurrentStorable);
					// Only after a successful save is the record added and the data grid keyed
					// "Mail" refreshed, so the grid reflects the stored account.
					_dataCollection.MailAccounts.AddUnique(CurrentStorable);

					// Refresh Mail datagrid
					Di.Get<Models.ITabManager>().RefreshDataGrid(@"Mail");
				}
			}

			return success;
		}

		public override bool Validate()
		{
			return ValidateGeneric();
		}
	}
}
