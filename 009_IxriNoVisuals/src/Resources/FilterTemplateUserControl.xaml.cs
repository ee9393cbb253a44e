using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
	/// <summary>
	/// Interaktionslogik für FilterTemplateUserControl.xaml
	/// </summary>
	public partial class FilterTemplateUserControl : UserControl
	{
		public List<FilterTemplate> SourceList { get; private set; }
		public Action<FilterTemplate> LoadAction { get; private set; }
		public Action<FilterTemplate> SaveAction { get; private set; }

		public FilterTemplateUserControl()
		{
			InitializeComponent();

			// Reads DataCollection.CurrentInstance, which must be set before this control is
			// created.
			TemplateComboBox.ToolTip = DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ToolTipFilterTemplates");
			ButtonNew.ToolTip = DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ButtonSave");
			ButtonDelete.ToolTip = DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ButtonDelete");
		}

		/// <summary>
		/// Initialisierung
		/// </summary>
		/// <param name="sourceList">Liste aus der die Templates ausgwählt werden können und in die das neue Template kommt, wenn Save betätigt wird.</param>
		/// <param name="loadAction">Aktion zur Filterung die einen Wert in der Combobox ausgewählt wird</param>
		/// <param name="saveAction">Aktion zum Speichern eines neuen Value-Templates.</param>
		public void Initialize(List<FilterTemplate> sourceList, Action<FilterTemplate> loadAction, Action<FilterTemplate> saveAction)
		{
			SourceList = sourceList;
			LoadAction = loadAction;
			SaveAction = saveAction;
			// Initialize must run before the control is used. Otherwise the handlers hit a null
			// reference, which is only logged.
			RefreshComboBox();
		}

		/// <summary>
		/// Auswahl in Combobox verändert
		/// </summary>
		private void TemplateComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// Clearing the selection or picking a non-template entry does not call LoadAction.
				if(TemplateComboBox.SelectedItem is FilterTemplate template)
				{
					LoadAction(template);
				}
			}
			catch (Exception ex)
			{
				ex.Log(null);
			}
		}

		/// <summary>
		/// Template Speichern
		/// </summary>
		private void ButtonNew_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Template erstellen (im Grunde nur Name abfragen)
				var template = TemplateComboBox.SelectedItem as FilterTemplate;
				// With a template selected, that template is saved again without asking for a
				// name. A new one is created only when nothing is selected.
				if(template == null)
				{
					template = new FilterTemplate();
					var handler = new FilterTemplateHandler(DataCollection.CurrentInstance){Owner = Window.GetWindow(this)};
					handler.AugmentForm(template);
					handler.ShowDialog();
					// Cancelling the dialog leaves SourceList unchanged and saves nothing.
					if(!handler.Saved) return;

					// The template is added before SaveAction runs, so the action already sees it
					// in SourceList.
					SourceList.Add(template);
				}

				SaveAction(template);
				TemplateComboBox.ItemsSource = ComboBoxController.CreateNullableSource(SourceList);
			}
			catch (Exception ex)
			{
				ex.Log(null);
			}
		}

		/// <summary>
		/// Template Löschen
		/// </summary>
		private void ButtonDelete_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var result = PopupControls.DialogueDeleteObject(Window.GetWindow(this), DataCollection.CurrentInstance.Configuration, "FilterTemplate");

				if(result == MessageBoxResult.OK)
				{
					// With nothing selected, Remove gets null, removes nothing and returns false.
					SourceList.Remove(TemplateComboBox.SelectedItem as FilterTemplate);
					RefreshComboBox();
				}
			}
			catch (Exception ex)
			{
				ex.Log(null);
			}
		}

		/// <summary>
		/// Combobox auffrischen, z.B. nachdem ein Template dazu kommt
		/// </summary>
		private void RefreshComboBox()
		{
			try
			{
				TemplateComboBox.ItemsSource = ComboBoxController.CreateNullableSource(SourceList);
			}
			catch (Exception ex)
			{
				ex.Log(null);
			}
		}
	}
}
