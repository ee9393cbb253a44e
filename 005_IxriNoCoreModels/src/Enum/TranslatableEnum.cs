/*
 * Base for enum-like classes whose values are static instances: NumericValue identifies a value,
 * and DisplayName and TranslationKey give its text. The JsonConverter attribute sends instances
 * through TranslatableEnumConverter, which writes only the number. CurrentTranslator is one static
 * shared by all subclasses and starts as a DummyTranslator.
 */
using IxriNo.Core.Interfaces;
using IxriNo.Core.Models.Converter;
using IxriNo.Core.Storing.Attributes;
using NJsonSchema.Annotations;
using Newtonsoft.Json;
using System;
using System.Diagnostics;

namespace IxriNo.Core.Models.Enum
{
  [DebuggerDisplay("{DisplayName} ({NumericValue})")]
  [StorableClass(Identifier = nameof(NumericValue))]
  [JsonSchemaFlatten]
  [JsonConverter(typeof(TranslatableEnumConverter))]
  public class TranslatableEnum : GenericBase, IComparable
  {
    public int NumericValue { get; set; }
    public string DisplayName { get; set; }
    public string TranslationKey { get => _translationKey; set => _translationKey = value; }
    public string _translationKey;
    // Setting this value before start is essential, otherwiese display name will not be available in localized environments
    public static ITranslator CurrentTranslator { get; set; } = new DummyTranslator();
    /// <summary>
    /// Asks the translator with TranslationKey on every read. DisplayName is returned only when
    /// CurrentTranslator has been set to null, since it starts non-null.
    /// </summary>
    public string DisplayNameTranslated { get => CurrentTranslator != null ? CurrentTranslator.GetTranslation(TranslationKey) : DisplayName; }

    public override string ToString()
    {
      return DisplayName;
    }
    /// <summary>
    /// Orders by DisplayName. A null or non-TranslatableEnum argument counts as equal and returns
    /// 0.
    /// </summary>
    public int CompareTo(object obj)
    {
      var obj2 = obj as TranslatableEnum;

      if (obj2 == null)
      {
        return 0;
      }
      return string.Compare(DisplayName, obj2.DisplayName);
    }
  }

  [JsonSchemaFlatten]
  public class ValuedTranslatableEnum : TranslatableEnum 
  {
    private string _value;

    public string Value { get => _value; set => SetPropertyField(ref _value, value); }
  }

}
