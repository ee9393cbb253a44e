using System;

namespace IxriNo.Visuals.Controller
{
    /// <summary>
    /// Fixed values shared by the visuals.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The empty Guid as a hashcode string ("00000000-0000-0000-0000-000000000000").
        /// </summary>
        public static readonly string GuidEmpty = Guid.Empty.ToString();
    }
}
