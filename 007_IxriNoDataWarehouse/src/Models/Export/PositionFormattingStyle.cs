namespace IxriNo.DataWarehouse.Models.Export {
	
	
	public enum PositionFormattingStyle {

        /// <summary>
        /// Automatic is zero, so it is the default when unset.
        /// </summary>
        Automatic = 0,
        Detailed = 1,
	}
	
	
}
