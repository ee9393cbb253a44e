/*
 * Shows a fixed-size dialog that records why a Process was cancelled: a required reason, an
 * optional competitor and required free-text details. Choosing a reason turns the competitor box
 * on or off, depending on that reason's CompetitorChoosable flag. The cancel button is hidden, and
 * Window_Closing cancels every close attempt until Save has succeeded. Save sets the shared _saved
 * flag that Window_Closing reads, so the dialog can only be left through a successful save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Handler
{
    public class CancellationDetailsHandler :
        GenericHandler<Process>
    {
        /// <summary>
        /// Kept as a field so CancellationReasonChanged can reach the competitor combo after the
        /// constructor has finished.
        /// </summary>
        Generic.Elements.ComboBoxGenericUserControlElement _comboBoxCompetitor;
        /// <summary>
        /// Result of the latest Save call; Window_Closing lets the window close only while this is
        /// true.
        /// </summary>
        private bool _saved;

        public CancellationDetailsHandler(DataCollection dataCollection)
            : base(dataCollection)
        {
            var cancellationDetailsHandlerUserControls = new List<IStorableHandlerUserControl<Process>>();

            var generalUtilitieUserControl = new GenericUserControl<Process>();

            var comboBoxCancellationReason = new ComboBoxGenericUserControlElement
            {
                BindingPath = "CancellationReason",
                LabelText = "FormCancellationReason",
                ItemsSource = _dataCollection.CancellationReasons,
                IsRequired = true
            };
            // Runs on every reason change, so the competitor box follows the chosen reason from
            // the first selection on.
            comboBoxCancellationReason.SetSelectionChanged(CancellationReasonChanged);

			var generalUtilitieElements = new List<IGenericUserControlElement>
			{
                comboBoxCancellationReason,
                (_comboBoxCompetitor = new ComboBoxGenericUserControlElement
                {
                    BindingPath = "Competitor",
                    LabelText = "FormCompetitor",
                    ItemsSource = _dataCollection.Competitors,
                }),
                new TextBoxGenericUserControlElement { BindingPath = "CancellationDetails" , LabelText = "FormDetails", IsRequired = true}

            };

            // The inner control is built from its elements first; the window then lays out the
            // finished controls in BuildUI below.
            generalUtilitieUserControl.BuildUI(generalUtilitieElements);

            cancellationDetailsHandlerUserControls.Add(generalUtilitieUserControl);

			SizeToContent = SizeToContent.Height;
			Width = 400;
			ResizeMode = ResizeMode.NoResize;

            BuildUI(cancellationDetailsHandlerUserControls);

            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("CancellationDetails");

            // With no cancel button and Window_Closing blocking unsaved closes, saving is the only
            // way out of the dialog.
            ButtonCancel.Visibility = Visibility.Collapsed;
			Closing += Window_Closing;
        }

        public void CancellationReasonChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var comboBox = sender as ComboBox;

                // If the selection is not a CancellationReason, for example null after clearing,
                // the property access throws; the exception is logged and the competitor box keeps
                // its state.
                if ((comboBox.SelectedItem as CancellationReason).CompetitorChoosable)
                {
                    _comboBoxCompetitor.ComboBox.IsEnabled = true;
                }
                else
                {
                    // The selection is cleared before disabling, so a competitor picked under an
                    // earlier reason is not saved with a reason that does not allow one.
                    _comboBoxCompetitor.ComboBox.SelectedItem = null;
                    _comboBoxCompetitor.ComboBox.IsEnabled = false;
                }


            }
            catch(Exception ex)
            {
                ex.Log();
            }

        }

        public override bool Save()
        {
			// Reset first so a failed validation or generic save leaves the window unclosable.
			_saved = false;

			if(Validate())
            {
                _saved = SaveGeneric();
                if (_saved)
                {
                    // The record is flagged and passed on for storage only after both validation
                    // and the generic save succeed.
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);
                }
            }

			return _saved;
        }

        public override bool Validate()
        {
            return ValidateGeneric();
        }

        #region GUI
        private void Window_Closing(object sender, CancelEventArgs e)
		{
			try
			{
            if (!_saved) {
                e.Cancel = true;
            } else {
                // After a permitted close, the handler unsubscribes itself so it no longer runs
                // for this window.
                Closing -= Window_Closing;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
    }
}
