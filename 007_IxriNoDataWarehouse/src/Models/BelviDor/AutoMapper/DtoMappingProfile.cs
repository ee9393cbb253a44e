/*
 * Configures AutoMapper conversions between the warehouse's storable entities and the transfer
 * DTOs, mostly in both directions through ReverseMap. Most pairs map members with matching names;
 * the custom rules cover three recurring gaps. The first is entity enum objects exposing
 * NumericValue versus plain DTO enums, the second is related objects flattened to hashcodes or ISO
 * codes, and the third is names pulled from a translations list by a fixed collection hashcode.
 * Reverse enum rules look the object up by its integer, and several read
 * DataCollection.CurrentInstance.Configuration inside the lambda, so that instance must be set
 * whenever such a map runs.
 */
using AutoMapper;
using IxriNo.DataWarehouse.Models.Storable;
using RenreTra.Common.Enums;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.DTOs.Sync;
using InventoryDto = RenreTra.TransferModels.DTOs.InventoryDto;

namespace IxriNo.DataWarehouse.Models.BelviDor.AutoMapper
{
    public partial class DtoMappingProfile : Profile
    {
        /// <summary>
        /// AutoMapper reads these registrations once, when the configuration is built, but every
        /// MapFrom lambda below runs per mapping call, so lookups and global reads happen at map
        /// time, not here.
        /// </summary>
        public DtoMappingProfile()
        {
            // The entity-to-DTO direction casts the ArticleType object's NumericValue to the DTO
            // enum, for example 2 becomes (ArticleType)2. ParentHashcode is null for a root group,
            // and the Parent member is handed to MapParentRecursive. After ReverseMap the DTO enum
            // goes back through ArticleType.GetType with false as the second argument, and the
            // entity Parent is built by MapParentEntityRecursive from both ParentHashcode and the
            // DTO Parent.
            CreateMap<ArticleGroup, ArticleGroupDto>()
                .ForMember(dest => dest.ArticleType,
                    opt => opt.MapFrom(src => (ArticleType)src.ArticleType.NumericValue))
                .ForMember(dest => dest.ParentHashcode,
                    opt => opt.MapFrom(src => src.Parent != null ? src.Parent.Hashcode : null))
                .ForMember(dest => dest.Parent,
                    opt => opt.MapFrom(src => MapParentRecursive(src.Parent))).ReverseMap()
                .ForMember(s => s.ArticleType, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.ArticleType.GetType((int)src.ArticleType,false)))
                .ForMember(dest => dest.Parent, opt => opt.MapFrom(src =>MapParentEntityRecursive(src.ParentHashcode,src.Parent)))
                ;
            // reverse map
            CreateMap<BaseArticleGroup, ArticleGroupDto>().ReverseMap();


            // main mapping for synced process objects
            CreateMap<Process, ProcessDto>()
                // enums handling
            .ForMember(s => s.ProcessType, exp => exp.MapFrom((src, dto) => (ProcessType)src.ProcessType.NumericValue))
            .ForMember(s => s.ProcessVariation, exp => exp.MapFrom((src, dto) => (ProcessVariation)src.ProcessVariation.NumericValue))
            .ForMember(s => s.AbsenceProcessType, exp => exp.MapFrom((src, dto) => (AbsenceProcessType?)src.AbsenceProcessType?.NumericValue))


                // relationship handling, mapped in separate maps
            .ForMember(s => s.Customer, exp => exp.MapFrom((src, dto) => src.Person))

                // specific text handling
            .ForMember(dest => dest.PreTextText, opt => opt.MapFrom((src, child) => src.PreTextText))
            .ForMember(dest => dest.PostTextText, opt => opt.MapFrom((src, child) => src.PostTextText))

            // special type for figures
            .ForMember(s => s.Currency, exp => exp.MapFrom((src, dto) => (Currency)src.Currency.NumericValue))

            // not translated
            .ForMember(s => s.Client, exp => exp.Ignore())
            
            // reverse mapping
            .ReverseMap()

