using System.Collections.Generic;
using System.Linq;
using DatabaseApi;
using System.Data.SqlClient;
using System.Dynamic;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using RenreTra.TransferModels;

namespace IxriNo.Visuals.Controller
{
    public class ConvertProcessOptions
    {
        /// <summary>
        /// [True] represents full conversion, converting all sourceArticleInstances
        /// [False] represents partial conversion
        /// </summary>
        public bool FullConversion { get; set; }
        /// <summary>
        /// [True] Skips user interaction
        /// [False] Some user interaction
        /// </summary>
        public bool SilentConversion { get; set; }
        /// <summary>
        /// [True] if user interface with full options for conversion is wanted
        /// [False] Simple interface for just quantity or warehouse selection
        /// </summary>
        public bool UseDetailedConversion { get; set; }
        /// <summary>
        /// [True] Opens target process after conversion
        /// [False] Silent conversion
        /// </summary>
        public bool OpenAfterConversion { get; set; }
        /// <summary>
        /// The list of preselected conversion ArticleInstances 
        /// </summary>
        public List<ArticleInstance> PreSelectedArticles { get; set; }
        /// <summary>
        /// The preselected conversion quantities of mass articles
        /// </summary>
        public Dictionary<string, decimal> PreSelectedMassArticleQuantity { get; set; }
        /// <summary>
        /// The list of preselected conversion ArticleInstances 
        /// </summary>
        public List<ArticleInstance> PreSelectedDefectArticles { get; set; }
        /// <summary>
        /// Use with FilterWarehouse=Warehouse or with RenreTra.CoreApi
        /// Always FilterWarehouse over DefaultTargetWarehouseStoragePlace
        /// </summary>
        public Warehouse FilterWarehouse { get; set; }
        public WarehouseStoragePlace DefaultTargetWarehouseStoragePlace { get; set; }
        public bool IgnoreOpenProcessHandler { get; set; }
        /// <summary>
        /// Allows to open additional source processes and its articles in SpreadProcessWizard
        /// </summary>
        public List<Process> AdditionalSourceProcesses { get; set; }
        /// <summary>
        /// Allows to choose zero source articles on partial conversion. Needed for complaint.
        /// </summary>
        public bool AllowNullSourceProcess { get; set; }
        /// <summary>
        /// Engages source process type RS for use by receiving material processes that are calls in a receiving session 
        /// </summary>
        public bool UseReceivingSession { get; set; }
        public bool IsProgressBilling { get; set; }

        public IncomingInquiryConversionMode IncomingInquiryConversionMode { get; set; }

        /// <summary>
        /// A null value means no offset is set.
        /// </summary>
        public int? DeltaMinutesForTargetProcess { get; set; }

        public bool AllowReleaseGroups { get; set; }

        /// <summary>
        /// The defaults open the target process after conversion and use the detailed interface.
        /// The preselection collections start empty rather than null, which Clone depends on. The
        /// remaining bools default to false and the references to null.
        /// </summary>
        public ConvertProcessOptions()
        {
            OpenAfterConversion = true;
            UseDetailedConversion = true;
            PreSelectedArticles = new List<ArticleInstance>();
            PreSelectedMassArticleQuantity = new Dictionary<string, decimal>();
            PreSelectedDefectArticles = new List<ArticleInstance>();
        }

        /// <summary>
        /// Copies values from clonedObject into this instance, so the direction is the reverse of
        /// what the name suggests. The three collections become new copies, so later adds or
        /// removes on either side stay apart. Their ArticleInstance items are still shared.
        /// </summary>
        public void Clone(ref ConvertProcessOptions clonedObject)
        {
            // Only these fields are copied. AdditionalSourceProcesses,
            // DefaultTargetWarehouseStoragePlace, AllowNullSourceProcess, UseReceivingSession,
            // IsProgressBilling, IncomingInquiryConversionMode, DeltaMinutesForTargetProcess and
            // AllowReleaseGroups keep this instance's own values.
            FullConversion = clonedObject.FullConversion;
            // Throws if the source list is null, because ToList is called on it directly.
            PreSelectedArticles = clonedObject.PreSelectedArticles.ToList();
            // The Dictionary copy constructor throws on a null source dictionary.
            PreSelectedMassArticleQuantity = new Dictionary<string, decimal>(clonedObject.PreSelectedMassArticleQuantity);
            PreSelectedDefectArticles = clonedObject.PreSelectedDefectArticles.ToList();
            SilentConversion = clonedObject.SilentConversion;
            UseDetailedConversion = clonedObject.UseDetailedConversion;
            OpenAfterConversion = clonedObject.OpenAfterConversion;
            FilterWarehouse = clonedObject.FilterWarehouse;
            IgnoreOpenProcessHandler = clonedObject.IgnoreOpenProcessHandler;
        }
    }
}
