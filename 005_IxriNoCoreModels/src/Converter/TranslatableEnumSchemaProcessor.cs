/*
 * Makes NJsonSchema describe nine TranslatableEnum subtypes as plain integers in generated
 * schemas. This matches the NumericValue numbers that TranslatableEnumConverter writes for them.
 */
using IxriNo.Core.Models.Enum;
using NJsonSchema.Generation;
using NJsonSchema.Generation.TypeMappers;
using NJsonSchema;
using System;

namespace IxriNo.Core.Models.Converter
{
  public class TranslatableEnumSchemaProcessor : ISchemaProcessor
  {
    public void Process(SchemaProcessorContext context)
    {
      // Only the nine types listed get this integer mapping. Other subclasses, such as
      // WorkingDayType and SettingsReminderSettingName, are not registered here, so they keep
      // whatever schema NJsonSchema would otherwise generate for them.
      context.Settings.TypeMappers.Add(new PrimitiveTypeMapper(typeof(ArticleType), s => s.Type = JsonObjectType.Integer));
      context.Settings.TypeMappers.Add(new PrimitiveTypeMapper(typeof(ArticleVariation), s => s.Type = JsonObjectType.Integer));
      context.Settings.TypeMappers.Add(new PrimitiveTypeMapper(typeof(PositionSubtotalType), s => s.Type = JsonObjectType.Integer));
      context.Settings.TypeMappers.Add(new PrimitiveTypeMapper(typeof(PositionType), s => s.Type = JsonObjectType.Integer));
      context.Settings.TypeMappers.Add(new PrimitiveTypeMapper(typeof(PriceGroup), s => s.Type = JsonObjectType.Integer));
      context.Settings.TypeMappers.Add(new PrimitiveTypeMapper(typeof(PricePresentation), s => s.Type = JsonObjectType.Integer));
      context.Settings.TypeMappers.Add(new PrimitiveTypeMapper(typeof(ProcessType), s => s.Type = JsonObjectType.Integer));
      context.Settings.TypeMappers.Add(new PrimitiveTypeMapper(typeof(ProcessVariation), s => s.Type = JsonObjectType.Integer));
      context.Settings.TypeMappers.Add(new PrimitiveTypeMapper(typeof(ProcessStatus), s => s.Type = JsonObjectType.Integer));
    }
  }
}
