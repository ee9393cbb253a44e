/*
 * A WPF user control for choosing four accounts (national, international, economic union and
 * fiscal unity), each from its own combo box, with a button beside each one that creates a new
 * account through a modal dialog. Initialize must run first: it stores the data collection and
 * owner window, fills the combo boxes and registers the commands, and rendering and the rights
 * check both read the stored data collection. A selection change copies the chosen account into
 * the matching property and raises the matching Changed event. AugmentForm loads existing accounts
 * into the combos and sets the use-accounts checkbox, and that checkbox decides whether the
 * account grid is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Handler;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources
{
   /// <summary>
   /// Interaction logic for AccountSelectionUserControl.xaml
   /// </summary>
   public partial class AccountSelectionUserControl : UserControl
   {
      #region - Variables
      // ############################################################################
      DataCollection _dataCollection;
      /// <summary>
      /// Window passed as Owner to the account dialog in CreateNewAccount, so the dialog opens as a
      /// child of the hosting window.
      /// </summary>
      Window _owner;
      #endregion
      // ############################################################################

      #region - DependencyProperties

      public static readonly DependencyProperty NationalAccountIsMandatoryProperty =
         DependencyProperty.Register("NationalAccountIsMandatory", typeof(bool), typeof(AccountSelectionUserControl),
                                    new PropertyMetadata(false, new PropertyChangedCallback(OnNationalAccountIsMandatoryChanged)));

      /// <summary>
      /// Defaults to true. When set to false, the callback forces UseAccounts on and hides the
      /// checkbox grid, so the accounts can no longer be switched off.
      /// </summary>
      public static readonly DependencyProperty ShowCheckBoxUseAccountsProperty =
        DependencyProperty.Register("ShowCheckBoxUseAccounts", typeof(bool), typeof(AccountSelectionUserControl),
                                   new PropertyMetadata(true, new PropertyChangedCallback(ShowCheckBoxUseAccountsChanged))); 

      #endregion
      // ############################################################################

      #region - Properties
      public bool UseAccounts { get; set; }

      /// <summary>
      /// Updated only by the SelectionChanged handlers. Picking the blank first entry sets the
      /// property to null, because that entry is a string and "as Account" yields null.
      /// </summary>
      public Account NationalAccount { get; set; }
      public Account InternationalAccount { get; set; }
      public Account EconomicUnionAccount { get; set; }
      public Account FiscalUnityAccount { get; set; }

      /// <summary>
      /// Read by the rights check, so read-only mode also disables all four new-account commands,
      /// not just the controls that EnableReadOnlyForm switches off directly.
      /// </summary>
      public bool IsReadOnly { get; set; }


      /// <summary>
      /// One command per new-account image button. They are public fields, and
      /// HandleCommandBindings attaches them to the buttons and to this control's CommandBindings.
      /// </summary>
      public RoutedCommand CommandNewNationalAccount = new RoutedCommand();
      public RoutedCommand CommandNewInternationalAccount = new RoutedCommand();
      public RoutedCommand CommandNewEconomicUnionAccount = new RoutedCommand();
      public RoutedCommand CommandNewFiscalUnityAccount = new RoutedCommand();
      #endregion
      // ############################################################################

      #region - Events
      // ############################################################################

      public event RoutedEventHandler UseAccountCheckedChanged;

      /// <summary>
      /// Raised only when a combo's selection differs from the stored property, after that property
      /// has been updated.
      /// </summary>
      public event RoutedEventHandler NationalAccountChanged;
      public event RoutedEventHandler InternationalAccountChanged;
      public event RoutedEventHandler EconomicUnionAccountChanged;
      public event RoutedEventHandler FiscalUnityAccountChanged;

      /// <summary>
      /// Raised only after the account dialog reports a save. They forward the RoutedEventArgs of
      /// the executed command.
      /// </summary>
      public event RoutedEventHandler NationalAccountCreated;
      public event RoutedEventHandler InternationalAccountCreated;
      public event RoutedEventHandler EconomicUnionAccountCreated;
      public event RoutedEventHandler FiscalUnityAccountCreated; 
      #endregion
      // ############################################################################

      #region - Handler
      public static void OnNationalAccountIsMandatoryChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
         // Makes the national label bold when the account is mandatory and normal otherwise, the
         // same rule SetMandatoryField applies. Any exception is logged and swallowed, so a bad
         // cast never reaches the caller.
         try
         {
            if ((bool)e.NewValue)
            {
               ((AccountSelectionUserControl)sender).LabelNationalAccount.FontWeight = FontWeights.Bold;
            }
            else
            {
               ((AccountSelectionUserControl)sender).LabelNationalAccount.FontWeight = FontWeights.Normal;
            }
         }
         catch (Exception ex)
         {
            ex.Log();
         }
      }

      /// <summary>
      /// Setting this wrapper goes through SetValue, so the change callback runs. WPF calls it only
      /// when the value actually changes, which means the default of false never triggers it.
      /// </summary>
      public bool NationalAccountIsMandatory
      {
         get { return (bool)GetValue(NationalAccountIsMandatoryProperty); }
         set { SetValue(NationalAccountIsMandatoryProperty, value); }
      }

      public static void ShowCheckBoxUseAccountsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
      {
         try
         {
            AccountSelectionUserControl accountSelectionUserControl = (AccountSelectionUserControl)sender;

            // Showing the checkbox only reveals its grid. UseAccounts and the checkbox state stay
            // as they were.
            if ((bool)e.NewValue)
            {
               accountSelectionUserControl.GridUseAccounts.Visibility = Visibility.Visible;
            }
            else
            {
               // With the checkbox hidden, accounts are forced on: the property and the checkbox
               // are both set to true before the grid is hidden. Hidden, unlike Collapsed, keeps
               // the grid's layout space.
               accountSelectionUserControl.UseAccounts = true;
               accountSelectionUserControl.CheckBoxUseAccounts.IsChecked = true;
               accountSelectionUserControl.GridUseAccounts.Visibility = Visibility.Hidden;
            }
         }
         catch (Exception ex)
         {
            ex.Log();
         }
      }

      public bool ShowCheckBoxUseAccounts
      {
         get { return (bool)GetValue(ShowCheckBoxUseAccountsProperty); }
         set { SetValue(ShowCheckBoxUseAccountsProperty, value); }
      }
      #endregion
      // ############################################################################

      #region - Functions & Procedures

      public AccountSelectionUserControl()
      {
         // Builds the XAML elements. The combo boxes stay empty and no commands are bound until
         // Initialize is called.
         InitializeComponent();
      }

      /// <summary>
      /// Initialize the User Control
      /// </summary>
      /// <param name="owner">WPF Window</param>
      /// <param name="dataCollection">IxriNo Data</param>
      public void Initialize(Window owner, DataCollection dataCollection)
      {
         // Both fields must be stored before rendering, because RenderAccountCollection reads
         // _dataCollection.Accounts and the dialog later uses _owner.
         _dataCollection = dataCollection;
         _owner = owner;

         // Every combo is filled from the same filtered, sorted list, with a blank entry first and
         // no selection yet.
         RenderAccountCollection(this.ComboBoxNationalAccount);
         RenderAccountCollection(this.ComboBoxInternationalAccount);
         RenderAccountCollection(this.ComboBoxEconomicUnionAccount);
         RenderAccountCollection(this.ComboBoxFiscalUnityAccount);

         // Each call adds another set of four bindings to CommandBindings.
         HandleCommandBindings();
      }

      /// <summary>
      /// Connects the commands with the new account buttons
      /// </summary>
      public void HandleCommandBindings()
      {
         // Executed runs the image's create handler and CanExecute runs CanCreateAccount. Because
         // the binding sits on this control, commands raised by its child buttons route up to it.
         CommandBinding commandBindingNewNationalAccount = new CommandBinding(CommandNewNationalAccount, ImageNewNationalAccount_MouseLeftButtonUp, CanCreateAccount);
         this.CommandBindings.Add(commandBindingNewNationalAccount);
         this.ImageNewNationalAccount.Command = this.CommandNewNationalAccount;

         CommandBinding commandBindingNewInternationalAccount = new CommandBinding(CommandNewInternationalAccount, ImageNewInternationalAccount_MouseLeftButtonUp, CanCreateAccount);
         this.CommandBindings.Add(commandBindingNewInternationalAccount);
         this.ImageNewInternationalAccount.Command = this.CommandNewInternationalAccount;

         CommandBinding commandBindingNewEconomicUnionAccount = new CommandBinding(CommandNewEconomicUnionAccount, ImageNewEconomicUnionAccount_MouseLeftButtonUp, CanCreateAccount);
         this.CommandBindings.Add(commandBindingNewEconomicUnionAccount);
         this.ImageNewEconomicUnionAccount.Command = this.CommandNewEconomicUnionAccount;

         CommandBinding commandBindingNewFiscalUnityAccount = new CommandBinding(CommandNewFiscalUnityAccount, ImageNewFiscalUnityAccount_MouseLeftButtonUp, CanCreateAccount);
         this.CommandBindings.Add(commandBindingNewFiscalUnityAccount);
         this.ImageNewFiscalUnityAccount.Command = this.CommandNewFiscalUnityAccount;
      }

      /// <summary>
      /// Translates all labels and tooltips of the User Control
      /// </summary>
      /// <param name="controlTranslator">The Controltranslator</param>
      public void Translate(ControlTranslator controlTranslator)
      {
         // Label texts come from the translator by key. All four image buttons share the same
         // tooltip key.
         controlTranslator.TranslateLabel(this.LabelUseAccounts, "FormUseAccounts");
         controlTranslator.TranslateLabel(this.LabelNationalAccount, "FormNationalAccount");
         controlTranslator.TranslateLabel(this.LabelInternationalAccount, "FormInternationalAccount");
         controlTranslator.TranslateLabel(this.LabelEconomicUnionAccount, "FormEconomicUnionAccount");
         controlTranslator.TranslateLabel(this.LabelFiscalUnityAccount, "FormFiscalUnityAccount");

         controlTranslator.TranslateToolTipOfButton(this.ImageNewNationalAccount, "ToolTipButtonNewAccount");
         controlTranslator.TranslateToolTipOfButton(this.ImageNewInternationalAccount, "ToolTipButtonNewAccount");
         controlTranslator.TranslateToolTipOfButton(this.ImageNewEconomicUnionAccount, "ToolTipButtonNewAccount");
         controlTranslator.TranslateToolTipOfButton(this.ImageNewFiscalUnityAccount, "ToolTipButtonNewAccount");
      }

      /// <summary>
      /// Sets the IsReadOnly for the form
      /// </summary>
      /// <param name="isReadOnly">IsReadOnly</param>
      public void EnableReadOnlyForm(bool isReadOnly)
      {
         // Only the checkbox and the combos are disabled here. The image buttons follow through
         // CanCreateAccount, which reads IsReadOnly when WPF requeries the commands.
         this.IsReadOnly = isReadOnly;
         this.CheckBoxUseAccounts.IsEnabled = !isReadOnly;
         this.ComboBoxNationalAccount.IsEnabled = !isReadOnly;
         this.ComboBoxInternationalAccount.IsEnabled = !isReadOnly;
         this.ComboBoxEconomicUnionAccount.IsEnabled = !isReadOnly;
         this.ComboBoxFiscalUnityAccount.IsEnabled = !isReadOnly;
      }

      /// <summary>
      /// Enable the Visibility by Restriction
      /// </summary>
      /// <param name="ownerType">OwnerType of the Restriction context</param>
      /// <param name="property">Restriction Property</param>
      public void EnableRestrictionChecks(OwnerType ownerType, string property)
      {
         // Every label, combo, checkbox and image is checked against the caller's restriction
         // property.
         RestrictionController.EnableRestrictionChecks(this.CheckBoxUseAccounts, ownerType, property);
         RestrictionController.EnableRestrictionChecks(this.LabelUseAccounts, ownerType, property);
         RestrictionController.EnableRestrictionChecks(this.LabelNationalAccount, ownerType, property);
         RestrictionController.EnableRestrictionChecks(this.ComboBoxNationalAccount, ownerType, property);
         RestrictionController.EnableRestrictionChecks(this.ImageNewNationalAccount, ownerType, property);
         RestrictionController.EnableRestrictionChecks(this.LabelInternationalAccount, ownerType, property);
         RestrictionController.EnableRestrictionChecks(this.ComboBoxInternationalAccount, ownerType, property);
         RestrictionController.EnableRestrictionChecks(this.ImageNewInternationalAccount, ownerType, property);
         RestrictionController.EnableRestrictionChecks(this.LabelEconomicUnionAccount, ownerType, property);
         RestrictionController.EnableRestrictionChecks(this.ComboBoxEconomicUnionAccount, ownerType, property);
         RestrictionController.EnableRestrictionChecks(this.ImageNewEconomicUnionAccount, ownerType, property);
         RestrictionController.EnableRestrictionChecks(this.LabelFiscalUnityAccount, ownerType, property);
         RestrictionController.EnableRestrictionChecks(this.ComboBoxFiscalUnityAccount, ownerType, property);
         RestrictionController.EnableRestrictionChecks(this.ImageNewFiscalUnityAccount, ownerType, property);
         // If the use-accounts label is still visible and enabled after the first pass, the
         // checkbox and label are checked once more against the "UseAccounts" property. This
         // second check can only further restrict elements that the first check left usable.
         if (this.LabelUseAccounts.Visibility == Visibility.Visible && this.LabelUseAccounts.IsEnabled)
         {
            RestrictionController.EnableRestrictionChecks(this.CheckBoxUseAccounts, ownerType, "UseAccounts");
            RestrictionController.EnableRestrictionChecks(this.LabelUseAccounts, ownerType, "UseAccounts");
         }
      }

      /// <summary>
      /// Augment form with data
      /// </summary>
      public void AugmentForm(Account nationalAccount, Account internationalAccount, Account economicUnionAccount, Account fiscalUnityAccount)
      {         
         // Tracks whether any given account could be selected. Only accounts actually found in a
         // combo count.
         bool accountFound = false;

         // Items.Contains compares through Equals. An account that was filtered out of the list,
         // for example one without a Tax, is not found.
         if (nationalAccount != null && this.ComboBoxNationalAccount.Items.Contains(nationalAccount))
         {
            // Setting SelectedItem raises the combo's SelectionChanged, which updates
            // NationalAccount and can raise NationalAccountChanged.
            this.ComboBoxNationalAccount.SelectedItem = nationalAccount;            
            accountFound = true;
         }
         else if (nationalAccount == null)
         {
            this.ComboBoxNationalAccount.SelectedItem = null;           
         }

         if (internationalAccount != null && this.ComboBoxInternationalAccount.Items.Contains(internationalAccount))
         {
            this.ComboBoxInternationalAccount.SelectedItem = internationalAccount;           
            accountFound = true;
         }
         else if (internationalAccount == null)
         {
            this.ComboBoxInternationalAccount.SelectedItem = null;           
         }

         if (economicUnionAccount != null && this.ComboBoxEconomicUnionAccount.Items.Contains(economicUnionAccount))
         {
            this.ComboBoxEconomicUnionAccount.SelectedItem = economicUnionAccount;           
            accountFound = true;
         }
         else if (economicUnionAccount == null)
         {
            this.ComboBoxEconomicUnionAccount.SelectedItem = null;            
         }

         if (fiscalUnityAccount != null && this.ComboBoxFiscalUnityAccount.Items.Contains(fiscalUnityAccount))
         {
            this.ComboBoxFiscalUnityAccount.SelectedItem = fiscalUnityAccount;            
            accountFound = true;
         }
         else if (fiscalUnityAccount == null)
         {
            this.ComboBoxFiscalUnityAccount.SelectedItem = null;            
         }

         // Example: national null and international found gives a checked box. All four null, or
         // none of the given accounts in the lists, gives an unchecked box.
         if (accountFound)
         {
            CheckBoxUseAccounts.IsChecked = true;
         }
         else
         {
            CheckBoxUseAccounts.IsChecked = false;
         }
      }

      /// <summary>
      /// Set the font weight of the national account label by its mandatory state
      /// </summary>
      private void SetMandatoryField()
      {
         // Applies the same bold/normal rule as the dependency property callback, reading the
         // current property value instead of change arguments.
         if (this.NationalAccountIsMandatory)
         {
            this.LabelNationalAccount.FontWeight = System.Windows.FontWeights.Bold;
         }
         else
         {
            this.LabelNationalAccount.FontWeight = System.Windows.FontWeights.Normal;
         }
      }

      /// <summary>
      /// Check UserRights for new Accounts
      /// </summary>
      private void CanCreateAccount(object sender, CanExecuteRoutedEventArgs e)
      {
         // The command is enabled only when the form is not read-only and the current user's
         // combined rights bitmask grants CREATE within the ACCOUNT container. Both checks need
         // _dataCollection from Initialize.
         CheckRights(e, "ACCOUNT", "CREATE");
      }

      /// <summary>
      /// Function to evaluate the User Rights.
      /// </summary>
      private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
      {
         //### Check BindingRights
         e.CanExecute = !IsReadOnly && _dataCollection.Configuration.ProoveUserRight(_dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
      }

      /// <summary>
      /// Toggle the visibility of the Account Grid.
      /// </summary>
      private void CheckBoxUseAccounts_CheckedChanged(object sender, RoutedEventArgs e)
      {
         try
         {
            // IsChecked is a nullable bool. In the indeterminate state .Value throws, and the
            // catch below logs the exception.
            this.UseAccounts = CheckBoxUseAccounts.IsChecked.Value;

            // The grid is shown when accounts are in use, or whenever the checkbox itself is
            // hidden. Otherwise it is Hidden, keeping its layout space.
            if (UseAccounts || !ShowCheckBoxUseAccounts)
            {
               this.GridAccounts.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
               this.GridAccounts.Visibility = System.Windows.Visibility.Hidden;
            }

            // Raised on every checkbox change, after the grid visibility has been updated, whether
            // the box was checked or unchecked.
            if (UseAccountCheckedChanged != null)
            {
               UseAccountCheckedChanged(this, new RoutedEventArgs());
            }
         }
         catch (Exception ex)
         {
            ex.Log();
         }
      }

      
      private void ComboBoxNationalAccount_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // The blank "" item is not an Account, so selecting it yields null here.
         Account selectedAccount = this.ComboBoxNationalAccount.SelectedItem as Account;

         // A selection equal to the stored property raises nothing. Because Items.Clear drops the
         // selection, a re-render with keepSelection can pass through null and back to the same
         // account, so this event can fire twice.
         if (selectedAccount != this.NationalAccount)
         {
            this.NationalAccount = selectedAccount;

            if (NationalAccountChanged != null)
            {
               this.NationalAccountChanged(this, new RoutedEventArgs());
            }
         }         
      }
      
      /// <summary>
      /// Same rule as the national combo, applied to InternationalAccount and its Changed event.
      /// </summary>
      private void ComboBoxInternationalAccount_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         Account selectedAccount = this.ComboBoxInternationalAccount.SelectedItem as Account;

         if (selectedAccount != this.InternationalAccount)
         {
            this.InternationalAccount = selectedAccount;

            if (InternationalAccountChanged != null)
            {
               this.InternationalAccountChanged(this, new RoutedEventArgs());
            }
         }       
      }
      
      /// <summary>
      /// Same rule as the national combo, applied to EconomicUnionAccount and its Changed event.
      /// </summary>
      private void ComboBoxEconomicUnionAccount_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         Account selectedAccount = this.ComboBoxEconomicUnionAccount.SelectedItem as Account;

         if (selectedAccount != this.EconomicUnionAccount)
         {
            this.EconomicUnionAccount = selectedAccount;

            if (EconomicUnionAccountChanged != null)
            {
               this.EconomicUnionAccountChanged(this, new RoutedEventArgs());
            }
         }
      }
      
      /// <summary>
      /// Same rule as the national combo, applied to FiscalUnityAccount and its Changed event.
      /// </summary>
      private void ComboBoxFiscalUnityAccount_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         Account selectedAccount = this.ComboBoxFiscalUnityAccount.SelectedItem as Account;

         if (selectedAccount != this.FiscalUnityAccount)
         {
            this.FiscalUnityAccount = selectedAccount;

            if (FiscalUnityAccountChanged != null)
            {
               this.FiscalUnityAccountChanged(this, new RoutedEventArgs());
            }
         }
      }

      /// <summary>
      /// A new national account
      /// </summary>
      private void ImageNewNationalAccount_MouseLeftButtonUp(object sender, RoutedEventArgs e)
      {
         try
         {
            Account newAccount;

            // Nothing happens if the dialog was closed without saving.
            if (CreateNewAccount(out newAccount))
            {
               // All four combos are rebuilt so the new account appears everywhere. The other
               // three keep their selections, while this one is rebuilt without keepSelection and
               // then moved to the new account.
               RenderAccountCollection(this.ComboBoxNationalAccount);
               RenderAccountCollection(this.ComboBoxInternationalAccount, true);
               RenderAccountCollection(this.ComboBoxEconomicUnionAccount, true);
               RenderAccountCollection(this.ComboBoxFiscalUnityAccount, true);

               // The new account is selected only if it passed the Tax filter. Otherwise this
               // combo is left without a selection.
               if (this.ComboBoxNationalAccount.Items.Contains(newAccount))
               {
                  this.ComboBoxNationalAccount.SelectedItem = newAccount;
               }

               if (NationalAccountCreated != null)
               {
                  // Listeners receive the command's event args, not args created for this event.
                  NationalAccountCreated(this, e);
               }             
            }         
         }
         catch (Exception ex)
         {
            ex.Log();
         }
      }
      
      /// <summary>
      /// A new international account
      /// </summary>
      private void ImageNewInternationalAccount_MouseLeftButtonUp(object sender, RoutedEventArgs e)
      {
         try
         {
            Account newAccount;

            // Mirrors the national handler: on save, the other three combos keep their selection
            // and this combo moves to the new account.
            if (CreateNewAccount(out newAccount))
            {
               RenderAccountCollection(this.ComboBoxNationalAccount, true);
               RenderAccountCollection(this.ComboBoxInternationalAccount);
               RenderAccountCollection(this.ComboBoxEconomicUnionAccount, true);
               RenderAccountCollection(this.ComboBoxFiscalUnityAccount, true);               

               if (this.ComboBoxInternationalAccount.Items.Contains(newAccount))
               {
                  this.ComboBoxInternationalAccount.SelectedItem = newAccount;
               }

               // Raised only after a save, whether or not the new account made it into the list.
               if (InternationalAccountCreated != null)
               {
                  InternationalAccountCreated(this, e);
               }              
            }         
         }
         catch (Exception ex)
         {
            ex.Log();
         }
      }
      
      /// <summary>
      /// A new economic union account
      /// </summary>
      private void ImageNewEconomicUnionAccount_MouseLeftButtonUp(object sender, RoutedEventArgs e)
      {
         try
         {
            Account newAccount;

            // Mirrors the national handler for the economic union combo.
            if (CreateNewAccount(out newAccount))
            {
               RenderAccountCollection(this.ComboBoxNationalAccount, true);
               RenderAccountCollection(this.ComboBoxInternationalAccount, true);
               RenderAccountCollection(this.ComboBoxEconomicUnionAccount);
               RenderAccountCollection(this.ComboBoxFiscalUnityAccount, true);

               if (this.ComboBoxEconomicUnionAccount.Items.Contains(newAccount))
               {
                  this.ComboBoxEconomicUnionAccount.SelectedItem = newAccount;
               }

               // Raised only after a save, whether or not the new account made it into the list.
               if (EconomicUnionAccountCreated != null)
               {
                  EconomicUnionAccountCreated(this, e);
               }               
            }         
         }
         catch (Exception ex)
         {
            ex.Log();
         }
      }
      
      /// <summary>
      /// A new fiscal unity account
      /// </summary>
      private void ImageNewFiscalUnityAccount_MouseLeftButtonUp(object sender, RoutedEventArgs e)
      {
         try
         {
            Account newAccount;

            // Mirrors the national handler for the fiscal unity combo.
            if (CreateNewAccount(out newAccount))
            {
               RenderAccountCollection(this.ComboBoxNationalAccount, true);
               RenderAccountCollection(this.ComboBoxInternationalAccount, true);
               RenderAccountCollection(this.ComboBoxEconomicUnionAccount, true);
               RenderAccountCollection(this.ComboBoxFiscalUnityAccount);

               if (this.ComboBoxFiscalUnityAccount.Items.Contains(newAccount))
               {
                  this.ComboBoxFiscalUnityAccount.SelectedItem = newAccount;
               }

               // Raised only after a save, whether or not the new account made it into the list.
               if (FiscalUnityAccountCreated != null)
               {
                  FiscalUnityAccountCreated(this, e);
               }              
            }         
         }
         catch (Exception ex)
         {
            ex.Log();
         }
      }

      /// <summary>
      /// Fill or renderer the Account collection
      /// </summary>
      /// <param name="accountComboBox">Account ComboBox</param>
      private void RenderAccountCollection(ComboBox accountComboBox, bool keepSelection = false)
      {
         // Rebuilds one combo from the data collection. With keepSelection the current account is
         // saved before Items.Clear wipes it, and restored afterwards if it is still present.
         Account selectedItem = null;

         if (keepSelection)
         {
            selectedItem = accountComboBox.SelectedItem as Account;
         }

         accountComboBox.Items.Clear();
         // Index 0 is always an empty string, which gives the user a way to choose no account.
         accountComboBox.Items.Add("");

         // Only accounts with a Tax are listed, sorted by Number and then by ToString text when
         // two Numbers are equal. This throws if Initialize has not stored a data collection.
         List<Account> orderedAccounts = _dataCollection.Accounts.Where(a => a.Tax != null).OrderBy(a => a.Number).ThenBy(a => a.ToString()).ToList();
         for (int i = 0; i < orderedAccounts.Count; i++)
         {
            accountComboBox.Items.Add(orderedAccounts[i]);
         }         

         // A previously selected account that no longer passes the filter is silently dropped,
         // leaving no selection.
         if (selectedItem != null && accountComboBox.Items.Contains(selectedItem))
         {
            accountComboBox.SelectedItem = selectedItem;
         }
      }

      /// <summary>
      /// Create new Account
      /// </summary>
      /// <param name="newAccount"></param>
      private bool CreateNewAccount(out Account newAccount)
      {         
         // Defaults mean "nothing created", so a cancelled dialog returns false with a null
         // account.
         newAccount = null;
         bool saved = false;

         AccountHandler accountHandler = new AccountHandler(_dataCollection, true);
         accountHandler.Owner = this._owner;
         // ShowDialog blocks until the dialog closes. The result is then read from the handler's
         // Saved flag.
         accountHandler.ShowDialog();

         if (accountHandler.Saved)
         {
            // The created account is whatever the handler holds as CurrentAccount after saving.
            // Callers re-render the combos before trying to select it.
            newAccount = accountHandler.CurrentAccount;
            saved = true;
         }

         return saved;
      } 
      #endregion
      // ############################################################################

   }
}
