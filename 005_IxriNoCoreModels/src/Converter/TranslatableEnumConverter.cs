/*
 * Reads and writes TranslatableEnum values in JSON as their NumericValue, keeping null as null in
 * both directions.
 */
using IxriNo.Core.Models.Controller;
using IxriNo.Core.Models.Enum;
using Newtonsoft.Json;
using System;

namespace IxriNo.Core.Models.Converter
{
  public class TranslatableEnumConverter : JsonConverter<TranslatableEnum>
  {
    public override TranslatableEnum ReadJson(JsonReader reader, Type objectType, TranslatableEnum existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
      if (reader.Value == null)
      {
        return null;
      }
      var objects = TranslatableEnumController.GetObjectsDictionary(objectType);
      // The lookup table is rebuilt by reflection on every read. A number with no matching field
      // gives null rather than an error, while Convert.ToInt32 throws on non-numeric text or on
      // values outside the int range.
      return objects.TryGetValue(Convert.ToInt32(reader.Value), out var result) ? result : null;
    }

    public override void WriteJson(JsonWriter writer, TranslatableEnum value, JsonSerializer serializer)
    {
      if (value == null)
      {
        writer.WriteNull();
        return;
      }
      writer.WriteValue(value.NumericValue);
    }
  }
}
