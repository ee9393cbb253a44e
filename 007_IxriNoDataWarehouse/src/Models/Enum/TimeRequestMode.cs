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
        
        Crew = CREW,
        
        /// <summary>
        /// Requests for a person's employments are crew requests; an unset mode is crew too.
        /// </summary>
        Employment = CREW,
        
        NotSet = CREW,
        
        Transport = TRANSPORT,
        
        PositionTransport = TRANSPORT,
        
        
        /// <summary>
        /// Requests of all positions of a process, crew and transport alike.
        /// </summary>
        Disposition = 2,
        
        
    }
    
    
}
