using System;
using System.Reflection;
using System.Text;
using IxriNo.DataWarehouse.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Extension that writes an exception to the exception log, optionally with an XML-like dump of
    /// a storable's public properties.
    /// </summary>
    public static partial class ExceptionLogExtensions
    {
        /// <summary>
        /// Logs the specified exception.
        /// </summary>
        /// <param name="exception">The exception.</param>
        public static void Log(this Exception exception, IStorableBase item, string additionalDesc = "")
        {
            var sb = new StringBuilder();
            if (item != null)
            {
                var type = item.GetType();
                sb.AppendLine("<Item type='" + type.FullName + "'>");
                foreach (var prop in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                {
                    // A property is dumped unless it carries DoNotLog or is an indexer. A NotMapped
                    // property is dumped only when its attribute's type name equals MarkLoggedAttribute.Name.
                    if (!prop.AttributeIsDefined("DoNotLog") && prop.GetIndexParameters().Length == 0 && ((prop.GetCustomAttribute(typeof(NotMappedAttribute)) == null) || prop.GetCustomAttribute(typeof(NotMappedAttribute)) != null && prop.GetCustomAttribute(typeof(NotMappedAttribute)).GetType().Name == MarkLoggedAttribute.Name))
                        sb.AppendLine(String.Format("<{0}>{1}</{0}>", prop.Name, prop.GetValue(item, null)));
                }
                sb.AppendLine("</Item>");

                // The description is only added when an item is given. With a null item the log
                // text is empty, whatever additionalDesc holds.
                if (!string.IsNullOrEmpty(additionalDesc))
                    sb.AppendLine(String.Format("<Description>{0}</Description>", additionalDesc));
            }
            ExceptionLog.Log(exception.ToString() + Environment.NewLine + sb.ToString(), item);
        }
    }
}
