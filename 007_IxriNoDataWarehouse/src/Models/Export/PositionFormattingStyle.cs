namespace IxriNo.DataWarehouse.Models.Export {
	
	
	public enum PositionFormattingStyle {

        /// <summary>
        /// Automatic is zero, so it is the default when unset.
        /// </summary>
        Automatic = 0,
        Detailed = 1,

        /// <summary>
        /// Names used by the export and the settings dialog: the automatic style lays positions
        /// out as a table, the detailed one is set individually.
        /// </summary>
        Table = Automatic,
        Individual = Detailed,
	}
	
	
}
