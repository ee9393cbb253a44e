/*
 * Builds the default column layouts for the application's grids, with one private static factory
 * per grid that returns a new list of GridColumnRepresentative entries in list order. In each
 * entry the first argument is a property path on the row, such as "DayFactors.Count", and the
 * second is a code such as "GridName". Some entries also take a format string from the caller's
 * date or number formats, extra boolean flags, a version number, or an initializer with a template
 * name and codes. Most factories are flat literal lists. GetLockedProcessColumns and
 * GetReminderColumns instead build on GetProcessColumns, re-prefix its bindings and hide the
 * copied columns. GetCustomerColumns also changes with a runtime setting and finally hands its
 * list to GenerateGenericPropertyColumns.
 */
using IxriNo.Core.Models;
using IxriNo.DataWarehouse.Models.Enum;
using System.Collections.Generic;
using System.Reflection;

namespace IxriNo.DataWarehouse.Models.Config
{
  public partial class ConfigurationHandler
  {
      /// <summary>
      /// Project grid: name, number and type come first, followed by the storage monitor flag
      /// column, which passes true twice like the other flag columns in this file. Then come the
      /// description, the PopUp column built with false, true and version 2, and the Created and
      /// Changed columns, which use the two-argument constructor with only a path and a code.
      /// </summary>
      private static List<GridColumnRepresentative> GetProjectColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Name", $"GridName", true),
              new GridColumnRepresentative($"ProjectNumber", $"GridIdentifier", true),
              new GridColumnRepresentative($"ProjectType", $"GridType", true),
              new GridColumnRepresentative($"ActivateReleaseWorkflowForStorageMonitors", $"ActivateReleaseWorkflowForStorageMonitors", true, true),
              new GridColumnRepresentative($"Description", $"GridDescription", true),
              new GridColumnRepresentative($"PopUp", $"GridPopup", false, true, 2),
              new GridColumnRepresentative($"Created", $"GridCreated"),
              new GridColumnRepresentative($"Changed", $"GridChanged"),
          };
      }
      
      /// <summary>
      /// Locked process grid: a leading User column followed by the full column set from
      /// GetProcessColumns, re-bound under "Process". Every copied column except the progress
      /// template column is hidden and set to version 2. By default the grid therefore shows User
      /// plus the progress column, provided GetProcessColumns made that column visible.
      /// </summary>
      private static List<GridColumnRepresentative> GetLockedProcessColumns(string shortDateFormat, string dateFormat, string numberFormat)
      {
          var columns = new List<GridColumnRepresentative>();
          // User ends up at index 0 because it is added to the empty list before AddRange appends
          // the process columns.
          columns.Add(new GridColumnRepresentative("User", "User", true));
          // The date and number formats are passed through unchanged, so these columns are
          // formatted the same way as for any other caller of GetProcessColumns with the same
          // arguments.
          List<GridColumnRepresentative> processColumns = GetProcessColumns(shortDateFormat, dateFormat, numberFormat);
          // The list returned by AddBindingPrefix replaces processColumns, so the loop and the
          // AddRange below work on whatever that call returns, not on the list GetProcessColumns
          // built.
          processColumns = AddBindingPrefix(processColumns, "Process");
          foreach (GridColumnRepresentative gridColumnRepresentative in processColumns)
          {
              // Worked case: the process layout holds ten columns and one uses the
              // DataGridTemplateColumnProcessProgress template. Nine columns are hidden and set to
              // version 2, the progress column keeps the IsVisible and Version it came with, and
              // the method returns eleven columns. The comparison is exact and case sensitive, and
              // a column whose TemplateName is null does not match, so it is hidden too.
              if (gridColumnRepresentative.TemplateName != "DataGridTemplateColumnProcessProgress")
              {
                  gridColumnRepresentative.IsVisible = false;
                  // Version changes only together with hiding, so the progress column's version
                  // stays whatever GetProcessColumns assigned.
                  gridColumnRepresentative.Version = 2;
              }
          }
          columns.AddRange(processColumns);
          return columns;
      }
      
      /// <summary>
      /// Validation grid: error type, description and help text, all built with the three-argument
      /// constructor and true.
      /// </summary>
      private static List<GridColumnRepresentative> GetValidationColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"ValidationErrorType", $"GridErrorType", true),
              new GridColumnRepresentative($"Description", $"GridDescription", true),
              new GridColumnRepresentative($"Help", $"GridHelp", true),
          };
      }

      /// <summary>
      /// Disposal grid: a date, the charged value, then the reserved, booked and missing figures.
      /// The last three use their own GridDisposal codes instead of shared ones.
      /// </summary>
      private static List<GridColumnRepresentative> GetDisposalColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Date", $"GridDate", true),
              new GridColumnRepresentative($"Charged", $"GridCharged", true),
              new GridColumnRepresentative($"Reserved", $"GridDisposalReserved", true),
              new GridColumnRepresentative($"Booked", $"GridDisposalBooked", true),
              new GridColumnRepresentative($"Missing", $"GridDisposalMissing", true),
          };
      }

      /// <summary>
      /// Rental scale grid. The first entry is a bound template column on IsDefault that passes an
      /// empty string as its code argument; the GridIsDefault code is set only on the context menu
      /// and tooltip properties, together with visibility and version 2. DayFactors.Count is a
      /// dotted path, so that column reads the count of the scale's DayFactors collection.
      /// </summary>
      private static List<GridColumnRepresentative> GetRentalScaleColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, $"IsDefault", ($"")) { TemplateName = "DataGridTemplateColumnIsDefault", IsVisible = true, ContextMenuTranslationCode = "GridIsDefault", ToolTipTranslationCode = "GridIsDefault", Version = 2, },
              new GridColumnRepresentative($"Name", $"GridName", true),
              new GridColumnRepresentative($"DayFactors.Count", $"GridCount", true),
              new GridColumnRepresentative($"Created", $"GridCreated"),
              new GridColumnRepresentative($"Changed", $"GridChanged"),
          };
      }
      
      /// <summary>
      /// Day factor grid with two columns. Index uses the six-argument constructor with false,
      /// true, version 3 and a trailing "Index". Factor is the only entry here given a format
      /// string, the caller's numberFormat, and it is also version 3.
      /// </summary>
      private static List<GridColumnRepresentative> GetDayFactorColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Index", $"GridDay", false, true, 3, $"Index"),
              new GridColumnRepresentative($"Factor", $"GridFactor", numberFormat, true, 3),
          };
      } 
      
      /// <summary>
      /// Depreciation grid: name and period in years, plus the two timestamp columns built without
      /// format or flags.
      /// </summary>
      private static List<GridColumnRepresentative> GetDepreciationColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Name", $"GridName", true),
              new GridColumnRepresentative($"PeriodYears", $"GridPeriodYears", true),
              new GridColumnRepresentative($"Created", $"GridCreated"),
              new GridColumnRepresentative($"Changed", $"GridChanged"),
          };
      }

      /// <summary>
      /// Account grid. TurnoverGroup is the only column here whose code repeats its binding name
      /// instead of using a Grid prefix.
      /// </summary>
      private static List<GridColumnRepresentative> GetAccountColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Name", $"GridName", true),
              new GridColumnRepresentative($"Number", $"GridNumber", true),
              new GridColumnRepresentative($"LastBookingDate", $"GridLastBookingDate", true),
              new GridColumnRepresentative($"TaxColumn", $"GridTax", true),
              new GridColumnRepresentative($"TurnoverGroup", $"TurnoverGroup", true),
              new GridColumnRepresentative($"Created", $"GridCreated"),
              new GridColumnRepresentative($"Changed", $"GridChanged"),
          };
      }

      /// <summary>
      /// Bank account grid. IsCash passes true twice like the other flag columns. IsCash and
      /// AccountingAccountNumber both reuse their binding names as codes.
      /// </summary>
      private static List<GridColumnRepresentative> GetBankAccountColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Name", $"GridName", true),
              new GridColumnRepresentative($"IsCash", $"IsCash", true, true),
              new GridColumnRepresentative($"AccountingAccountNumber", $"AccountingAccountNumber", true),
              new GridColumnRepresentative($"Created", $"GridCreated"),
              new GridColumnRepresentative($"Changed", $"GridChanged"),
          };
      }

      /// <summary>
      /// Production type grid. DiscountForFlatRates is the only column here given the caller's
      /// numberFormat; ProjectFeeScale reuses its binding name as its code.
      /// </summary>
      private static List<GridColumnRepresentative> GetProductionTypeColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Name", $"GridName", true),
              new GridColumnRepresentative($"ProjectFeeScale", $"ProjectFeeScale", true),
              new GridColumnRepresentative($"DiscountForFlatRates", $"GridDiscountForFlatRates", numberFormat, true),
              new GridColumnRepresentative($"Created", $"GridCreated"),
              new GridColumnRepresentative($"Changed", $"GridChanged"),
          };
      }

      /// <summary>
      /// Payment grid for a process: Date takes shortDateFormat and Value takes numberFormat.
      /// Ignored passes true then false, the same pattern the customer grid uses for its flag
      /// columns.
      /// </summary>
      private static List<GridColumnRepresentative> GetProcessPaymentColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Date", $"GridDate", shortDateFormat, true),
              new GridColumnRepresentative($"Value", $"GridValue", numberFormat, true),
              new GridColumnRepresentative($"BankAccount", $"GridBankAccount", true),
              new GridColumnRepresentative($"Text", $"GridText", true),
              new GridColumnRepresentative($"Ignored", $"GridIgnored", true, false)
          };
      }
      
      /// <summary>
      /// Template grid. Four columns bind through DisplayName on nested objects, for example
      /// DefaultLanguage.DisplayName. The ProcessType and ProcessVariation columns pass false where
      /// the others pass true. The last entry is a visible, version 2 template column on IsArchived
      /// using the DataGridTemplateColumnArticleArchived template.
      /// </summary>
      private static List<GridColumnRepresentative> GetTemplateColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Client", $"GridClient", true),
              new GridColumnRepresentative($"Name", $"GridName", true),
              new GridColumnRepresentative($"DefaultLanguage.DisplayName", $"GridLanguage", true),
              new GridColumnRepresentative($"OwnerType.DisplayName", $"GridOwnerType", true),
              new GridColumnRepresentative($"ProcessType.DisplayName", $"GridProcessType", false),
              new GridColumnRepresentative($"ProcessVariation.DisplayName", $"GridProcessVariation", false),
              new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, $"IsArchived", ($"")) { TemplateName = "DataGridTemplateColumnArticleArchived", IsVisible = true, ContextMenuTranslationCode = "GridIsArchived", ToolTipTranslationCode = "GridIsArchived", Version = 2, },
          };
      }
      
      /// <summary>
      /// Document grid in two variants chosen by process, which defaults to false. With false the
      /// caller gets eight file-oriented columns. With true it gets three attachment-oriented ones.
      /// </summary>
      private static List<GridColumnRepresentative> GetDocumentColumns(string shortDateFormat, string numberFormat, bool process = false)
      {
          var columns = new List<GridColumnRepresentative>();
          // The branches share no columns: process = true yields exactly IsAttachment,
          // AttachmentSortNumber and Commentary, with no Filename or timestamp columns.
          if (process)
          {
              columns.Add(new GridColumnRepresentative($"IsAttachment", $"IsAttachment", true, true));
              columns.Add(new GridColumnRepresentative($"AttachmentSortNumber", $"AttachmentSortNumber", true));
              columns.Add(new GridColumnRepresentative($"Commentary", $"GridComment", true));
          }
          else
          {
              // Document type template column. Its path is "." instead of a property name, and it
              // is set visible with version 2 in the initializer.
              columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, $".", ("")) { TemplateName = "DataGridTemplateColumnDocumentType", IsVisible = true, ContextMenuTranslationCode = "GridDocumentType", ToolTipTranslationCode = "GridDocumentType", Version = 2, });
              columns.Add(new GridColumnRepresentative($"Filename", $"GridFilename", true));
              // FileSizeView is formatted with numberFormat and passes true.
              columns.Add(new GridColumnRepresentative($"FileSizeView", $"GridFilesize", numberFormat, true));
              // Sign state template column. It also binds "." and takes GridSigned as its code
              // argument instead of an empty string. It has no IsVisible in its initializer, so
              // its visibility is whatever the constructor leaves. Since both template columns
              // share the path ".", the template name and AdditionalIdentifier "SignState" are
              // what set them apart.
              columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, $".", $"GridSigned") { TemplateName = "DataGridTemplateColumnSignState", AdditionalIdentifier = "SignState", Version = 2, });
              columns.Add(new GridColumnRepresentative($"SignNotice", $"GridCustomerNotice", true));
              // CreatedBy is shown under the GridAgent code, as in the image, notice and short
              // document grids.
              columns.Add(new GridColumnRepresentative($"CreatedBy", $"GridAgent", true));
              columns.Add(new GridColumnRepresentative($"Created", $"GridCreated", true));
              columns.Add(new GridColumnRepresentative($"Changed", $"GridChanged", true));
          }

          return columns;
      }

      /// <summary>
      /// Short document grid: file name and size followed by the attachment columns, eight entries
      /// in one list with no process flag. FileSizeView gets numberFormat but no boolean, and
      /// CreatedBy passes false.
      /// </summary>
      private static List<GridColumnRepresentative> GetShortDocumentColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Filename", $"GridFilename", true),
              new GridColumnRepresentative($"FileSizeView", $"GridFilesize", numberFormat),
              new GridColumnRepresentative($"IsAttachment", $"IsAttachment", true, true),
              new GridColumnRepresentative($"AttachmentSortNumber", $"AttachmentSortNumber", true),
              new GridColumnRepresentative($"Commentary", $"GridComment", true),
              new GridColumnRepresentative($"CreatedBy", $"GridAgent", false),
              new GridColumnRepresentative($"Created", $"GridCreated", true),
              new GridColumnRepresentative($"Changed", $"GridChanged", true),
          };
      }
      
      
      /// <summary>
      /// Image grid with thirteen entries. The document type template column, identical to the one
      /// in GetDocumentColumns, comes last here instead of first. Filesize binds directly rather
      /// than through FileSizeView and takes numberFormat.
      /// </summary>
      private static List<GridColumnRepresentative> GetImageColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Description", $"GridDescription", true),
              new GridColumnRepresentative($"Filename", $"GridFilename", true),
              new GridColumnRepresentative($"Filesize", $"GridFilesize", numberFormat, true),
              new GridColumnRepresentative($"Format", $"GridFormat", true),
              new GridColumnRepresentative($"AltText", $"GridAltText", true),
              new GridColumnRepresentative($"Caption", $"GridCaption", true),
              new GridColumnRepresentative($"Position", $"GridPosition", true),
              new GridColumnRepresentative($"Title", $"GridTitle", true),
              new GridColumnRepresentative($"IsDefault", $"GridIsDefault", true, true),
              new GridColumnRepresentative($"CreatedBy", $"GridAgent", true),
              new GridColumnRepresentative($"Created", $"GridCreated", true),
              new GridColumnRepresentative($"Changed", $"GridChanged", true),
              new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, $".", ("")) { TemplateName = "DataGridTemplateColumnDocumentType", IsVisible = true, ContextMenuTranslationCode = "GridDocumentType", ToolTipTranslationCode = "GridDocumentType", Version = 2, },
          };
      }
      

      /// <summary>
      /// Notice grid. Created and Changed come first and take shortDateFormat, while the Date
      /// column gets no format string. Text is shown under the GridNotice code.
      /// </summary>
      private static List<GridColumnRepresentative> GetNoticeColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Created", $"GridCreated", shortDateFormat, true),
              new GridColumnRepresentative($"Changed", $"GridChanged", shortDateFormat, true),
              new GridColumnRepresentative($"CreatedBy", $"GridAgent", true),
              new GridColumnRepresentative($"Subject", $"GridSubject", true),
              new GridColumnRepresentative($"Date", $"GridDate", true),
              new GridColumnRepresentative($"Text", $"GridNotice", true),
              new GridColumnRepresentative($"NoticeCategory", $"GridCategory", true),
          };
      }

      /// <summary>
      /// History grid. It takes dateFormat as its first parameter and uses it for the DateTime
      /// column. Source.Name and Target.Name read the Name of nested objects.
      /// </summary>
      private static List<GridColumnRepresentative> GetHistoryColumns(string dateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"DateTime", $"GridDate", dateFormat, true),
              new GridColumnRepresentative($"PersonUserString", $"GridAgent", true),
              new GridColumnRepresentative($"Source.Name", $"GridSource", true),
              new GridColumnRepresentative($"ActionDisplayName", $"GridAction", true),
              new GridColumnRepresentative($"Target.Name", $"GridTarget", true),
              new GridColumnRepresentative($"ContactVia", $"GridContactVia", true),
          };
      }

      /// <summary>
      /// Process history grid: the same bindings as GetHistoryColumns without ContactVia, reordered
      /// so source and target follow the date and the agent comes last.
      /// </summary>
      private static List<GridColumnRepresentative> GetProcessHistoryColumns(string dateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"DateTime", $"GridDate", dateFormat, true),
              new GridColumnRepresentative($"Source.Name", $"GridSource", true),
              new GridColumnRepresentative($"Target.Name", $"GridTarget", true),
              new GridColumnRepresentative($"ActionDisplayName", $"GridAction", true),
              new GridColumnRepresentative($"PersonUserString", $"GridAgent", true),
          };
      }

      /// <summary>
      /// Reminder grid: thirteen fixed columns followed by two hidden copies of the process column
      /// set. Each copy is grouped under its own folder code and bound under its own prefix, so
      /// with N process columns the result holds 13 + 2N entries.
      /// </summary>
      private static List<GridColumnRepresentative> GetReminderColumns(string shortDateFormat, string longDateFormat, string numberFormat)
      {
          // Date and Changed take longDateFormat. Person.Company and
          // AlternateContact.FirstnameLastname read properties of nested objects.
          List<GridColumnRepresentative> gridColumns = new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Date", $"GridDate", longDateFormat, true),
              new GridColumnRepresentative($"Subject", $"GridSubject", true),
              new GridColumnRepresentative($"Person.Company", $"GridCompany", true),
              new GridColumnRepresentative($"AlternateContact.FirstnameLastname", $"GridContact", true),
              new GridColumnRepresentative($"PhoneNumber", $"GridPhone", true),
              new GridColumnRepresentative($"Assignment", $"GridAssignment", true),
              new GridColumnRepresentative($"ReminderStatus", $"GridReminderStatus", true),
              new GridColumnRepresentative($"ReminderType", $"GridReminderType", true),
              new GridColumnRepresentative($"ReminderCategory", $"ReminderCategory", true),

              new GridColumnRepresentative($"Process", $"GridProcess", true),
              new GridColumnRepresentative($"ForPersonUsersColumn", $"GridForPersonUsers", true),

              new GridColumnRepresentative($"Changed", $"GridDateChanged", longDateFormat),
              new GridColumnRepresentative($"Client", $"GridClient", true),
          };
          
          // The first copy of the process columns. shortDateFormat, longDateFormat and
          // numberFormat go to GetProcessColumns in that order.
          List<GridColumnRepresentative> column1Process = GetProcessColumns(shortDateFormat, longDateFormat, numberFormat);
          column1Process.ForEach(pc =>
          {
              // The folder code groups this copy as GridProcess1, and every column in it starts
              // hidden, whatever GetProcessColumns set.
              pc.FolderTranslationCode = "GridProcess1";
              pc.IsVisible = false;
              // AddBindingPrefix is applied to each column on its own and its result is not
              // assigned. For the "Process" prefix to reach the grid, the call has to act on pc
              // itself.
              AddBindingPrefix(pc, "Process");
          });
          gridColumns.AddRange(column1Process);
      
          // The second copy comes from its own GetProcessColumns call. The two passes rely on that
          // call returning new column objects each time; shared instances would leave both copies
          // with the GridProcess2 folder and the second prefix.
          List<GridColumnRepresentative> column2Process = GetProcessColumns(shortDateFormat, longDateFormat, numberFormat);
          column2Process.ForEach(pc =>
          {
              pc.FolderTranslationCode = "GridProcess2";
              pc.IsVisible = false;
              // The "Process2" prefix points this copy at a second process on the reminder row,
              // keeping it apart from the first copy's "Process" bindings.
              AddBindingPrefix(pc, "Process2");
          });
          gridColumns.AddRange(column2Process);

          return gridColumns;
      }
      
      /// <summary>
      /// Sales statistics grid: year and month, then net, tax and gross totals, all three formatted
      /// with numberFormat. The tax total passes false where the others pass true.
      /// </summary>
      private static List<GridColumnRepresentative> GetStatisticSalesColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Year", $"GridYear", true),
              new GridColumnRepresentative($"Month", $"GridMonth", true),
              new GridColumnRepresentative($"TotalNet", $"GridTotalNet", numberFormat, true),
              new GridColumnRepresentative($"TotalTaxValue", $"GridTaxValue", numberFormat, false),
              new GridColumnRepresentative($"TotalGross", $"GridTotal", numberFormat, true),
          };
      }
      
      /// <summary>
      /// Text block grid. Group, name, subject and text pass true. The process type, variation,
      /// text block type, export type and client columns pass false. The timestamps use the
      /// two-argument constructor.
      /// </summary>
      private static List<GridColumnRepresentative> GetTextBlockColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"TextBlockGroup", $"GridTextBlockGroup", true),
              new GridColumnRepresentative($"Name", $"GridName", true),
              new GridColumnRepresentative($"Subject", $"GridSubject", true),
              new GridColumnRepresentative($"Text", $"GridText", true),
              new GridColumnRepresentative($"ProcessType", $"GridProcessType", false),
              new GridColumnRepresentative($"ProcessVariation", $"GridProcessVariation", false),
              new GridColumnRepresentative($"ProcessTextBlockType", $"GridProcessTextBlockType", false),
              new GridColumnRepresentative($"ExportPdfType", $"ProcessExportType", false),
              new GridColumnRepresentative($"Client", $"GridClient", false),
              new GridColumnRepresentative($"Created", $"GridCreated"),
              new GridColumnRepresentative($"Changed", $"GridChanged"),
          };
      }

      /// <summary>
      /// Text block group grid: name plus the two timestamp columns.
      /// </summary>
      private static List<GridColumnRepresentative> GetTextBlockGroupColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Name", $"GridName", true),
              new GridColumnRepresentative($"Created", $"GridCreated"),
              new GridColumnRepresentative($"Changed", $"GridChanged"),
          };
      }
      
      /// <summary>
      /// Template column grid: a single column on TranslatedName under the GridName code.
      /// </summary>
      private static List<GridColumnRepresentative> GetTemplateColumnColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"TranslatedName", $"GridName", true),
          };
      }

      /// <summary>
      /// Property grid: translated name, RTF placeholder and current value. The value column's
      /// code, CurrentValue, carries no Grid prefix.
      /// </summary>
      private static List<GridColumnRepresentative> GetPropertyColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"TranslatedName", $"GridName", true),
              new GridColumnRepresentative($"RtfPlaceholder", $"GridRtfPlaceholder", true),
              new GridColumnRepresentative($"CurrentValue", $"CurrentValue", true)
          };
      }


      /// <summary>
      /// Directory path placeholder grid. Its layout matches GetPropertyColumns, but the value
      /// column binds Value and still uses the CurrentValue code.
      /// </summary>
      private static List<GridColumnRepresentative> GetDirectoryPathPlaceholderColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"TranslatedName", $"GridName", true),
              new GridColumnRepresentative($"Placeholder", $"GridPlaceholder", true),
              new GridColumnRepresentative($"Value", $"CurrentValue", true)
          };
      }
      

      /// <summary>
      /// Short agent grid: first name, last name, phone and email. Phone is shown under the GridTel
      /// code.
      /// </summary>
      private static List<GridColumnRepresentative> GetShortAgentColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Firstname", $"GridFirstname", true),
              new GridColumnRepresentative($"Lastname", $"GridLastname", true),
              new GridColumnRepresentative($"Phone", $"GridTel", true),
              new GridColumnRepresentative($"Email", $"GridEmail", true),
          };
      }
      
      /// <summary>
      /// User administration grid: a single name column.
      /// </summary>
      private static List<GridColumnRepresentative> GetUserAdministrationColumns(string shortDateFormat, string numberFormat)
      {
          return new List<GridColumnRepresentative>
          {
              new GridColumnRepresentative($"Name", $"GridName", true),
          };
      }
      
      /// <summary>
      /// Customer grid. Six contact columns pass true, and everything else passes false. One column
      /// depends on the DataWarehouseExport setting at call time, so the count differs by one
      /// between installations. The list ends with the generic property columns added by
      /// GenerateGenericPropertyColumns.
      /// </summary>
      private static List<GridColumnRepresentative> GetCustomerColumns(string shortDateFormat, string longDateFormat, string numberFormat)
      {
          List<GridColumnRepresentative> columns = new List<GridColumnRepresentative>();
          
          //Default
          columns.Add(new GridColumnRepresentative($"Company", $"GridCompany", true));
          // Company, first name, last name, phone, email and city make up the six columns that
          // pass true.
          columns.Add(new GridColumnRepresentative($"Firstname", $"GridFirstname", true));
          columns.Add(new GridColumnRepresentative($"Lastname", $"GridLastname", true));
          columns.Add(new GridColumnRepresentative($"Tel", $"GridTel", true));
          columns.Add(new GridColumnRepresentative($"Email", $"GridEmail", true));
          columns.Add(new GridColumnRepresentative($"City", $"GridCity", true));
          
          //Weitere
          columns.Add(new GridColumnRepresentative($"Name", $"GridName", false));
          // From here on each entry passes false; the flag columns also pass true before that
          // false.
          columns.Add(new GridColumnRepresentative($"Name2", $"GridName2", false));
          columns.Add(new GridColumnRepresentative($"Street", $"GridStreet", false));
          columns.Add(new GridColumnRepresentative($"Zipcode", $"GridZipcode", false));
          
          columns.Add(new GridColumnRepresentative($"Assignment", $"GridAssignment", false));
          columns.Add(new GridColumnRepresentative($"Country", $"GridCountry", false));
          columns.Add(new GridColumnRepresentative($"AddressAddition", $"GridAddressAddition", false));
          columns.Add(new GridColumnRepresentative($"AddressAddition2", $"GridAddressAddition2", false));
          columns.Add(new GridColumnRepresentative($"AddressAddition3", $"GridAddressAddition3", false));

          columns.Add(new GridColumnRepresentative($"Gender", $"GridGender", false));
          columns.Add(new GridColumnRepresentative($"Title", $"GridTitle", false));
          columns.Add(new GridColumnRepresentative($"Tel2", $"GridTel2", false));
          columns.Add(new GridColumnRepresentative($"Mobile", $"GridMobile", false));
          // PhoneIsBlocked is the first flag column in this grid built with true then false.
          // AdvertisingAllowed, Block, TransportationSelfInsured, OnlyPrintedInvoice, Intrastat,
          // MaintenanceContract and IsFiscalUnity follow the same pattern.
          columns.Add(new GridColumnRepresentative($"PhoneIsBlocked", $"GridPhoneIsBlocked", true, false));
          columns.Add(new GridColumnRepresentative($"Position", $"GridPosition", false));
          columns.Add(new GridColumnRepresentative($"Fax", $"GridFax", false));
          columns.Add(new GridColumnRepresentative($"WebAddress", $"GridWebAddress", false));
          
          columns.Add(new GridColumnRepresentative($"CustomerNumber", $"GridCustomerNumber", false));
          columns.Add(new GridColumnRepresentative($"PersonGroup", $"GridPersonGroup", false));
          // The null check comes first in the && expression, so IxriNoSettings is only read when a
          // current DataCollection exists. Without an instance the column is simply left out.
          if (DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.IxriNoSettings.DataWarehouseExport)
          {
              // When added, DataWarehouseCustClass sits between PersonGroup and Addition, and
              // every later column moves one position along. It reuses its binding name as its
              // code.
              columns.Add(new GridColumnRepresentative($"DataWarehouseCustClass", $"DataWarehouseCustClass", false));
          }
          columns.Add(new GridColumnRepresentative($"Addition", $"GridAddition", false));
          columns.Add(new GridColumnRepresentative($"Addition2", $"GridAddition2", false));
          columns.Add(new GridColumnRepresentative($"Addition3", $"GridAddition3", false));
          columns.Add(new GridColumnRepresentative($"CustomerSince", $"GridCustomerSince", false));
          columns.Add(new GridColumnRepresentative($"Birthday", $"GridBirthday", false));
          columns.Add(new GridColumnRepresentative($"VAT", $"GridVAT", false));
          columns.Add(new GridColumnRepresentative($"AdvertisingAllowed", $"GridAdvertisingAllowed", true, false));
          columns.Add(new GridColumnRepresentative($"Details", $"GridDetails", false));
          columns.Add(new GridColumnRepresentative($"Block", $"GridBlock", true, false));
          columns.Add(new GridColumnRepresentative($"Currency", $"GridCurrency", false));
          // The rental group's price, tax, shipping, return, payment and terms columns pass false,
          // false and version 2. The installation, manufacturing, selling and service groups below
          // pass a single false. The selling group has no ShippingReturn column.
          columns.Add(new GridColumnRepresentative($"PriceGroup", $"GridRentalPriceGroup", false, false, 2));
          columns.Add(new GridColumnRepresentative($"Tax", $"GridRentalTax", false, false, 2));
          columns.Add(new GridColumnRepresentative($"Shipping", $"GridRentalShipping", false, false, 2));
          columns.Add(new GridColumnRepresentative($"ShippingReturn", $"GridRentalShippingReturn", false, false, 2));
          columns.Add(new GridColumnRepresentative($"Payment", $"GridRentalPayment", false, false, 2));
          columns.Add(new GridColumnRepresentative($"Terms", $"GridRentalTerms", false, false, 2));
          columns.Add(new GridColumnRepresentative($"InstallationPriceGroup", $"GridInstallationPriceGroup", false));
          columns.Add(new GridColumnRepresentative($"InstallationTax", $"GridInstallationTax", false));
          columns.Add(new GridColumnRepresentative($"InstallationShipping", $"GridInstallationShipping", false));
          columns.Add(new GridColumnRepresentative($"InstallationShippingReturn", $"GridInstallationShippingReturn", false));
          columns.Add(new GridColumnRepresentative($"InstallationPayment", $"GridInstallationPayment", false));
          columns.Add(new GridColumnRepresentative($"InstallationTerms", $"GridInstallationTerms", false));
          columns.Add(new GridColumnRepresentative($"ManufacturingPriceGroup", $"GridManufacturingPriceGroup", false));
          columns.Add(new GridColumnRepresentative($"ManufacturingTax", $"GridManufacturingTax", false));
          columns.Add(new GridColumnRepresentative($"ManufacturingShipping", $"GridManufacturingShipping", false));
          columns.Add(new GridColumnRepresentative($"ManufacturingShippingReturn", $"GridManufacturingShippingReturn", false));
          columns.Add(new GridColumnRepresentative($"ManufacturingPayment", $"GridManufacturingPayment", false));
          columns.Add(new GridColumnRepresentative($"ManufacturingTerms", $"GridManufacturingTerms", false));
          columns.Add(new GridColumnRepresentative($"SellingPriceGroup", $"GridSellingPriceGroup", false));
          columns.Add(new GridColumnRepresentative($"SellingTax", $"GridSellingTax", false));
          columns.Add(new GridColumnRepresentative($"SellingShipping", $"GridSellingShipping", false));
          columns.Add(new GridColumnRepresentative($"SellingPayment", $"GridSellingPayment", false));
          columns.Add(new GridColumnRepresentative($"SellingTerms", $"GridSellingTerms", false));
          columns.Add(new GridColumnRepresentative($"ServicePriceGroup", $"GridServicePriceGroup", false));
          columns.Add(new GridColumnRepresentative($"ServiceTax", $"GridServiceTax", false));
          columns.Add(new GridColumnRepresentative($"ServiceShipping", $"GridServiceShipping", false));
          columns.Add(new GridColumnRepresentative($"ServiceShippingReturn", $"GridServiceShippingReturn", false));
          columns.Add(new GridColumnRepresentative($"ServicePayment", $"GridServicePayment", false));
          columns.Add(new GridColumnRepresentative($"ServiceTerms", $"GridServiceTerms", false));
          // Credit limit, the six discount columns and the margin, del credere and central
          // regulation columns carry no format string.
          columns.Add(new GridColumnRepresentative($"CreditLimit", $"GridCreditLimit", false));
          columns.Add(new GridColumnRepresentative($"DiscountRentalMaterial", $"GridDiscountRentalMaterial", false));
          columns.Add(new GridColumnRepresentative($"DiscountSaleMaterial", $"GridDiscountSaleMaterial", false));
          columns.Add(new GridColumnRepresentative($"DiscountConsumables", $"GridDiscountConsumables", false));
          columns.Add(new GridColumnRepresentative($"DiscountStaff", $"GridDiscountStaff", false));
          columns.Add(new GridColumnRepresentative($"DiscountTransport", $"GridDiscountTransport", false));
          columns.Add(new GridColumnRepresentative($"DiscountService", $"GridDiscountService", false));
          columns.Add(new GridColumnRepresentative($"TargetMargin", $"TargetMargin", false));
          columns.Add(new GridColumnRepresentative($"Delcredere", $"Delcredere", false));
          columns.Add(new GridColumnRepresentative($"CentralRegulationDiscount", $"CentralRegulationDiscount", false));
          columns.Add(new GridColumnRepresentative($"Accounting", $"GridAccounting", false));
          // Two parallel sets of bank columns follow, the second marked by a trailing 2 in both
          // path and code.
          columns.Add(new GridColumnRepresentative($"BankCode", $"GridBankCode", false));
          columns.Add(new GridColumnRepresentative($"BankName", $"GridBankName", false));
          columns.Add(new GridColumnRepresentative($"BankAccountNumber", $"GridBankAccountNumber", false));
          columns.Add(new GridColumnRepresentative($"BankIBAN", $"GridBankIBAN", false));
          columns.Add(new GridColumnRepresentative($"BankBIC", $"GridBankBIC", false));
          columns.Add(new GridColumnRepresentative($"BankAccountHolder", $"GridBankAccountHolder", false));
          columns.Add(new GridColumnRepresentative($"BankStreet", $"GridBankStreet", false));
          columns.Add(new GridColumnRepresentative($"BankZipcode", $"GridBankZipcode", false));
          columns.Add(new GridColumnRepresentative($"BankCity", $"GridBankCity", false));
          columns.Add(new GridColumnRepresentative($"BankPayPal", $"GridBankPayPal", false));
          columns.Add(new GridColumnRepresentative($"BankCode2", $"GridBankCode2", false));
          columns.Add(new GridColumnRepresentative($"BankName2", $"GridBankName2", false));
          columns.Add(new GridColumnRepresentative($"BankAccountNumber2", $"GridBankAccountNumber2", false));
          columns.Add(new GridColumnRepresentative($"BankIBAN2", $"GridBankIBAN2", false));
          columns.Add(new GridColumnRepresentative($"BankBIC2", $"GridBankBIC2", false));
          columns.Add(new GridColumnRepresentative($"BankAccountHolder2", $"GridBankAccountHolder2", false));
          columns.Add(new GridColumnRepresentative($"BankStreet2", $"GridBankStreet2", false));
          columns.Add(new GridColumnRepresentative($"BankZipcode2", $"GridBankZipcode2", false));
          columns.Add(new GridColumnRepresentative($"BankCity2", $"GridBankCity2", false));
          columns.Add(new GridColumnRepresentative($"BankPayPal2", $"GridBankPayPal2", false));
          // AccountNumber is shown under the GridDebtorsNumber code.
          columns.Add(new GridColumnRepresentative($"AccountNumber", $"GridDebtorsNumber", false));
          columns.Add(new GridColumnRepresentative($"PersonVariation", $"GridPersonVariation", false));
          columns.Add(new GridColumnRepresentative($"PersonType", $"GridPersonType", false));
          columns.Add(new GridColumnRepresentative($"TransportationSelfInsured", $"GridTransportationSelfInsured", true, false));
          columns.Add(new GridColumnRepresentative($"LastSolvencyCheck", $"GridLastSolvencyCheck", false));
          columns.Add(new GridColumnRepresentative($"SolvencyIndex", $"GridSolvencyIndex", false));
          columns.Add(new GridColumnRepresentative($"OnlyPrintedInvoice", $"GridOnlyPrintedInvoice", true, false));
          columns.Add(new GridColumnRepresentative($"InvoiceEmail", $"GridInvoiceEmail", false));
          columns.Add(new GridColumnRepresentative($"KeyAccountManagerService", $"GridKeyAccountManagerService", false));
          columns.Add(new GridColumnRepresentative($"KeyAccountManagerSelling", $"GridKeyAccountManagerSelling", false));
          columns.Add(new GridColumnRepresentative($"KeyAccountManagerRental", $"GridKeyAccountManagerRental", false));
          // The indoor and field service key account manager columns reuse their binding names as
          // codes.
          columns.Add(new GridColumnRepresentative($"KeyAccountManagerIndoorService", $"KeyAccountManagerIndoorService", false));
          columns.Add(new GridColumnRepresentative($"KeyAccountManagerFieldService", $"KeyAccountManagerFieldService", false));
          columns.Add(new GridColumnRepresentative($"Intrastat", $"GridIntrastat", true, false));
          columns.Add(new GridColumnRepresentative($"MaintenanceContract", $"MaintenanceContract", true, false));
          columns.Add(new GridColumnRepresentative($"IsFiscalUnity", $"GridFiscalUnity", true, false));
          // LegalForm passes false twice, unlike the flag columns, which pass true then false.
          columns.Add(new GridColumnRepresentative($"LegalForm", $"GridLegalForm", false, false));
          // LastPositiveVatCheckColumn is the only column in this grid formatted with
          // shortDateFormat.
          columns.Add(new GridColumnRepresentative($"LastPositiveVatCheckColumn", $"GridLastPositiveVatCheckColumn", shortDateFormat, false));
          
          // Created and Changed take longDateFormat and version 2, and they come after all the
          // customer fields.
          columns.Add(new GridColumnRepresentative($"Created", $"GridCreated", longDateFormat, false, 2));
          columns.Add(new GridColumnRepresentative($"Changed", $"GridChanged", longDateFormat, false, 2));
          
          // Called last, after Created and Changed are already in the list. It gets the list
          // itself, the Customer owner type, null, version 2 and the folder code
          // GridGenericProperties.
          GenerateGenericPropertyColumns(columns, OwnerType.Customer, null, 2, "GridGenericProperties");

          return columns;
      }
  
  }
}
