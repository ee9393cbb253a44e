/*
 * Attribute classes that convert configuration property values between their stored text and typed
 * objects, each overriding Validate, FromString and ToString from PropertyMarshallerAttributeBase.
 * FromString and ToString are meant as inverses, so the text ToString writes is the form
 * FromString reads back. Where FromString uses parse calls that throw on malformed text, Validate
 * is the step that rejects such text before conversion. Several marshallers resolve hashcodes or
 * lists through the shared DataCollection.CurrentInstance, so their results depend on what that
 * instance holds at call time. Context bundles a reflected property with its Parameter and the
 * marshaller chosen for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IxriNo.DataWarehouse.Models.STM.DynamicConfiguration
{
  /// <summary>
  /// Marshals an article summary reference kept as its hashcode; the string passes through
  /// unchanged in both directions, and only Validate consults the data collection.
  /// </summary>
  public class ArticleSummaryPropertyAttribute : PropertyMarshallerAttributeBase
  {
    /// <summary>
    /// Stays null only when null is passed explicitly; calling the constructor with no extra names
    /// gives an empty params array and so an empty sequence.
    /// </summary>
    public IEnumerable<IxriNo.DataWarehouse.Models.Enum.ArticleType> PossibleArticleTypes { get; private set; }

    public ArticleSummaryPropertyAttribute(string label, params string[] validateSet)
      : base(label)
    {
      if (validateSet != null)
        PossibleArticleTypes = validateSet.Select(item => IxriNo.DataWarehouse.Models.Enum.ArticleType.GetType(item, true));
    }

    public override bool Validate(string summaryHashcode)
    {
      // An optional property with empty text passes without a lookup; for a mandatory one, empty
      // text is checked against the summaries like any other hashcode.
      if (!Mandatory && string.IsNullOrEmpty(summaryHashcode))
        return true;

      // Scans the current summaries and succeeds on the first one with an equal Hashcode.
      return DataCollection.CurrentInstance.ArticleSummaries.Any(s => s.Hashcode == summaryHashcode);
    }

    public override object FromString(string summaryHashcode)
    {
      return summaryHashcode;
    }

    public override string ToString(object property)
    {
      return (string)property;
    }
  }

  /// <summary>
  /// Stores a boolean flag as text.
  /// </summary>
  public class SkipOnHolidaysPropertyAttribute : PropertyMarshallerAttributeBase
  {
    public SkipOnHolidaysPropertyAttribute(string label)
      : base(label)
    {
    }

    public override bool Validate(string configuration)
    {
      // Only null, empty or whitespace text is rejected here.
      if (string.IsNullOrWhiteSpace(configuration))
        return false;

      return true;
    }

    public override object FromString(string configuration)
    {
			// bool.Parse accepts "true" or "false" in any letter case with surrounding whitespace
			// and throws FormatException on anything else.
			return bool.Parse(configuration);
    }

    public override string ToString(object property)
    {
			// Writes "True" or "False", which bool.Parse reads back.
			return ((bool)property).ToString();
    }
  }


  /// <summary>
  /// Combo box property whose choices are the SQL statements, sorted by DisplayName.
  /// </summary>
  public class SqlStatementProperty : ComboBoxPropertyAttribute
  {
    public SqlStatementProperty(string label)
      : base(label)
    {
      OwnerType = Models.Enum.OwnerType.SqlStatement;
      // Only the lambda is stored, so the list is rebuilt from the data collection each time
      // GetStorables is invoked.
      GetStorables = () => DataCollection.CurrentInstance.SqlStatements.OrderBy(c => c.DisplayName).Cast<IStorableBase>().ToList();
    }
  }

	/// <summary>
	/// Keeps a hashcode as plain text; Validate accepts any value, null included.
	/// </summary>
	public class CycleProcessHashcodePropertyAttribute : PropertyMarshallerAttributeBase
	{
		public CycleProcessHashcodePropertyAttribute(string label)
			: base(label)
		{
		}

		public override bool Validate(string configuration)
		{
			return true;
		}

		public override object FromString(string configuration)
		{
      return configuration;
		}

		public override string ToString(object property)
		{
      return (string)property;
		}
	}

	/// <summary>
	/// Stores an integer shift as decimal text.
	/// </summary>
	public class IntervalShiftPropertyAttribute : PropertyMarshallerAttributeBase
	{
		public IntervalShiftPropertyAttribute(string label)
			: base(label)
		{
		}

		public override bool Validate(string configuration)
		{
			// Rejects blank text only; int.Parse below still throws FormatException on non-numeric
			// text and OverflowException outside the Int32 range.
			if (string.IsNullOrWhiteSpace(configuration))
				return false;

			return true;
		}

		public override object FromString(string configuration)
		{
			// For example "-3" becomes the boxed int -3, and ToString writes it back as "-3".
			return int.Parse(configuration);
		}

		public override string ToString(object property)
		{
			return ((int)property).ToString();
		}
	}

	/// <summary>
	/// Combo box property whose choices are the clients, sorted by Company.
	/// </summary>
	public class ClientPropertyAttribute : ComboBoxPropertyAttribute
	{
		public ClientPropertyAttribute(string label)
			: base(label)
		{
			OwnerType = Models.Enum.OwnerType.Client;
			GetStorables = () => DataCollection.CurrentInstance.Clients.OrderBy(c => c.Company).Cast<IStorableBase>().ToList();
		}
	}

	/// <summary>
	/// Base for properties whose value is a stored object chosen from a list. Subclasses set
	/// OwnerType and GetStorables in their constructors. The text form is the object's hashcode,
	/// resolved back through the identity map for OwnerType.ForType.
	/// </summary>
	public abstract class ComboBoxPropertyAttribute : PropertyMarshallerAttributeBase
	{
		public Models.Enum.OwnerType OwnerType { get; set; }

		/// <summary>
		/// Supplies the selectable objects; each invocation builds a new list.
		/// </summary>
		public Func<List<IStorableBase>> GetStorables { get; set; }

		public ComboBoxPropertyAttribute(string label)
			: base(label)
		{
		}

		public override bool Validate(string configuration)
		{
			// An optional property always passes without a lookup because of the short-circuit; a
			// mandatory one passes only when the hashcode resolves to an object.
			return !Mandatory || FromString(configuration) != null;
		}

		public override object FromString(string configuration)
		{
			// The null-conditional makes the result null, not an exception, when no identity map
			// exists for the owner type.
			return DataCollection.CurrentInstance.GenericStorableController.GetIdentityMap(OwnerType.ForType)?.Get(configuration);
		}

		public override string ToString(object property)
		{
			// Storable objects are written as their Hashcode, the inverse of FromString; any other
			// object falls back to its own ToString, and a null property throws
			// NullReferenceException.
			if (property is IStorableBase)
				return (property as IStorableBase).Hashcode;
			return property.ToString();
		}
	}



  /// <summary>
  /// Stores an ExportMapping array as JSON wrapped in an object, so the text has the shape
  /// {"ExportMappings":[...]}.
  /// </summary>
  public class ExportMappingArrayAttribute : PropertyMarshallerAttributeBase
  {
    /// <summary>
    /// Get-only, so it is fixed by the constructor.
    /// </summary>
    public Type TargetType
    {
      get;
    }

    public ExportMappingArrayAttribute(Type targetType, string label) : base(label)
    {
      TargetType = targetType;
    }

    public override object FromString(string stringValue)
    {
      // Null or empty text gives an empty array rather than null, so callers can iterate the
      // result directly.
      if(string.IsNullOrEmpty(stringValue))
      {
        return new ExportMapping[0];
      }
      // Json.NET fills the wrapper's ExportMappings from the JSON property of the same name; the
      // array is null when the JSON leaves that property out.
      return Newtonsoft.Json.JsonConvert.DeserializeObject<ExportMappingModelArray>(stringValue).ExportMappings;
    }

    public override string ToString(object objectValue)
    {
      // A null value or a value of any other type yields the fixed text "[]".
      ExportMapping[] exportMappings = objectValue as ExportMapping[];

      if(exportMappings == null)
      {
        return "[]";
      }

      var model = new ExportMappingModelArray
      {
        ExportMappings = exportMappings
      };

      // For example one mapping with PropertyName "Name", IsSelected true and ExportName "Full
      // name" becomes
      // {"ExportMappings":[{"PropertyName":"Name","IsSelected":true,"ExportName":"Full name"}]}.
      return Newtonsoft.Json.JsonConvert.SerializeObject(model);
    }

    public override bool Validate(string stringValue)
    {
      // Empty text is valid, matching the empty array FromString returns for it.
      if(!string.IsNullOrEmpty(stringValue))
      {
        try
        {
          // Deserializes and discards the result; any exception thrown here marks the text
          // invalid.
          Newtonsoft.Json.JsonConvert.DeserializeObject<ExportMappingModelArray>(stringValue);
        }
        catch
        {
          return false;
        }
      }

      return true;
    }
  }

  /// <summary>
  /// Wrapper that gives the JSON a named root property holding the array.
  /// </summary>
  public class ExportMappingModelArray
  {
    public ExportMapping[] ExportMappings { get; set; }
  }


	/// <summary>
	/// Stores an optional date as text in the current culture's format.
	/// </summary>
	public class DatePropertyAttribute : PropertyMarshallerAttributeBase
	{
		public DatePropertyAttribute(string label)
			: base(label)
		{
		}

		public override bool Validate(string configuration)
		{
			DateTime result;
			// Optional empty text passes; otherwise the text must parse, so empty text fails for a
			// mandatory property because TryParse rejects it.
			return (!Mandatory && string.IsNullOrEmpty(configuration)) || DateTime.TryParse(configuration, out result);
		}

		public override object FromString(string configuration)
		{
			// DateTime.Parse uses the current culture, matching the culture used by ToString
			// below, so both ends should run with the same settings. Empty text reads as no date.
			if (string.IsNullOrEmpty(configuration))
				return null;
			return DateTime.Parse(configuration);
		}

		public override string ToString(object property)
		{
			// A boxed DateTime unboxes into the nullable; null or a value of any other type gives
			// no value, and null text is returned.
			DateTime? date = property as DateTime?;

			if (!date.HasValue)
				return null;
			
			return date.ToString();
		}
	}

	/// <summary>
	/// Stores an article type as its numeric value, optionally restricted to the types named in the
	/// constructor.
	/// </summary>
	public class ArticleTypePropertyAttribute : PropertyMarshallerAttributeBase
	{
		public IEnumerable<IxriNo.DataWarehouse.Models.Enum.ArticleType> ValidateSet { get; private set; }

		public ArticleTypePropertyAttribute(string label, params string[] validateSet)
		  : base(label)
		{
			if (validateSet != null)
				ValidateSet = validateSet.Select(item => IxriNo.DataWarehouse.Models.Enum.ArticleType.GetType(item, true));
		}

		public override bool Validate(string configuration)
		{
			int value;
			if (!int.TryParse(configuration, out value))
				return false;

			// Looks the type up by its numeric value.
			IxriNo.DataWarehouse.Models.Enum.ArticleType variation = IxriNo.DataWarehouse.Models.Enum.ArticleType.GetType(value, true);

			// The type must exist and, when a set was given, be one of its members; an empty set
			// allows every type.
			return variation != null && (!ValidateSet.Any() || ValidateSet.Any(v => v == variation));
		}

		public override object FromString(string configuration)
		{
			int value;
			// Non-numeric text yields null instead of an exception.
			if (!int.TryParse(configuration, out value))
				return null;

			IxriNo.DataWarehouse.Models.Enum.ArticleType variation = IxriNo.DataWarehouse.Models.Enum.ArticleType.GetType(value, true);

			// Without a restriction the looked-up type is returned; otherwise the matching set
			// member, or null when the type is not in the set.
			if (!ValidateSet.Any())
				return variation;

			return ValidateSet.FirstOrDefault(v => v == variation);
		}

		public override string ToString(object property)
		{
			IxriNo.DataWarehouse.Models.Enum.ArticleType variation = (IxriNo.DataWarehouse.Models.Enum.ArticleType)property;

			// Both branches write NumericValue as decimal text, the form FromString reads with
			// int.TryParse.
			if (!ValidateSet.Any())
				return variation.NumericValue.ToString();

			return ValidateSet.FirstOrDefault(v => v == variation).NumericValue.ToString();
		}
	}

	/// <summary>
	/// Stores a list of AutomationEmailSentHelper entries as comma-joined text, each entry in the
	/// helper's own serialized form.
	/// </summary>
	public class EmailAutomationSentDelayPropertyAttribute : PropertyMarshallerAttributeBase
	{
		public string TaskType { get; set; }

		public EmailAutomationSentDelayPropertyAttribute(string label, string taskType)
			: base(label)
		{
			TaskType = taskType;
		}

		/// <summary>
		/// With only two arguments C# overload resolution picks the first constructor, which has no
		/// optional parameters, so ToolTip is set only when a third argument is passed.
		/// </summary>
		public EmailAutomationSentDelayPropertyAttribute(string label, string taskType, string toolTip = null)
			: base(label)
		{
			TaskType = taskType;
			ToolTip = toolTip;
		}

    public override bool Validate(string configuration)
    {
      // Every value passes validation.
      return true;
    }

    public override object FromString(string configuration)
    {
      List<AutomationEmailSentHelper> helpers = new List<AutomationEmailSentHelper>();
      // Empty text still yields one item, so one helper is deserialized from it; null text throws
      // on Split.
      foreach (string configItem in configuration.Split(','))
      {
				var helper = new AutomationEmailSentHelper();
				helper.Deserialize(configItem);
				// After deserialization the name is filled with the task hashcode, so it carries
				// the hashcode and not a separate name here.
				helper.AutomationEmailName = helper.AutomationEmailTaskHashcode;
				helpers.Add(helper);
      }

      return helpers;
    }

    public override string ToString(object property)
    {
      List<AutomationEmailSentHelper> helpers = (List<AutomationEmailSentHelper>)property;
      // Round trips only while no serialized helper contains a comma, since FromString splits on
      // commas.
      return string.Join(",", helpers.Select(h => h.Serialize()));
    }
  }

	/// <summary>
	/// One export column: the source property, whether it is included, and the name it is exported
	/// under; ToString returns ExportName for text display.
	/// </summary>
	public class ExportMapping
	{
		public string PropertyName { get; set; }
		public bool IsSelected { get; set; }
		public string ExportName { get; set; }

		public override string ToString()
		{
			return ExportName;
		}
	}

	/// <summary>
	/// Keeps a person group hashcode as plain text; Validate accepts any value.
	/// </summary>
	public class PersonGroupHashcodePropertyAttribute : PropertyMarshallerAttributeBase
	{
		public int PersonTypeValue { get; set; }

		public PersonGroupHashcodePropertyAttribute(string label)
			: base(label)
		{
		}

		/// <summary>
		/// A call with only a label binds to the first constructor, leaving PersonTypeValue at 0
		/// rather than -1.
		/// </summary>
		public PersonGroupHashcodePropertyAttribute(string label, string toolTip = null, int personTypeValue = -1)
			: base(label)
		{
			PersonTypeValue = personTypeValue;
			ToolTip = toolTip;
		}

		public override bool Validate(string configuration)
		{
			return true;
		}

		public override object FromString(string configuration)
		{
			return configuration;
		}

		public override string ToString(object property)
		{
      return (string)property;
		}
	}
  /// <summary>
  /// Passes the text through unchanged in both directions; no encoding is applied here.
  /// </summary>
  public class PasswordPropertyAttribute : PropertyMarshallerAttributeBase
  {
    public PasswordPropertyAttribute(string label) : base(label)
    {
    }

    public override bool Validate(string configuration)
    {
      return true;
    }

    public override object FromString(string configuration)
    {
      return configuration;
    }

    public override string ToString(object property)
    {
      return (string)property;
    }
  }

	/// <summary>
	/// Stores a list of properties as comma-separated hashcodes.
	/// </summary>
	public class MultiPropertyHashcodePropertyAttribute : PropertyMarshallerAttributeBase
	{
		public int OwnerTypeValue { get; set; }

		public int PropertyTypeValue { get; set; }

		public MultiPropertyHashcodePropertyAttribute(string label)
			: base(label)
		{
		}

		/// <summary>
		/// A call with only a label binds to the first constructor, so both type values stay 0
		/// rather than -1.
		/// </summary>
		public MultiPropertyHashcodePropertyAttribute(string label, string toolTip = null, int ownerTypeValue = -1, int propertyTypeValue = -1)
			: base(label)
		{
			OwnerTypeValue = ownerTypeValue;
			PropertyTypeValue = propertyTypeValue;
			ToolTip = toolTip;
		}

		public override bool Validate(string configuration)
		{
			return true;
		}

		public override object FromString(string configuration)
		{
			List<Models.Storable.Generic.Property> values = new List<Models.Storable.Generic.Property>();
			// Items are trimmed and unresolved ones are dropped silently; for example "a, b,
			// missing" gives two properties, which ToString then writes as "a,b".
			foreach (string configItem in configuration.Split(','))
			{
				var value = DataCollection.CurrentInstance.GetProperty(configItem.Trim());
				if (value != null)
					values.Add(value);
			}

			return values;
		}

		public override string ToString(object property)
		{
			var propertyList = (List<Models.Storable.Generic.Property>)property;
			// Hashcodes are joined with commas and no spaces.
			return string.Join(",", propertyList.Select(p => p.Hashcode));
		}
	}

	/// <summary>
	/// Stores a single property as its hashcode.
	/// </summary>
	public class PropertyHashcodePropertyAttribute : PropertyMarshallerAttributeBase
	{
		public int OwnerTypeValue { get; set; }

		public int PropertyTypeValue { get; set; }

		public PropertyHashcodePropertyAttribute(string label)
			: base(label)
		{
		}

		public PropertyHashcodePropertyAttribute(string label, string toolTip = null, int ownerTypeValue = -1, int propertyTypeValue = -1)
			: base(label)
		{
			OwnerTypeValue = ownerTypeValue;
			PropertyTypeValue = propertyTypeValue;
			ToolTip = null;
		}

		public override bool Validate(string configuration)
		{
			// Valid only when the hashcode resolves; FromString repeats the same lookup.
			return DataCollection.CurrentInstance.GetProperty(configuration) != null;
		}

		public override object FromString(string configuration)
		{
			return DataCollection.CurrentInstance.GetProperty(configuration);
		}

		public override string ToString(object property)
		{
      // Throws InvalidCastException for a non-Property value and NullReferenceException for null.
      return ((Models.Storable.Generic.Property)property).Hashcode;
    }
	}

	/// <summary>
	/// Stores a date relative to today as the numeric value of a SpecialDateRelativeToToday.
	/// </summary>
	public class SpecialDateAttribute : PropertyMarshallerAttributeBase
	{
		public SpecialDateAttribute(string label)
			: base(label)
		{
      // Set in the constructor, so the optional branch in Validate applies only if a named
      // attribute argument, applied after construction, resets Mandatory.
      Mandatory = true;
    }

    public override bool Validate(string configuration)
		{
			int result;
			// Requires integer text; the numeric value is not checked against known special dates
			// here.
			return (!Mandatory && string.IsNullOrEmpty(configuration)) || int.TryParse(configuration, out result);
		}

		public override object FromString(string configuration)
		{
			// Convert.ToInt32 returns 0 for null text and throws FormatException for non-numeric
			// text.
			return Models.Enum.SpecialDateRelativeToToday.GetSpecialDate(Convert.ToInt32(configuration));
		}

		public override string ToString(object property)
		{
			// Null or a value of any other type gives null text.
			Models.Enum.SpecialDateRelativeToToday specialDate = property as Models.Enum.SpecialDateRelativeToToday;

			if (specialDate != null)
				return specialDate.NumericValue.ToString();

			return null;
		}
	}

	/// <summary>
	/// Stores a boolean as text.
	/// </summary>
	public class BooleanPropertyAttribute : PropertyMarshallerAttributeBase
	{
		public bool DefaultValue { get; }

		public BooleanPropertyAttribute(string label, bool defaultValue = false)
			: base(label)
		{
      DefaultValue = defaultValue;
    }

    public override bool Validate(string configuration)
		{
			bool result;
			// Only text bool.TryParse accepts passes, so empty text fails even for an optional
			// property.
			return bool.TryParse(configuration, out result);
		}

		public override object FromString(string configuration)
		{
			return bool.Parse(configuration);
		}

		public override string ToString(object property)
		{
			// A boxed bool writes "True" or "False"; a null property throws
			// NullReferenceException.
			return property.ToString();
		}
  }

  /// <summary>
  /// Binds a reflected property to its Parameter and to the marshaller attribute that converts its
  /// value; the debugger shows the three together.
  /// </summary>
  [System.Diagnostics.DebuggerDisplay("{Property.Name} {Parameter} {Marshaller}")]
  public class Context
	{
		public PropertyInfo Property;
		public Parameter Parameter;
		public PropertyMarshallerAttributeBase Marshaller;
	}

  /// <summary>
  /// Stores an integer array as text joined by a separator chosen in the constructor.
  /// </summary>
  public class DayOfMonthArrayPropertyAttribute : PropertyMarshallerAttributeBase
  {
    private char _separator;

    public DayOfMonthArrayPropertyAttribute(string label, char separator)
		: base(label)
    {
      _separator = separator;
    }

    public override bool Validate(string configuration)
    {
      int result;
      if (string.IsNullOrWhiteSpace(configuration))
        return true;
      // Every piece must parse as an integer, with no range check; with ',' as separator "1,15,31"
      // passes but "1,,31" fails on its empty piece.
      return configuration.Split(_separator).All(c => int.TryParse(c, out result));
    }

    public override object FromString(string configuration)
    {
      if (string.IsNullOrEmpty(configuration))
      {
        return new int[] { };
      }
      // With ',' as separator "1,15,31" becomes {1, 15, 31}.
      return configuration.Split(_separator).Select(i => Convert.ToInt32(i)).ToArray();
    }

    public override string ToString(object property)
    {
      // Joins with the same separator, so the output splits back into the same array.
      return string.Join(_separator.ToString(), (int[])property);
    }
  }

  /// <summary>
  /// Stores mailbox addresses as semicolon-separated text, converted to MimeKit MailboxAddress
  /// objects.
  /// </summary>
  public class EMailAddressesPropertyAttribute : PropertyMarshallerAttributeBase
  {
    public EMailAddressesPropertyAttribute(string label) : base(label)
    {
    }

    public override bool Validate(string configuration)
    {
      try
      {
        // Blank entries are dropped, so a trailing semicolon or a doubled one adds no address;
        // null text throws here and is caught below as invalid.
        IEnumerable<string> mailboxes = configuration.Split(';').Where(e => !string.IsNullOrWhiteSpace(e)).ToArray();
        if (mailboxes.Any())
          mailboxes.Select(e => new MimeKit.MailboxAddress(System.Text.Encoding.UTF8, string.Empty, e)).ToArray();
        else
          return !Mandatory;
        return true;
      }
      catch
      {
        return false;
      }
    }

    public override object FromString(string configuration)
    {
      IEnumerable<string> mailboxes = configuration.Split(';').Where(e => !string.IsNullOrWhiteSpace(e));
      // Applies the same splitting and filtering as Validate; here null text or a failing address
      // throws to the caller.
      return mailboxes.Select(e => new MimeKit.MailboxAddress(System.Text.Encoding.UTF8, string.Empty, e)).ToArray();
    }

    public override string ToString(object property)
    {
      MimeKit.MailboxAddress[] values = property as MimeKit.MailboxAddress[];

      // Joined with ";", the separator FromString splits on.
      return string.Join(";", values.Select(e => e.ToString()));
    }
  }

  /// <summary>
  /// Stores a CSV delimiter chosen from a fixed set.
  /// </summary>
  public class CSVDelimiterPropertyAttribute : PropertyMarshallerAttributeBase
  {
    /// <summary>
    /// The tab entry is the two-character text backslash-t, not a tab character, so the stored
    /// value must contain that escape text.
    /// </summary>
    private readonly string[] VALID_DELIMITERS = new string[] { ";", ",", "\\t" };
    public CSVDelimiterPropertyAttribute(string label) : base(label)
    {
    }

    public override bool Validate(string configuration)
    {
      // Exact, case-sensitive match against the set; null text fails.
      if (VALID_DELIMITERS.Contains(configuration))
      {
        return true;
      }
      return false;
    }

    public override object FromString(string configuration)
    {
      return configuration;
    }

    public override string ToString(object property)
    {
      return (string)property;
    }
  }

  /// <summary>
  /// Stores a SQL Server connection string as text.
  /// </summary>
  public class MsSqlConnectionStringPropertyAttribute : PropertyMarshallerAttributeBase
  {
    public MsSqlConnectionStringPropertyAttribute(string label) : base(label)
    {
    }

    public override bool Validate(string configuration)
    {
      try
      {
        // Validation opens a real connection, so it waits on the network and login and succeeds
        // only when the server accepts the string at that moment; any exception from the
        // constructor or Open makes it invalid.
        var con = new System.Data.SqlClient.SqlConnection(configuration);
        con.Open();
        con.Close();
        return true;
      }
      catch
      {
        return false;
      }
    }

    public override object FromString(string configuration)
    {
      return configuration;
    }

    public override string ToString(object property)
    {
      return (string)property;
    }
  }

	/// <summary>
	/// Stores a process type as its numeric value, optionally restricted to the types named in the
	/// constructor.
	/// </summary>
	public class ProcessTypePropertyAttribute : PropertyMarshallerAttributeBase
	{
		public IEnumerable<IxriNo.DataWarehouse.Models.Enum.ProcessType> ValidateSet { get; private set; }

		public ProcessTypePropertyAttribute(string label, params string[] validateSet)
		  : base(label)
		{
			if (validateSet != null)
				ValidateSet = validateSet.Select(item => IxriNo.DataWarehouse.Models.Enum.ProcessType.GetObject(item));
		}

		public override bool Validate(string configuration)
		{
			int value;
			if (!int.TryParse(configuration, out value))
				return false;
			
			IxriNo.DataWarehouse.Models.Enum.ProcessType type = IxriNo.DataWarehouse.Models.Enum.ProcessType.GetObject(value);

			// The type must exist and, when a set was given, be one of its members; an empty set
			// allows every type.
			return type != null && (!ValidateSet.Any() || ValidateSet.Any(t => t == type));
		}

		public override object FromString(string configuration)
		{
			int value;
			if (!int.TryParse(configuration, out value))
				return null;
			
      IxriNo.DataWarehouse.Models.Enum.ProcessType type = IxriNo.DataWarehouse.Models.Enum.ProcessType.GetObject(value);
      
			// Without a restriction the looked-up type is returned; otherwise the matching member,
			// or null when the type is outside the set.
			if (!ValidateSet.Any())
				return type;

			return ValidateSet.FirstOrDefault(t => t == type);
    }

    public override string ToString(object property)
    {
      IxriNo.DataWarehouse.Models.Enum.ProcessType type = (IxriNo.DataWarehouse.Models.Enum.ProcessType)property;

			if (!ValidateSet.Any())
				return type.NumericValue.ToString();

			return ValidateSet.FirstOrDefault(t => t == type).NumericValue.ToString();
		}
	}

	/// <summary>
	/// Stores a process variation as its numeric value, with 0 or non-numeric text meaning
	/// Undefined for optional properties.
	/// </summary>
	public class ProcessVariationPropertyAttribute : PropertyMarshallerAttributeBase
	{
		public IEnumerable<IxriNo.DataWarehouse.Models.Enum.ProcessVariation> ValidateSet { get; private set; }

		public ProcessVariationPropertyAttribute(string label, params string[] validateSet)
		  : base(label)
		{
			if (validateSet != null)
			{
				// Mandatory is read here, before any named attribute argument is applied, so this
				// branch sees the value left by the base constructor; it then allows Undefined
				// plus every known variation.
				if(validateSet.Length < 1 && !Mandatory)
				{
					List<IxriNo.DataWarehouse.Models.Enum.ProcessVariation> processVariations = new List<IxriNo.DataWarehouse.Models.Enum.ProcessVariation>();
					processVariations.Add(IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Undefined);
					processVariations.AddRange(IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<IxriNo.DataWarehouse.Models.Enum.ProcessVariation>.Objects);
					ValidateSet = processVariations;
				}
				else
				{
					ValidateSet = validateSet.Select(item => IxriNo.DataWarehouse.Models.Enum.ProcessVariation.GetObject(item));
				}
			}
		}

		public override bool Validate(string configuration)
		{
			IxriNo.DataWarehouse.Models.Enum.ProcessVariation variation;

			int value;
			// Non-numeric text and "0" both mean no value; for example "0" fails a mandatory
			// property and otherwise becomes Undefined, which passes when the set contains it, as
			// the default set does.
			if (!int.TryParse(configuration, out value) || value == 0)
			{
				if (Mandatory)
					return false;
				else
					variation = IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Undefined;
			}
			else
			{
				variation = IxriNo.DataWarehouse.Models.Enum.ProcessVariation.GetObject(value);
			}

			return variation != null && (!ValidateSet.Any() || ValidateSet.Any(v => v == variation));
		}

		public override object FromString(string configuration)
		{
      int value;
      IxriNo.DataWarehouse.Models.Enum.ProcessVariation variation;
      // Maps non-numeric or zero text the same way Validate does.
      if (!int.TryParse(configuration, out value) || value == 0)
			{
				if(Mandatory)
          return false;
        else
          variation = IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Undefined;
      }
      else
      {
        variation = IxriNo.DataWarehouse.Models.Enum.ProcessVariation.GetObject(value);
      }


      // Without a restriction the variation is returned; otherwise the matching set member, or
      // null when it is outside the set.
      if (!ValidateSet.Any())
				return variation;

			return ValidateSet.FirstOrDefault(v => v == variation);
		}

		public override string ToString(object property)
		{
			IxriNo.DataWarehouse.Models.Enum.ProcessVariation variation = (IxriNo.DataWarehouse.Models.Enum.ProcessVariation)property;

			if (!ValidateSet.Any())
				return variation.NumericValue.ToString();

			// A variation outside the set gives null text instead of an exception.
			IxriNo.DataWarehouse.Models.Enum.ProcessVariation processVariation = ValidateSet.FirstOrDefault(v => v == variation);
      if (processVariation == null)
        return null;
      return processVariation.NumericValue.ToString();
		}
	}

	/// <summary>
	/// Text property built on StringPropertyAttribute, passing null as its second constructor
	/// argument.
	/// </summary>
	public class TextPropertyAttribute : StringPropertyAttribute
	{
		public TextPropertyAttribute(string label) :
		  base(label, null)
		{
		}
	}

	/// <summary>
	/// Stores a directory path as text.
	/// </summary>
	public class PathPropertyAttribute : PropertyMarshallerAttributeBase
	{
		public PathPropertyAttribute(string label) :
		  base(label)
		{
		}

		public override bool Validate(string configuration)
		{
			if (!Mandatory && string.IsNullOrEmpty(configuration))
				return true;

			// Directory.Exists returns false rather than throwing for missing, invalid or
			// inaccessible paths and for paths naming a file, and it checks the machine running
			// validation.
			return System.IO.Directory.Exists(configuration);
		}

		public override object FromString(string configuration)
		{
			return configuration;
		}

		public override string ToString(object property)
		{
			return (string)property;
		}
	}

  /// <summary>
  /// Keeps a template hashcode as plain text; Validate accepts any value.
  /// </summary>
  public class TemplateHashcodePropertyAttribute : PropertyMarshallerAttributeBase
  {
    public int OwnerTypeValue { get; set; }

    public TemplateHashcodePropertyAttribute(string label)
  : base(label)
    {
    }

    public TemplateHashcodePropertyAttribute(string label, string toolTip = null, int ownerTypeValue = -1)
  : base(label)
    {
      OwnerTypeValue = ownerTypeValue;
      ToolTip = null;
    }

    public override bool Validate(string configuration)
    {
      return true;
    }

    public override object FromString(string configuration)
    {
      return configuration;
    }

    public override string ToString(object property)
    {
      return (string)property;
    }
  }

	/// <summary>
	/// Keeps a report hashcode as plain text; Validate accepts any value.
	/// </summary>
	public class ReportHashcodePropertyAttribute : PropertyMarshallerAttributeBase
	{
		public ReportHashcodePropertyAttribute(string label)
  : base(label)
		{
		}

		public override bool Validate(string configuration)
		{
			return true;
		}

		public override object FromString(string configuration)
		{
			return configuration;
		}

		public override string ToString(object property)
		{
			return (string)property;
		}
	}
}
