using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// A NotMapped property that ExceptionLogExtensions.Log still writes into the item dump. The
    /// log matches the attribute by its type name, Name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class MarkLoggedAttribute : NotMappedAttribute
    {
        public const string Name = nameof(MarkLoggedAttribute);
    }
}
