using System;
using System.Drawing;
using IxriNo.Core.Models.Controller;
using IxriNo.Core.Models.Converter;
using IxriNo.Core.Models.Enum;
using Newtonsoft.Json;
using NJsonSchema;
using NJsonSchema.Generation;
using Xunit;

namespace CyraRex.Tests
{
    public class CoreModelsTests
    {
        public class Holder
        {
            public ProcessVariation Variation { get; set; }
        }

        [Fact]
        public void TranslatableEnumControllerListsStaticInstancesWithoutUndefinedProcessType()
        {
            var types = TranslatableEnumController.GetObjects<ProcessType>();
            Assert.Contains(ProcessType.RentalProcess, types);
            Assert.DoesNotContain(ProcessType.Undefined, types);
            Assert.Equal(types.Count, TranslatableEnumController.GetObjects(typeof(ProcessType)).Count);
            // String constants are skipped; other types keep their Undefined.
            var variations = TranslatableEnumController.GetObjects<ProcessVariation>();
            Assert.Equal(23, variations.Count);
            Assert.Contains(ProcessVariation.Undefined, variations);
        }

        [Fact]
        public void ProcessVariationControllerListsKindsPerProcessType()
        {
            var rental = ProcessVariationController.GetAllVariationsForType(ProcessType.RentalProcess);
            Assert.Contains(ProcessVariation.Invoice, rental);
            Assert.DoesNotContain(ProcessVariation.Letter, rental);
            Assert.DoesNotContain(ProcessVariation.IncomingInvoice, rental);
            Assert.Equal(new[] { ProcessVariation.Inquiry, ProcessVariation.Order, ProcessVariation.ReceiptNote, ProcessVariation.ReturnDelivery, ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote },
                ProcessVariationController.GetAllVariationsForType(ProcessType.PurchaseProcess));
            Assert.Equal(23, ProcessVariationController.GetAllVariationsForType(ProcessType.ServiceProcess).Count);
            Assert.Empty(ProcessVariationController.GetAllVariationsForType(ProcessType.LetterProcess));

            Assert.Equal(new[] { ProcessVariation.Offer, ProcessVariation.Confirmation }, ProcessVariationController.GetVariationsForType(ProcessType.SellingProcess));
            Assert.Equal(new[] { ProcessVariation.Offer, ProcessVariation.Confirmation, ProcessVariation.Inquiry, ProcessVariation.Order },
                ProcessVariationController.GetVariationsForType(ProcessType.ServiceProcess));
        }

        [Fact]
        public void ProcessVariationColoursAreParsedFromHtml()
        {
            Assert.Equal(Color.FromArgb(0xd2, 0x42, 0x42).ToArgb(), ProcessVariation.Invoice.Color.ToArgb());
            Assert.True(ProcessVariation.Undefined.Color.IsEmpty);
        }

        [Fact]
        public void WorkingDayControllerSplitsRangeIntoDays()
        {
            var days = WorkingDayController.GetWorkingDaysFromDateTime(new DateTime(2024, 3, 1, 8, 30, 0), new DateTime(2024, 3, 3, 17, 0, 0));
            Assert.Equal(3, days.Count);
            Assert.Equal(new DateTime(2024, 3, 1, 8, 30, 0), days[0].Date);
            Assert.Equal(new DateTime(2024, 3, 1, 23, 59, 59), days[0].EndDate);
            Assert.Equal(new DateTime(2024, 3, 2, 0, 0, 0), days[1].Date);
            Assert.Equal(new DateTime(2024, 3, 3, 17, 0, 0), days[2].EndDate);
        }

        [Fact]
        public void WorkingDayControllerEdgeCases()
        {
            Assert.Empty(WorkingDayController.GetWorkingDaysFromDateTime(new DateTime(2024, 3, 2), new DateTime(2024, 3, 1)));
            // An offset moves the time of day only, never the day.
            var day = Assert.Single(WorkingDayController.GetWorkingDaysFromDateTime(new DateTime(2024, 3, 1, 22, 0, 0), new DateTime(2024, 3, 1, 23, 0, 0), startHoursOffset: 3));
            Assert.Equal(new DateTime(2024, 3, 1, 1, 0, 0), day.Date);
            Assert.Equal(new DateTime(2024, 3, 1, 23, 0, 0), day.EndDate);
        }

        [Fact]
        public void TranslatableEnumConverterWritesNumberAndReadsInstance()
        {
            var json = JsonConvert.SerializeObject(new Holder { Variation = ProcessVariation.Invoice });
            Assert.Equal("{\"Variation\":3}", json);
            Assert.Same(ProcessVariation.Invoice, JsonConvert.DeserializeObject<Holder>(json).Variation);
        }

        [Fact]
        public void TranslatableEnumConverterNullAndUnknownNumber()
        {
            Assert.Equal("{\"Variation\":null}", JsonConvert.SerializeObject(new Holder()));
            Assert.Null(JsonConvert.DeserializeObject<Holder>("{\"Variation\":null}").Variation);
            Assert.Null(JsonConvert.DeserializeObject<Holder>("{\"Variation\":16}").Variation);
            Assert.Throws<FormatException>(() => JsonConvert.DeserializeObject<Holder>("{\"Variation\":\"x\"}"));
        }

        [Fact]
        public void TranslatableEnumSchemaProcessorDescribesEnumsAsIntegers()
        {
            var settings = new SystemTextJsonSchemaGeneratorSettings();
            settings.SchemaProcessors.Add(new TranslatableEnumSchemaProcessor());
            // The processor registers its mappers while the first schema is generated.
            JsonSchema.FromType<Holder>(settings);
            Assert.Equal(JsonObjectType.Integer, JsonSchema.FromType<ProcessVariation>(settings).Type);
            Assert.Equal(JsonObjectType.Integer, JsonSchema.FromType<ProcessType>(settings).Type);
        }

        [Fact]
        public void GenericBaseTracksDirtyPropertiesAndResetsToFirstOldValue()
        {
            var variation = new ProcessVariation { Value = "A" };
            Assert.True(variation.IsDirty(nameof(ProcessVariation.Value)));
            variation.ClearDirtyFlags();

            variation.TrackPropertyChanged = true;
            variation.Value = "B";
            variation.Value = "C";
            Assert.Equal("A", variation.GetOldValue(nameof(ProcessVariation.Value)));

            variation.ResetChanges();
            Assert.Equal("A", variation.Value);
            Assert.False(variation.HasDirtyFlags());
        }
    }
}
