namespace IxriNo.DataWarehouse.Models.Enum {
    
    
    public enum TimeRequestMode {
        
        
        /// <summary>
        /// CREW is zero, so an unset mode means crew.
        /// </summary>
        CREW = 0,
        
        
        TRANSPORT = 1,
        
        
        /// <summary>
        /// Requests for persons are crew requests.
        /// </summary>
        Person = CREW,
        
        
    }
    
    
}
