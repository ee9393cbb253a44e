/*
 * Edits a Competitor's name in a fixed-width dialog that starts with a fresh competitor object.
 * Save validates the form, stores the competitor and adds it to the shared Competitors list, which
 * CancellationDetailsHandler uses as its competitor combo source. AugmentGrid can also be called
 * to widen the window and add a grid of the processes linked to a given competitor.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Handler
{
    public class CompetitorHandler : 
        GenericHandler<Competitor>
    {
        public CompetitorHandler(DataCollection dataCollection) : base(dataCollection)
        {
            var competitorHandlerUserControls = new List<IStorableHandlerUserControl<Competitor>>();

            var generalUtilitieUserControl = new GenericUserControl<Competitor>();
			var generalUtilitieElements = new List<IGenericUserControlElement>
			{
                new StringGenericUserControlElement {
                    // Given a fixed width of 350 and left alignment so the name box fits inside
                    // the 400-wide window.
                    BindingPath = "Name" ,
                    LabelText = "FormName",
                    IsRequired = true,
                    Width = 350 ,
                    HorizontalAlignment = HorizontalAlignment.Left
                },
            };

            generalUtilitieUserControl.BuildUI(generalUtilitieElements);

			competitorHandlerUserControls.Add(generalUtilitieUserControl);

			SizeToContent = SizeToContent.Height;
			Width = 400;
			ResizeMode = ResizeMode.NoResize;

            BuildUI(competitorHandlerUserControls);

            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("Competitor");

            AugmentForm(new Competitor { IsLoaded = true });
        }

        public void AugmentGrid(Competitor competitor)
        {
            // The window is widened to 800 so the 750-wide grid fits.
            Width = 800;

            var dataGrid = new DataGrid
            {
                Width = 750,
                Height = 400,
            };

            // Asks the data collection for this competitor's processes, filtered by its Hashcode,
            // before the grid selects from Processes below.
            _dataCollection.AppendProcesses($"CompetitorHashcode='{competitor.Hashcode}'");

            // Where is deferred, so the Competitor == competitor check runs when the grid
            // enumerates Processes, not when this line runs.
            dataGrid.ItemsSource = 
                _dataCollection.Processes.Where(p=>p.Competitor == competitor);

            DataGridControls.RenderDataGridColumns(dataGrid, 
                _dataCollection.Configuration.CompetitorProcessColumns, true);
            
            // The grid is appended below the generic form in the base class's MainPanel.
            MainPanel.Children.Add(dataGrid);
        }

        public override bool Save()
        {

            var save = false;
            if(Validate())
            {
                save = SaveGeneric();
                if (save)
                {
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);

                    // Keeps the shared list current so the competitor combo in the cancellation
                    // dialog can offer the new entry.
                    _dataCollection.Competitors.AddUnique(CurrentStorable);
                }
            }
            return save;
        }

        public override bool Validate()
        {
            return ValidateGeneric();
        }

    }
}
