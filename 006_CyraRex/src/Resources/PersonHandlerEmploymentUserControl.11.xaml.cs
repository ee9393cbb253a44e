using System;

namespace CyraRex.Resources
{
    public partial class PersonHandlerEmploymentUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Plain record linking one position to its article, person and vehicle by hash code; it
        /// holds no logic, so consistency between these keys is up to whoever fills it.
        /// </summary>
        internal class ArticlePersonTransportEmploymentHelper
        {
            public string PositionHashcode { get; set; }

            public string PositionName { get; set; }

            public string PositionComment { get; set; }

            public string ArticleHashcode { get; set; }

            public string PersonHashcode { get; set; }

            public string TransportHashcode { get; set; }

            /// <summary>
            /// Both working days are nullable, so an assignment may lack a start or end day.
            /// </summary>
            public DateTime? FirstWorkingDay { get; set; }

            public DateTime? LastWorkingDay { get; set; }

            public string BackgroundColorCode { get; set; }
        }
    }
}
