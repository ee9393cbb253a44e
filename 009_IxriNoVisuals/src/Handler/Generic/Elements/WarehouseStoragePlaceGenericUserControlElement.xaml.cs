/*
 * Lets the user pick a WarehouseStoragePlace for a property of a target object, found by
 * BindingPath, and shows its StoragePlace text or a translated prompt. Two routed commands drive
 * the buttons: one opens a chooser dialog and sets Value from the choice, the other clears Value.
 * AugmentForm loads the place from the target, Save writes it back, and Refresh reapplies the
 * label and column widths.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for WarehouseStoragePlaceGenericUserControlElement.xaml
    /// </summary>
    public partial class WarehouseStoragePlaceGenericUserControlElement : UserControl, IGenericUserControlElement<WarehouseStoragePlace>
    {
        private DataCollection _dataCollection;
        private Window _owner;

        public WarehouseStoragePlaceGenericUserControlElement()
        {
            InitializeComponent();
            // Without a current DataCollection the commands stay unbound and the texts unset.
            // Field and property initializers run before this body, so the commands already exist
            // and LabelText holds its default key here.
            if (DataCollection.CurrentInstance != null)
            {
                _dataCollection = DataCollection.CurrentInstance;
                HandleCommandBindings();
                TextBoxEntity.Text = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ChooseWarehouseStoragePlace");
                Label.Width = LabelWidth;
                Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
            }
        }

        public RoutedCommand CommandSelect = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();

        /// <summary>
        /// Binds CommandSelect to ChooseObject on the select button and CommandEdit to ClearObject
        /// on the edit button; the constructor calls it once.
        /// </summary>
        public void HandleCommandBindings()
        {
            var ExampleCommandBinding = new CommandBinding(CommandSelect, ChooseObject);
            CommandBindings.Add(ExampleCommandBinding);
            ButtonSelectArticle.Command = CommandSelect;

            var ClearCommandBinding = new CommandBinding(CommandEdit, ClearObject);
            CommandBindings.Add(ClearCommandBinding);
            ButtonEditArticle.Command = CommandEdit;
        }

        /// <summary>
        /// The dialog is modal; Value changes only when it reports Saved with a non-null selection,
        /// so cancelling keeps the current place. Exceptions are passed to Log and not rethrown.
        /// </summary>
        private void ChooseObject(object sender, RoutedEventArgs e)
        {
            try
            {
                var v = new WarehouseStoragePlaceChooseHandler(DataCollection.CurrentInstance);
                v.Owner = Owner;
                v.ShowDialog();
                if (v.Saved && v.SelectedObject != null)
                    this.Value = v.SelectedObject;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Resolved from the hosting window on first read and cached; if the control is not yet in
        /// a window the result is null and the lookup repeats next time. Setting it replaces the
        /// lookup.
        /// </summary>
        public Window Owner
        {
            get
            {
                if (_owner == null)
                    _owner = Window.GetWindow(this);
                return this._owner;
            }
            set
            {
                this._owner = value;
            }
        }

        public List<ArticleType> PossibleArticleTypes { get; set; }


        /// <summary>
        /// Setting Value to null makes the text box show the translated prompt again.
        /// </summary>
        private void ClearObject(object sender, RoutedEventArgs e)
        {
            try
            {
                Value = null;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public string LabelText { get; set; } = "FormWarehouseStoragePlace";
        public double LabelWidth { get; set; } = 140;

        public double TextBoxArticleNameWidth { get; set; }

        public string BindingPath { get; set; }

        /// <summary>
        /// A null target leaves Value unchanged.
        /// </summary>
        public void AugmentForm(object target)
        {
            if (target != null)
            {
                Value = (WarehouseStoragePlace)target.GetPropertyByPath(BindingPath);
            }
        }


        public bool Validate(ref string errorMessage)
        {
            return true;
        }


        public void Save(object target)
        {
            target.SetPropertyByPath(BindingPath, Value);
        }

        public void Refresh()
        {
            Label.Width = LabelWidth;
            Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
            // The default 0 leaves the XAML column width; a positive value, e.g. 200, fixes both
            // Width and MaxWidth at 200.
            if (TextBoxArticleNameWidth > 0)
            {
                ColumnTextBoxArticleName.MaxWidth = TextBoxArticleNameWidth;
                ColumnTextBoxArticleName.Width = new GridLength(TextBoxArticleNameWidth);
            }
        }

        private WarehouseStoragePlace _value;
        public WarehouseStoragePlace Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                // Keeps the text box in step with the selection, showing the place's StoragePlace
                // or, for null, the translated prompt.
                TextBoxEntity.Text = _value != null ? _value.StoragePlace : DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ChooseWarehouseStoragePlace");
            }
        }
    }
}
