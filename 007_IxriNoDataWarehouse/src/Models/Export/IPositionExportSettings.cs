/*
 * Settings for exporting positions: a formatting style, which kinds of lines are indented and by
 * how much, and separate text settings for the titles and content of positions and of child
 * positions.
 */
namespace IxriNo.DataWarehouse.Models.Export {
	
	
	public interface IPositionExportSettings {

        PositionFormattingStyle PositionFormattingStyle { get; set; }
        bool IndentContainerChildren { get; set; }
		
		
		bool IndentReferenceArticles { get; set; }
		
		
		bool IndentInfo { get; set; }
		
		
		int IndentationWidth { get; set; }
		
		
		TextSettings TitleSettings { get; set; }
		
		
		TextSettings ContentSettings { get; set; }
		
		
		TextSettings ChildTitleSettings { get; set; }
		
		
		TextSettings ChildContentSettings { get; set; }

		
	}
	
	
}