            // specific text handling
            .ForMember(e => e.PreTextText, exp => exp.MapFrom((child, dto) => child.PreTextText))
            .ForMember(e => e.PostTextText, exp => exp.MapFrom((child, dto) => child.PostTextText))
            
            // enums handling
            .ForMember(s => s.ProcessType, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.ProcessType.GetObject((int)src.ProcessType)))
            .ForMember(s => s.ProcessVariation, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.ProcessVariation.GetObject((int)src.ProcessVariation)))
            .ForMember(s => s.AbsenceProcessType, exp => exp.MapFrom((src, dto) => src.AbsenceProcessType==null?null:IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<IxriNo.DataWarehouse.Models.Enum.AbsenceProcessType>.GetObject((int)src.AbsenceProcessType.Value)))

            // relationship handling, mapped in separate maps
             .ForMember(s => s.Person, exp => exp.MapFrom((src, dto) => src.Customer)) // needs to be mapped here too, else customer wont be copied directly over person
            
            // special type for figures
            .ForMember(s => s.Currency, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<IxriNo.DataWarehouse.Models.Enum.Currency>.GetObject((int)src.Currency)))
            
            // not translated
            .ForMember(s => s.Client, exp => exp.Ignore());


            // reverse map
            CreateMap<TimeTracking, TimeTrackingDto>().ReverseMap();

            // These pairs rely only on name matching in both directions, so renaming a member on
            // either side silently stops it being copied.
            CreateMap<Warehouse, WarehouseDto>().ReverseMap();
            CreateMap<Crew, CrewDto>().ReverseMap();
            CreateMap<PersonUser, PersonUserDto>().ReverseMap();
            CreateMap<ProcessProjectManagerCopy, ProcessProjectManagerCopyDto>().ReverseMap();
            // The first ReverseMap switches to DTO-to-entity, where the integer PersonType and
            // PersonVariation and the ISO country string are turned back into entity objects, with
            // PersonVariation resolved against the current configuration. The second ReverseMap
            // switches back to entity-to-DTO, which writes NumericValue and Country?.IsoCode, so a
            // copy without a country yields a null code. Gender is ignored in both directions.
            CreateMap<ProcessPersonCopy, ProcessPersonCopyDto>()
                .ReverseMap()
                .ForMember(dest => dest.PersonType,
                    opt => opt.MapFrom(src => IxriNo.DataWarehouse.Models.Enum.PersonType.GetType(src.PersonType)))
                .ForMember(s => s.PersonVariation,
                    exp => exp.MapFrom(src => IxriNo.DataWarehouse.Models.Enum.PersonVariation.GetVariation(DataCollection.CurrentInstance.Configuration, src.PersonVariation)))
                .ForMember(s => s.Country, exp => exp.MapFrom(src => IxriNo.DataWarehouse.Models.Enum.Country.GetCountry(src.Country)))
                .ForMember(s => s.Gender, exp => exp.Ignore())
                // reverse map
                .ReverseMap()
                .ForMember(s => s.PersonType, exp => exp.MapFrom((src, dto) => src.PersonType.NumericValue))
                .ForMember(s => s.PersonVariation, exp => exp.MapFrom((src, dto) => src.PersonVariation.NumericValue))
                .ForMember(s => s.Country, exp => exp.MapFrom((src, dto) => src.Country?.IsoCode))
                ;

            // Same pattern as the person copy.
            CreateMap<ProcessAgentCopy, PersonUserCopyDto>()
                .ReverseMap()
                                .ForMember(dest => dest.PersonType,
                    opt => opt.MapFrom((s, d) => IxriNo.DataWarehouse.Models.Enum.PersonType.GetType(s.PersonType)))
                .ForMember(s => s.PersonVariation,
                    exp => exp.MapFrom((s, d) => IxriNo.DataWarehouse.Models.Enum.PersonVariation.GetVariation(DataCollection.CurrentInstance.Configuration, s.PersonVariation)))
                .ForMember(s => s.Country, exp => exp.MapFrom((s, d) => IxriNo.DataWarehouse.Models.Enum.Country.GetCountry(s.Country)))
                .ForMember(s => s.Gender, exp => exp.Ignore())
                // reverse map
                .ReverseMap()
                .ForMember(s => s.PersonType, exp => exp.MapFrom((src, dto) => src.PersonType.NumericValue))
                .ForMember(s => s.PersonVariation, exp => exp.MapFrom((src, dto) => src.PersonVariation.NumericValue))
                .ForMember(s => s.Country, exp => exp.MapFrom((src, dto) => src.Country?.IsoCode))
                ;

            CreateMap<Position, PositionDto>().ReverseMap();
            CreateMap<Account, AccountDto>().ReverseMap();
            // Only entity-to-DTO is configured here. Name comes from the first translation whose
            // TranslationCollectionHashcode equals the fixed hashcode. If no entry matches, Find
            // returns null and the null-conditional leaves Name null.
            CreateMap<Tax, TaxDto>()
                .ForMember(e => e.Name, expression => expression.MapFrom((src, dto) => src.Translations.Find(text => text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Name));
            // WorkingDayType travels as its integer: NumericValue is cast to the DTO enum, and on
            // the way back the enum is cast to int and looked up through
            // StaticTranslatableEnumCollection<WorkingDayType>.GetObject.
            CreateMap<WorkingDay, WorkingDayDto>()
                .ForMember(s => s.WorkingDayType, exp => exp.MapFrom((src, dto) => (WorkingDayType)src.WorkingDayType.NumericValue))
                .ReverseMap()
                .ForMember(s => s.WorkingDayType, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<IxriNo.DataWarehouse.Models.Enum.WorkingDayType>.GetObject((int)src.WorkingDayType)));
            // These pairs map in both directions by member names only, with no custom rules.
            CreateMap<TimetableEntry, TimetableEntryDto>().ReverseMap();
            CreateMap<TimeTableCategory, TimeTableCategoryDto>().ReverseMap();
            CreateMap<Payment, PaymentDto>().ReverseMap();
            CreateMap<ProcessPayment, ProcessPaymentDto>().ReverseMap();
            CreateMap<ProcessPaymentCopy, PaymentCopyDto>().ReverseMap();
            CreateMap<ProcessTaxCopy, TaxCopyDto>().ReverseMap();
            // Flattens the owning warehouse into WarehouseHashcode and WarehouseName; both are
            // null when Warehouse is null. The reverse map has no rules for these two members.
            CreateMap<WarehouseStoragePlace, WarehouseStoragePlaceDto>()
                .ForMember(e => e.WarehouseHashcode, exp => exp.MapFrom((src, dto) => src.Warehouse?.Hashcode))
                .ForMember(e => e.WarehouseName, exp => exp.MapFrom((src, dto) => src.Warehouse?.Name))
                .ReverseMap();
            // Two enum members, WorkingDaysUsageVariation and BillingType, follow the same integer
            // round trip. Each is cast from NumericValue going out and looked up with
            // StaticTranslatableEnumCollection<T>.GetObject coming back.
            CreateMap<PositionSubGroup, PositionSubGroupDto>()
                .ForMember(s => s.WorkingDaysUsageVariation, exp => exp.MapFrom((src, dto) => (WorkingDaysUsageVariation)src.WorkingDaysUsageVariation.NumericValue))
                .ForMember(s => s.BillingType, exp => exp.MapFrom((src, dto) => (BillingType)src.BillingType.NumericValue))
                .ReverseMap()
                .ForMember(s => s.WorkingDaysUsageVariation, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<IxriNo.DataWarehouse.Models.Enum.WorkingDaysUsageVariation>.GetObject((int)src.WorkingDaysUsageVariation)))
                .ForMember(s => s.BillingType, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<IxriNo.DataWarehouse.Models.Enum.BillingType>.GetObject((int)src.BillingType)));
            // ArticleInstance has two DTO targets here, a full one and a sync one, and the caller
            // picks the destination type. Both use plain name matching.
            CreateMap<PositionArticle, PositionArticleDto>().ReverseMap();
            CreateMap<ArticleInstance, ArticleInstanceDto>().ReverseMap();
            CreateMap<ArticleInstance, ArticleInstanceSyncDto>().ReverseMap();

            // Declared from the DTO side, so the first ReverseMap configures
            // Supplier-to-PersonDto. That direction casts NumericValue to the DTO enums and
            // flattens Country to its ISO code. The second ReverseMap configures
            // PersonDto-to-Supplier again, using the same lookups as the Person map below, and
            // Gender is ignored both ways.
            CreateMap<PersonDto, Supplier>()
                .ReverseMap()
                .ForMember(s => s.PersonType, exp => exp.MapFrom((src, dto) => (PersonType)src.PersonType.NumericValue))
                .ForMember(s => s.PersonVariation, exp => exp.MapFrom((src, dto) => (PersonVariation)src.PersonVariation.NumericValue))
                .ForMember(s => s.Country, exp => exp.MapFrom((src, dto) => src.Country?.IsoCode))
                .ForMember(s => s.Gender, exp => exp.Ignore())
                .ReverseMap()
                .ForMember(s => s.PersonType, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.PersonType.GetType((int)src.PersonType)))
                .ForMember(s => s.PersonVariation, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.PersonVariation.GetVariation(DataCollection.CurrentInstance.Configuration, (int)src.PersonVariation)))
                .ForMember(s => s.Country, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.Country.GetCountry(src.Country)))
                .ForMember(s => s.Gender, exp => exp.Ignore());

            // Entity-to-DTO casts PersonType and PersonVariation from NumericValue and writes
            // Country?.IsoCode, so a person without a country gets a null code. The reverse looks
            // each value up again; PersonVariation needs
            // DataCollection.CurrentInstance.Configuration. Gender is ignored in both directions.
            CreateMap<Person, PersonDto>()
                .ForMember(s => s.PersonType, exp => exp.MapFrom((src, dto) => (PersonType)src.PersonType.NumericValue))
                .ForMember(s => s.PersonVariation, exp => exp.MapFrom((src, dto) => (PersonVariation)src.PersonVariation.NumericValue))
                .ForMember(s => s.Country, exp => exp.MapFrom((src, dto) => src.Country?.IsoCode))
                .ForMember(s => s.Gender, exp => exp.Ignore())
                .ReverseMap()
                .ForMember(s => s.PersonType, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.PersonType.GetType((int)src.PersonType)))
                .ForMember(s => s.PersonVariation, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.PersonVariation.GetVariation(DataCollection.CurrentInstance.Configuration, (int)src.PersonVariation)))
                .ForMember(s => s.Country, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.Country.GetCountry(src.Country)))
                .ForMember(s => s.Gender, exp => exp.Ignore());

            // The DTO is named with its full namespace, RenreTra.Models.Entities, unlike the other
            // DTOs, which come from the using directives.
            CreateMap<ArticleDeliveryStatusHelper, RenreTra.Models.Entities.ArticleDeliveryStatusHelperDto>().ReverseMap();
            CreateMap<WarehouseStoragePlaceArticle, WarehouseStoragePlaceArticleDto>().ReverseMap();
            CreateMap<SerialDeliveryStatusHelper, SerialDeliveryStatusHelperDto>().ReverseMap();
            // The following pairs round-trip purely by member names.
            CreateMap<Serial, SerialDto>().ReverseMap();
            CreateMap<Supply, SupplyDto>().ReverseMap();
            CreateMap<ArticleLocationProtocol, ArticleLocationProtocolDto>().ReverseMap();
            CreateMap<ArticleLocationProtocolEntry, ArticleLocationProtocolEntryDto>().ReverseMap();
            CreateMap<PrintServer, PrintServerDto>().ReverseMap();
            // WorkingTimeModelTemplate maps to two DTO types. WorkingTimeModelDto is also paired
            // with WorkingTimeModel on the next line, so mapping that DTO back needs the caller to
            // name the entity type it wants.
            CreateMap<WorkingTimeModelTemplate, WorkingTimeModelTemplateDto>().ReverseMap();
            CreateMap<WorkingTimeModelTemplate, WorkingTimeModelDto>().ReverseMap();
            CreateMap<WorkingTimeModel, WorkingTimeModelDto>().ReverseMap();
            CreateMap<Contract, ContractDto>().ReverseMap();
            CreateMap<Holiday, HolidayDto>().ReverseMap();
            // InventoryDto here resolves through the using alias at the top of the file to
            // RenreTra.TransferModels.DTOs.InventoryDto.
            CreateMap<Inventory, InventoryDto>().ReverseMap();
            // Entity-to-DTO flattens the linked article and article summary to their hashcodes,
            // and each is null when its link is null.
            CreateMap<InventoryArticle, InventoryArticleDto>()
                .ForMember(e => e.ArticleHashcode, expression => expression.MapFrom((src, dto) => src.Article?.Hashcode))
                .ForMember(e => e.ArticleSummaryHashcode, expression => expression.MapFrom((src, dto) => src.ArticleSummary?.Hashcode));
            // The DTO-to-entity direction is declared on its own, without the hashcode rules, so
            // only name-matched members are copied back.
            CreateMap<InventoryArticleDto, InventoryArticle>();

            // OwnerType goes out as its cast NumericValue and comes back through OwnerType.GetType
            // on the integer.
            CreateMap<Image, ImageDto>()
                .ForMember(s => s.OwnerType, exp => exp.MapFrom((src, dto) => (OwnerType)src.OwnerType.NumericValue))
                .ReverseMap()
                .ForMember(s => s.OwnerType, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.OwnerType.GetType((int)src.OwnerType)));
            // Both OwnerType and DocumentType use the same integer round trip, each through its
            // own GetType lookup.
            CreateMap<Document, DocumentDto>()
                .ForMember(s => s.OwnerType, exp => exp.MapFrom((src, dto) => (OwnerType)src.OwnerType.NumericValue))
                .ForMember(s => s.DocumentType, exp => exp.MapFrom((src, dto) => (DocumentType)src.DocumentType.NumericValue))
                .ReverseMap()
                .ForMember(s => s.OwnerType, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.OwnerType.GetType((int)src.OwnerType)))
                .ForMember(s => s.DocumentType, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.DocumentType.GetType((int)src.DocumentType)));

            // Plain name matching both ways.
            CreateMap<ArticleSummaryText, ArticleSummaryTextDto>().ReverseMap();
            // The five text fields each search Translations for the first entry with the fixed
            // collection hashcode. With no match every one of them becomes null. Unit is nullable
            // in the DTO: a missing Unit gives null, and the reverse only calls Unit.GetUnit when
            // HasValue is true, leaving the entity Unit null otherwise. ArticleVariation comes
            // back through GetVariation, and the other two enums through GetType with false.
            CreateMap<ArticleSummary, ArticleSummaryDto>()
                .ForMember(e => e.Name, expression => expression.MapFrom((src, dto) => src.Translations.Find(text => text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Name))
                .ForMember(e => e.ShortName, expression => expression.MapFrom((src, dto) => src.Translations.Find(text => text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Shortname))
                .ForMember(e => e.Info, expression => expression.MapFrom((src, dto) => src.Translations.Find(text => text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Info))
                .ForMember(e => e.Info2, expression => expression.MapFrom((src, dto) => src.Translations.Find(text => text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Info2))
                .ForMember(e => e.Info3, expression => expression.MapFrom((src, dto) => src.Translations.Find(text => text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Info3))
                .ForMember(s => s.ArticleType, exp => exp.MapFrom((src, dto) => (ArticleType)src.ArticleType.NumericValue))
                .ForMember(s => s.ManagementType, exp => exp.MapFrom((src, dto) => (ArticleManagementType)src.ManagementType.NumericValue))
                .ForMember(s => s.ArticleVariation, exp => exp.MapFrom((src, dto) => (ArticleVariation)src.ArticleVariation.NumericValue))
                .ForMember(s => s.Unit, exp => exp.MapFrom((src, dto) => src.Unit?.NumericValue))
                .ReverseMap()
                .ForMember(s => s.ArticleType, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.ArticleType.GetType((int)src.ArticleType, false)))
                .ForMember(s => s.ManagementType, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.ArticleManagementType.GetType((int)src.ManagementType, false)))
                .ForMember(s => s.ArticleVariation, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.ArticleVariation.GetVariation((int)src.ArticleVariation)))
                .ForMember(s => s.Unit, exp => exp.MapFrom((src, dto) => src.Unit.HasValue ? IxriNo.DataWarehouse.Models.Enum.Unit.GetUnit(src.Unit.Value) : null));

            // The rules match the ArticleSummaryDto map above member for member. Because they are
            // declared separately for the sync DTO, a change to one is not applied to the other.
            CreateMap<ArticleSummary, ArticleSummarySyncDto>()
                .ForMember(e => e.Name, expression => expression.MapFrom((src, dto) => src.Translations.Find(text => text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Name))
                .ForMember(e => e.ShortName, expression => expression.MapFrom((src, dto) => src.Translations.Find(text => text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Shortname))
                .ForMember(e => e.Info, expression => expression.MapFrom((src, dto) => src.Translations.Find(text => text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Info))
                .ForMember(e => e.Info2, expression => expression.MapFrom((src, dto) => src.Translations.Find(text => text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Info2))
                .ForMember(e => e.Info3, expression => expression.MapFrom((src, dto) => src.Translations.Find(text => text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Info3))
                .ForMember(s => s.ArticleType, exp => exp.MapFrom((src, dto) => (ArticleType)src.ArticleType.NumericValue))
                .ForMember(s => s.ManagementType, exp => exp.MapFrom((src, dto) => (ArticleManagementType)src.ManagementType.NumericValue))
                .ForMember(s => s.ArticleVariation, exp => exp.MapFrom((src, dto) => (ArticleVariation)src.ArticleVariation.NumericValue))
                .ForMember(s => s.Unit, exp => exp.MapFrom((src, dto) => src.Unit?.NumericValue))
                .ReverseMap()
                .ForMember(s => s.ArticleType, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.ArticleType.GetType((int)src.ArticleType, false)))
                .ForMember(s => s.ManagementType, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.ArticleManagementType.GetType((int)src.ManagementType, false)))
                .ForMember(s => s.ArticleVariation, exp => exp.MapFrom((src, dto) => IxriNo.DataWarehouse.Models.Enum.ArticleVariation.GetVariation((int)src.ArticleVariation)))
                .ForMember(s => s.Unit, exp => exp.MapFrom((src, dto) => src.Unit.HasValue ? IxriNo.DataWarehouse.Models.Enum.Unit.GetUnit(src.Unit.Value) : null));

            // Plain name matching both ways.
            CreateMap<PositionText, PositionTextDto>().ReverseMap();
            
            // Five entity enum objects are flattened to their DTO enums through NumericValue, and
            // Unit becomes null when absent. The reverse resolves each integer with its own
            // lookup. CalculationBase also reads DataCollection.CurrentInstance.Configuration, and
            // Currency goes through Currency.GetCurrency.
            CreateMap<Position, PositionDto>()
                .ForMember(dest => dest.PositionType,
                    opt => opt.MapFrom(src => (PositionType)src.PositionType.NumericValue))
                .ForMember(dest => dest.DayFactorType,
                    opt => opt.MapFrom(src => (PositionDayFactorType)src.DayFactorType.NumericValue))
                .ForMember(dest => dest.CalculationBase,
                    opt => opt.MapFrom(src => (CalculationBase)src.CalculationBase.NumericValue))
                .ForMember(dest => dest.Currency, opt => opt.MapFrom(src => (Currency)src.Currency.NumericValue))
                .ForMember(dest => dest.Unit, opt => opt.MapFrom((src, dest) => src.Unit?.NumericValue))
                .ReverseMap()
                .ForMember(s => s.PositionType,
                    exp => exp.MapFrom(src => IxriNo.DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<IxriNo.DataWarehouse.Models.Enum.PositionType>.GetObject((int)src.PositionType)))
                .ForMember(s => s.DayFactorType, exp => exp.MapFrom(src => IxriNo.DataWarehouse.Models.Enum.PositionDayFactorType.GetType((int)src.DayFactorType)))
                .ForMember(s => s.CalculationBase, exp => exp.MapFrom(src => IxriNo.DataWarehouse.Models.Enum.CalculationBase.GetCalculationBase(DataCollection.CurrentInstance.Configuration, (int)src.CalculationBase)))
                .ForMember(s => s.Currency, exp => exp.MapFrom(src => IxriNo.DataWarehouse.Models.Enum.Currency.GetCurrency((int)src.Currency)))
                .ForMember(s => s.Unit, exp => exp.MapFrom(src =>  IxriNo.DataWarehouse.Models.Enum.Unit.GetUnit((int)src.Unit)));


            // map translated names
            CreateMap<Payment, PaymentDto>()
                .ForMember(e => e.Name, expression => expression.MapFrom((src, dto) => src.Translations.Find(text =>  text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Name))
                .ReverseMap();
            // Name is taken from the translation with the fixed collection hashcode and is null
            // when no translation matches.
            CreateMap<ProcessPaymentCopy, PaymentCopyDto>()
                .ForMember(e => e.Name, expression => expression.MapFrom((src, dto) => src.Translations.Find(text =>  text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Name))
                .ReverseMap();
            // Same translated-name rule as the payment copy. The reverse direction copies by
            // member names only.
            CreateMap<ProcessTaxCopy, TaxCopyDto>()
                .ForMember(e => e.Name, expression => expression.MapFrom((src, dto) => src.Translations.Find(text => text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Name))
                .ReverseMap();
            // Same translated-name rule, applied to the shipping copy.
            CreateMap<ProcessShippingCopy, ShippingCopyDto>()
                .ForMember(e => e.Name, expression => expression.MapFrom((src, dto) => src.Translations.Find(text =>  text.TranslationCollectionHashcode=="7b7714e03c2649cdbc3b09b8b4d2abfd")?.Name))
                .ReverseMap();

            // Plain name matching both ways.
            CreateMap<BreakTimeTracking, BreakTimeTrackingDto>().ReverseMap();
            
            // Going out, each of the four related objects is reduced to its hashcode, or to null
            // when unset. Going back, those four navigation properties are ignored, so mapping a
            // DTO into an entity never builds or replaces them from the DTO. The links survive
            // only as the hashcode members.
            CreateMap<ContainerArticleChild, ContainerArticleChildDto>()
                .ForMember(e => e.ParentSummaryHashcode,
                    expression => expression.MapFrom((child, dto) => child.ParentSummary?.Hashcode))
                .ForMember(e => e.ParentArticleHashcode,
                    expression => expression.MapFrom((child, dto) => child.ParentArticle?.Hashcode))
                
                .ForMember(e => e.ChildSummaryHashcode,
                    expression => expression.MapFrom((child, dto) => child.ChildSummary?.Hashcode))
                .ForMember(e => e.ChildArticleHashcode,
                    expression => expression.MapFrom((child, dto) => child.ChildArticle?.Hashcode))
                .ReverseMap()
                .ForMember(dest => dest.ParentSummary, opt => opt.Ignore())
                .ForMember(dest => dest.ParentArticle, opt => opt.Ignore())
                .ForMember(dest => dest.ChildSummary, opt => opt.Ignore())
                .ForMember(dest => dest.ChildArticle, opt => opt.Ignore());

            // CalculationBase goes out as its cast NumericValue. Coming back it is resolved with
            // GetCalculationBase against DataCollection.CurrentInstance.Configuration, so that
            // instance must be available whenever a DTO is mapped to a SpecialPrice.
            CreateMap<SpecialPrice, SpecialPriceDto>()
                .ForMember(dest => dest.CalculationBase,
                    opt => opt.MapFrom(src => (CalculationBase)src.CalculationBase.NumericValue))
                .ReverseMap()
                .ForMember(dest => dest.CalculationBase,
                    opt => opt.MapFrom(src => IxriNo.DataWarehouse.Models.Enum.CalculationBase.GetCalculationBase(DataCollection.CurrentInstance.Configuration, (int)src.CalculationBase)));
            
            
        }
    }

}
