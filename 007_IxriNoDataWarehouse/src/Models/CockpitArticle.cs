/*
 * Holds one article row for a cockpit view, combining delivery and return dates, status, notice,
 * process data and colour flags, and exposes it to export through IExportable by property path.
 * CockpitArticleParent groups such rows under one article name with per-state counts.
 * CockpitArticleStatus and CockpitArticleNote are fixed TranslatableEnum instances, each pairing a
 * numeric value with a translation key. TableEntry is a plain record of name, transport, crew,
 * number and working days.
 */
using pdf = PdfSharp.Pdf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using IxriNo.Core.Storing.Models;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models
{
    public class CockpitArticle : IExportable
    {
        public string SummaryHashcode { get; set; } = "";
        public DateTime? DeliveryDate { get; set; }
        public int? DaysTilDeliveryDate { get; set; }
        public CockpitArticleStatus Status { get; set; }
        public CockpitArticleNote Note { get; set; }
        public int? DaysTilReturnDeliveryDate { get; set; }
        public Notice Notice { get; set; }
        public DateTime? ProcessChanged { get; set; }
        /// <summary>
        /// Backing store for the unconfirmed return date; ReturnDeliveryDate only exposes it while
        /// ConfirmedReturnDate is null.
        /// </summary>
        private DateTime? _returnDeliveryDate;
        public DateTime? ConfirmedReturnDate { get; set; }

        public string ClientName { get; set; } = "";
        public string CurrentClient { get; set; } = "";

        public string Shortname { get; set; } = "";
        public DateTime? RepairedByDate { get; set; }

        public string SerialNumber { get; set; } = "";
        public string ArticleName { get; set; } = "";
        public string Warehouse { get; set; } = "";
        public string Assignment { get; set; } = "";
        public string Customer { get; set; } = "";
        public string DeliveryAddress { get; set; } = "";

        public Process Process { get; set; }
        public string ProcessIdentifier { get;  set; } = "";
        public bool ProcessIsSet { get; set; }
        public string Agent { get; set; } = "";
        public string ProcessLastModifiedBy { get; set; } = "";
        public bool IsCommissioned { get; set; }
        public bool DaysTilDeliveryDateBlinking { get; set; }
        public bool DaysTilReturnDeliveryDateBlinking { get; set; }
        public bool IsGreen { get; set; }
        public bool IsYellow { get; set; }
        public bool IsRed { get; set; }
        public bool IsOrange { get; set; }
        public bool IsWhite { get; set; }

        /// <summary>
        /// The getter prefers the confirmed date, so setting this property has no visible effect
        /// while ConfirmedReturnDate holds a value; the setter writes only the backing field and
        /// leaves ConfirmedReturnDate untouched.
        /// </summary>
        public DateTime? ReturnDeliveryDate
        {
            get
            {
                if (ConfirmedReturnDate != null)
                    return ConfirmedReturnDate;
                else
                    return _returnDeliveryDate;
            }
            set
            {
                _returnDeliveryDate = value;
            }
        }
        /// <summary>
        /// Builds one display string from Notice, or an empty string when Notice is null; for
        /// example subject "Check", empty text and a date give "Check - " followed by the date as
        /// dd.MM.yyyy, while a non-empty text is put on its own line between subject and date.
        /// </summary>
        public string NoticeText
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (Notice != null)
                {
                    sb.Append(Notice.Subject);
                    if (!string.IsNullOrEmpty(Notice.Text))
                        sb.Append("\n" + Notice.Text);
                    if (Notice.Date.HasValue)
                        sb.Append(" - " + Notice.Date.Value.ToString("dd.MM.yyyy"));
                }
                return sb.ToString();
            }
        }

        #region IExportable
        /// <summary>
        /// Resolves key through the GetPropertyByPath extension; any failure is logged and rethrown
        /// with its original stack, so callers still see the exception.
        /// </summary>
        public object GetProperty(string key)
        {
            try
            {
                return this.GetPropertyByPath(key);
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }
        /// <summary>
        /// Gives no list value for this type: the result is always an empty string, whatever key or
        /// exportables are passed.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
        /// <summary>
        /// Fixed name under which export identifies this type.
        /// </summary>
        public string ExportName { get { return "CockpitArticle"; } }
        #endregion
    }

    /// <summary>
    /// Counts are plain settable values and are not derived from CockpitArticles here, so whoever
    /// fills the list must keep them in step.
    /// </summary>
    public class CockpitArticleParent
    {
        public string ArticleName { get; set; } = "";
        public int ArticleCount { get; set; }
        public int AvailableCount { get; set; }
        public int NotAvailableCount { get; set; }
        public int ComissionedCount { get; set; }
        public int BrokenCount { get; set; }
        public int OverDueCount { get; set; }
        public List<CockpitArticle> CockpitArticles { get; set; } = new List<CockpitArticle>();
    }

    /// <summary>
    /// Status values 0, 1 and 2; the translation key supplies the shown text.
    /// </summary>
    public class CockpitArticleStatus : TranslatableEnum
    {
        public static CockpitArticleStatus Free = new CockpitArticleStatus
        {
            NumericValue = 0,
            TranslationKey = "CockpitArticleStatusFree"
        };

        public static CockpitArticleStatus Comissioned = new CockpitArticleStatus
        {
            NumericValue = 1,
            TranslationKey = "CockpitArticleStatusComissioned"
        };

        public static CockpitArticleStatus Out = new CockpitArticleStatus
        {
            NumericValue = 2,
            TranslationKey = "CockpitArticleStatusOut"
        };
    }
    public class CockpitArticleNote : TranslatableEnum
    {
        public static CockpitArticleNote Maintenance = new CockpitArticleNote
        {
            NumericValue = 0,
            TranslationKey = "CockpitArticleNoteMaintenance"
        };
    }
    public class TableEntry
    {
        public string Name { get; set; }
        public Transport Transport { get; set; }
        public Crew Crew { get; set; }
        public string Number { get; set; }
        public string WorkingDays { get; set; }
    }
}
