/*
 * Registers two-way AutoMapper conversions between the warehouse's storable entities and the
 * transfer DTOs, including the sync variant of the article summary. Most member rules turn a
 * storable enum from Models.Enum into its counterpart in RenreTra.Common.Enums, or back, through
 * ToEnum; members without a rule are copied by AutoMapper's name matching. Where an entity points
 * at another entity such as Client, Salutation or BaseArticleGroup, the DTO-to-entity direction
 * builds a fresh object carrying only its Number. Several DTO text fields are read from the entry
 * in Texts whose Variation equals Variation.Default.Value. Nested maps defined here also feed each
 * other, for example when a process's person copy is converted.
 */
using AutoMapper;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.DTOs.Sync;
using CommonEnums = RenreTra.Common.Enums;

namespace IxriNo.DataWarehouse.Models.BelviDor.AutoMapper;

/// <summary>
/// The maps exist only once this constructor has run, which happens when the profile is added to a
/// mapper configuration; every later Map call on that configuration uses the rules set here.
/// </summary>
public class DtoMappingProfile : Profile {
    public DtoMappingProfile() {
        // A null source collection stays null in the destination instead of becoming an empty
        // collection, so code reading mapped DTOs must allow for null lists.
        AllowNullCollections = true;
        // Null source values are written as null rather than replaced by a default destination
        // object.
        AllowNullDestinationValues = true;

        // Both ArticleType and Type on the DTO get the article type's Description text, so the DTO
        // carries the same string twice.
        CreateMap<ArticleGroup, ArticleGroupDto>()
            .ForMember(dest => dest.ArticleType, expression => expression.MapFrom(item => item.ArticleType.Description))
            .ForMember(dest => dest.Type, expression => expression.MapFrom(item => item.ArticleType.Description))
            .ForMember(dest => dest.BaseArticleGroup, expression => expression.MapFrom(item => item.BaseArticleGroup));
        // Only the DTO's Type string is read back here, converted with ToEnum; the DTO's own
        // ArticleType member is overridden and not used. BaseArticleGroup becomes a new object
        // holding just the Number, so every other field of that group stays at its default on the
        // entity.
        CreateMap<ArticleGroupDto, ArticleGroup>()
            .ForMember(dest => dest.ArticleType,
                expression => expression.MapFrom<ArticleType>((item, target) => item.Type.ToEnum<ArticleType>()))
            .ForMember(dest => dest.BaseArticleGroup,
                expression => expression.MapFrom(item => new BaseArticleGroup() { Number = item.BaseArticleGroup.Number }));




        // The five enum members go through ToEnum into the common enum types. Person is given the
        // ProcessPersonCopy entity, which AutoMapper then converts with the
        // ProcessPersonCopy-to-DTO map below, since the source and destination types differ.
        CreateMap<Process, ProcessDto>()
            .ForMember(dest => dest.Type, expression => expression.MapFrom<CommonEnums.ProcessType>((item, target) => item.ProcessType.ToEnum<CommonEnums.ProcessType>()))
            .ForMember(dest => dest.Variation, expression => expression.MapFrom<CommonEnums.ProcessVariation>((item, target) => item.ProcessVariation.ToEnum<CommonEnums.ProcessVariation>()))
            .ForMember(dest => dest.AbsenceProcessType, expression => expression.MapFrom<CommonEnums.AbsenceProcessType>((item, target) => item.AbsenceProcessType.ToEnum<CommonEnums.AbsenceProcessType>()))
            .ForMember(dest => dest.Person, expression => expression.MapFrom<ProcessPersonCopy>((item, target) => item.ProcessPersonCopy))
            .ForMember(dest => dest.Currency, expression => expression.MapFrom<CommonEnums.Currency>((item, target) => item.Currency.ToEnum<CommonEnums.Currency>()))
            .ForMember(dest => dest.Client, expression => expression.MapFrom(item => item.Client))
            .ForMember(dest => dest.DisplayNumber, expression => expression.MapFrom(item => item.DisplayNumber));
        // Mirror of the map above: the DTO's Type and Variation fill ProcessType and
        // ProcessVariation. The Person DTO is handed to AutoMapper, which applies the
        // ProcessPersonCopyDto-to-ProcessPersonCopy map below. Client is rebuilt from its Number
        // only, so item.Client must be set on the DTO.
        CreateMap<ProcessDto, Process>()
            .ForMember(dest => dest.ProcessType,
                expression => expression.MapFrom<ProcessType>((item, target) => item.Type.ToEnum<ProcessType>()))
            .ForMember(dest => dest.ProcessVariation,
                expression => expression.MapFrom<ProcessVariation>((item, target) => item.Variation.ToEnum<ProcessVariation>()))
            .ForMember(dest => dest.AbsenceProcessType,
                expression => expression.MapFrom<AbsenceProcessType>((item, target) => item.AbsenceProcessType.ToEnum<AbsenceProcessType>()))
            .ForMember(dest => dest.ProcessPersonCopy,
                expression => expression.MapFrom<ProcessPersonCopyDto>((item, target) => item.Person))
            .ForMember(dest => dest.Currency,
                expression => expression.MapFrom<Currency>((item, target) => item.Currency.ToEnum<Currency>()))
            .ForMember(dest => dest.Client,
                expression => expression.MapFrom(item => new Client() { Number = item.Client.Number }));
            
        // Country is a string on the DTO and is turned into the Country enum here. Salutation is
        // rebuilt from Number alone, which requires the DTO to carry a Salutation.
        CreateMap<ProcessPersonCopyDto, ProcessPersonCopy>()
            .ForMember(dest => dest.PersonType, expression => expression.MapFrom<PersonType>((item, target) => item.Type.ToEnum<PersonType>()))
            .ForMember(dest => dest.PersonVariation, expression => expression.MapFrom<PersonVariation>((item, target) => item.Variation.ToEnum<PersonVariation>()))
            .ForMember(dest => dest.Country, expression => expression.MapFrom<Country>((item, target) => item.Country.ToEnum<Country>()))
            .ForMember(dest => dest.Salutation, expression => expression.MapFrom(item => new Salutation() { Number = item.Salutation.Number }));
        // Country is handed over through a string-typed resolver, while the enum members go
        // through ToEnum as in the other entity-to-DTO maps.
        CreateMap<ProcessPersonCopy, ProcessPersonCopyDto>()
            .ForMember(dest => dest.Type, expression => expression.MapFrom<CommonEnums.PersonType>((item, target) => item.PersonType.ToEnum<CommonEnums.PersonType>()))
            .ForMember(dest => dest.Variation, expression => expression.MapFrom<CommonEnums.PersonVariation>((item, target) => item.PersonVariation.ToEnum<CommonEnums.PersonVariation>()))
            .ForMember(dest => dest.Country, expression => expression.MapFrom<string>((item, target) => item.Country ));


        // Unlike the other DTO-to-entity maps, Type, Variation and Country are handed over as they
        // are, without a ToEnum call, so their conversion rests on the resolver's declared types.
        // Salutation is again rebuilt from its Number.
        CreateMap<PersonUserCopyDto, ProcessAgentCopy>()
            .ForMember(dest => dest.PersonType, expression => expression.MapFrom<PersonType>((item, target) => item.Type))
            .ForMember(dest => dest.PersonVariation, expression => expression.MapFrom<PersonVariation>((item, target) => item.Variation))
            .ForMember(dest => dest.Country, expression => expression.MapFrom<Country>((item, target) => item.Country))
            .ForMember(dest => dest.Salutation, expression => expression.MapFrom(item => new Salutation() { Number = item.Salutation.Number }));
        // Same pattern as the person-copy map: the two person enums go through ToEnum and Country
        // passes through a string-typed resolver.
        CreateMap<ProcessAgentCopy, PersonUserCopyDto>()
            .ForMember(dest => dest.Type, expression => expression.MapFrom<CommonEnums.PersonType>((item, target) => item.PersonType.ToEnum<CommonEnums.PersonType>()))
            .ForMember(dest => dest.Variation, expression => expression.MapFrom<CommonEnums.PersonVariation>((item, target) => item.PersonVariation.ToEnum<CommonEnums.PersonVariation>()))
            .ForMember(dest => dest.Country, expression => expression.MapFrom<string>((item, target) => item.Country));


        // Type is the LongText of the entry in Texts whose Variation equals
        // Variation.Default.Value. If no such entry exists, Find yields null and reading LongText
        // fails, so a tax needs a default-variation text to be mapped.
        CreateMap<Tax, TaxDto>()
            .ForMember(dest => dest.Type, expression => expression.MapFrom<string>((item, target) => item.Texts.Find(text => text.Variation == Variation.Default.Value).LongText));


        // WorkingDayType is the only member with a rule; the rest copy by matching names.
        CreateMap<WorkingDay, WorkingDayDto>()
            .ForMember(dest => dest.WorkingDayType, expression => expression.MapFrom<CommonEnums.WorkingDayType>((item, target) => item.WorkingDayType.ToEnum<CommonEnums.WorkingDayType>()));
		// Reverse of the map above; the DTO's WorkingDayType is converted back with ToEnum.
		CreateMap<WorkingDayDto, WorkingDay>()
			.ForMember(dest => dest.WorkingDayType,
                expression => expression.MapFrom<WorkingDayType>((item, target) => item.WorkingDayType.ToEnum<WorkingDayType>()));

        // Level1 and Level2 are copied through string-typed resolvers, and every other member is
        // matched by name. No reverse map for storage places is registered in this profile.
        CreateMap<WarehouseStoragePlace, WarehouseStoragePlaceDto>()
            .ForMember(destination => destination.Level1, expression => expression.MapFrom<string>((item, target) => item.Level1))
            .ForMember(destination => destination.Level2, expression => expression.MapFrom<string>((item, target) => item.Level2));

        // Both the billing type and the working-days usage variation go through ToEnum into the
        // common enums.
        CreateMap<PositionSubGroup, PositionSubGroupDto>()
            .ForMember(dest => dest.BillingType, expression => expression.MapFrom<CommonEnums.BillingType>((item, target) => item.BillingType.ToEnum<CommonEnums.BillingType>()))
            .ForMember(dest => dest.WorkingDaysUsageVariation, expression => expression.MapFrom<CommonEnums.WorkingDaysUsageVariation>((item, target) => item.WorkingDaysUsageVariation.ToEnum<CommonEnums.WorkingDaysUsageVariation>()));
        // Reverse of the map above, converting the same two members back to the storable enums.
        CreateMap<PositionSubGroupDto, PositionSubGroup>()
            .ForMember(dest => dest.BillingType, expression => expression.MapFrom<BillingType>((item, target) => item.BillingType.ToEnum<BillingType>()))
            .ForMember(dest => dest.WorkingDaysUsageVariation, expression => expression.MapFrom<WorkingDaysUsageVariation>((item, target) => item.WorkingDaysUsageVariation.ToEnum<WorkingDaysUsageVariation>()));



        // A supplier becomes the same PersonDto shape as a person, so both maps produce identical
        // DTO members. CritterTemplate is set from the supplier's CritterTemplate.
        CreateMap<Supplier, PersonDto>()
            .ForMember(dest => dest.CritterTemplate, expression => expression.MapFrom(item => item.CritterTemplate))
            .ForMember(dest => dest.Type, expression => expression.MapFrom<CommonEnums.PersonType>((item, target) => item.PersonType.ToEnum<CommonEnums.PersonType>()))
            .ForMember(dest => dest.Variation, expression => expression.MapFrom<CommonEnums.PersonVariation>((item, target) => item.PersonVariation.ToEnum<CommonEnums.PersonVariation>()))
            .ForMember(dest => dest.Country, expression => expression.MapFrom<string>((item, target) => item.Country));
        // Person enums and Country are converted with ToEnum, and Salutation becomes a new object
        // holding only the DTO's Salutation.Number.
        CreateMap<PersonDto, Supplier>()
            .ForMember(dest => dest.PersonType, expression => expression.MapFrom<PersonType>((item, target) => item.Type.ToEnum<PersonType>()))
            .ForMember(dest => dest.PersonVariation, expression => expression.MapFrom<PersonVariation>((item, target) => item.Variation.ToEnum<PersonVariation>()))
            .ForMember(dest => dest.Country, expression => expression.MapFrom<Country>((item, target) => item.Country.ToEnum<Country>()))
            .ForMember(dest => dest.Salutation, expression => expression.MapFrom(item => new Salutation() { Number = item.Salutation.Number }));


        // Same rules as the supplier map above, so a PersonDto cannot by itself tell whether it
        // came from a Person or a Supplier.
        CreateMap<Person, PersonDto>()
            .ForMember(dest => dest.CritterTemplate, expression => expression.MapFrom(item => item.CritterTemplate))
            .ForMember(dest => dest.Type, expression => expression.MapFrom<CommonEnums.PersonType>((item, target) => item.PersonType.ToEnum<CommonEnums.PersonType>()))
            .ForMember(dest => dest.Variation, expression => expression.MapFrom<CommonEnums.PersonVariation>((item, target) => item.PersonVariation.ToEnum<CommonEnums.PersonVariation>()))
            .ForMember(dest => dest.Country, expression => expression.MapFrom<string>((item, target) => item.Country));
        // Same rules as the PersonDto-to-Supplier map; the caller chooses the target by the
        // destination type it passes to Map.
        CreateMap<PersonDto, Person>()
            .ForMember(dest => dest.PersonType, expression => expression.MapFrom<PersonType>((item, target) => item.Type.ToEnum<PersonType>()))
            .ForMember(dest => dest.PersonVariation, expression => expression.MapFrom<PersonVariation>((item, target) => item.Variation.ToEnum<PersonVariation>()))
            .ForMember(dest => dest.Country, expression => expression.MapFrom<Country>((item, target) => item.Country.ToEnum<Country>()))
            .ForMember(dest => dest.Salutation, expression => expression.MapFrom(item => new Salutation() { Number = item.Salutation.Number }));



        // Code takes the article's IdentCode, and Description is ignored, so it keeps whatever the
        // DTO's constructor gives it.
        CreateMap<InventoryArticle, InventoryArticleDto>()
            .ForMember(dest => dest.Code, expression => expression.MapFrom<string>((item, target) => item.IdentCode))
            .ForMember(destination => destination.Description, expression => expression.Ignore());
        // No member rules are set, so only members with matching names are copied; the Code and
        // IdentCode link and the ignored Description of the forward map have no counterpart in
        // this direction.
        CreateMap<InventoryArticleDto, InventoryArticle>();

        // OwnerType is converted with ToEnum; all other image members copy by name.
        CreateMap<Image, ImageDto>()
            .ForMember(dest => dest.OwnerType, expression => expression.MapFrom<CommonEnums.OwnerType>((item, target) => item.OwnerType.ToEnum<CommonEnums.OwnerType>()));
        // Reverse of the image map, converting OwnerType back to the storable enum.
        CreateMap<ImageDto, Image>()
            .ForMember(dest => dest.OwnerType, expression => expression.MapFrom<OwnerType>((item, target) => item.OwnerType.ToEnum<OwnerType>()));

        // Both OwnerType and DocumentType are converted with ToEnum.
        CreateMap<Document, DocumentDto>()
            .ForMember(dest => dest.OwnerType, expression => expression.MapFrom<CommonEnums.OwnerType>((item, target) => item.OwnerType.ToEnum<CommonEnums.OwnerType>()))
            .ForMember(dest => dest.DocumentType, expression => expression.MapFrom<CommonEnums.DocumentType>((item, target) => item.DocumentType.ToEnum<CommonEnums.DocumentType>()));
        // Reverse of the document map, with the same two enum conversions.
        CreateMap<DocumentDto, Document>()
            .ForMember(dest => dest.OwnerType, expression => expression.MapFrom<OwnerType>((item, target) => item.OwnerType.ToEnum<OwnerType>()))
            .ForMember(dest => dest.DocumentType, expression => expression.MapFrom<DocumentType>((item, target) => item.DocumentType.ToEnum<DocumentType>()));

        // The four texts come from the default-variation entry in Texts, in this order: Text1 from
        // ShortText, Text2 from LongText3, Text3 from LongText1 and Text4 from LongText2. Type and
        // ArticleType both receive the same converted article type. Unit passes through an int?
        // resolver. Mapping needs a default-variation text to exist, because each lookup reads a
        // member of the found entry.
        CreateMap<ArticleSummary, ArticleSummaryDto>()
            .ForMember(destination => destination.Text1, expression => expression.MapFrom<string>((item, target) => item.Texts.Find(text => text.Variation == Variation.Default.Value).ShortText))
            .ForMember(destination => destination.Text2, expression => expression.MapFrom<string>((item, target) => item.Texts.Find(text => text.Variation == Variation.Default.Value).LongText3))
            .ForMember(destination => destination.Text3, expression => expression.MapFrom<string>((item, target) => item.Texts.Find(text => text.Variation == Variation.Default.Value).LongText1))
            .ForMember(destination => destination.Text4, expression => expression.MapFrom<string>((item, target) => item.Texts.Find(text => text.Variation == Variation.Default.Value).LongText2))
            .ForMember(destination => destination.Type, expression => expression.MapFrom<CommonEnums.ArticleType>((item, target) => item.ArticleType.ToEnum<CommonEnums.ArticleType>()))
            .ForMember(destination => destination.ArticleType, expression => expression.MapFrom<CommonEnums.ArticleType>((item, target) => item.ArticleType.ToEnum<CommonEnums.ArticleType>()))
            .ForMember(destination => destination.ArticleManagementType, expression => expression.MapFrom<CommonEnums.ArticleManagementType>((item, target) => item.ArticleManagementType.ToEnum<CommonEnums.ArticleManagementType>()))
            .ForMember(destination => destination.Variation, expression => expression.MapFrom<CommonEnums.ArticleVariation>((item, target) => item.ArticleVariation.ToEnum<CommonEnums.ArticleVariation>()))
            .ForMember(destination => destination.Unit, expression => expression.MapFrom<int?>((item, target) => item.Unit));
        // Only the DTO's Type feeds ArticleType; the DTO's ArticleType member is overridden. The
        // enum values are handed over as they are, without ToEnum.
        CreateMap<ArticleSummaryDto, ArticleSummary>()
            .ForMember(destination => destination.ArticleType, expression => expression.MapFrom<ArticleType>((item, target) => item.Type))
            .ForMember(destination => destination.ArticleManagementType, expression => expression.MapFrom<ArticleManagementType>((item, target) => item.ArticleManagementType))
            .ForMember(destination => destination.ArticleVariation, expression => expression.MapFrom<ArticleVariation>((item, target) => item.Variation))
            .ForMember(destination => destination.Unit, expression => expression.MapFrom<Unit>((item, target) => item.Unit));
        // Identical rules to the ArticleSummaryDto map, including the same text order: ShortText,
        // then LongText3, LongText1 and LongText2. Changes to one of these two maps usually need
        // the same change in the other.
        CreateMap<ArticleSummary, ArticleSummarySyncDto>()
            .ForMember(destination => destination.Text1, expression => expression.MapFrom<string>((item, target) => item.Texts.Find(text => text.Variation == Variation.Default.Value).ShortText))
            .ForMember(destination => destination.Text2, expression => expression.MapFrom<string>((item, target) => item.Texts.Find(text => text.Variation == Variation.Default.Value).LongText3))
            .ForMember(destination => destination.Text3, expression => expression.MapFrom<string>((item, target) => item.Texts.Find(text => text.Variation == Variation.Default.Value).LongText1))
            .ForMember(destination => destination.Text4, expression => expression.MapFrom<string>((item, target) => item.Texts.Find(text => text.Variation == Variation.Default.Value).LongText2))
            .ForMember(destination => destination.Type, expression => expression.MapFrom<CommonEnums.ArticleType>((item, target) => item.ArticleType.ToEnum<CommonEnums.ArticleType>()))
            .ForMember(destination => destination.ArticleType, expression => expression.MapFrom<CommonEnums.ArticleType>((item, target) => item.ArticleType.ToEnum<CommonEnums.ArticleType>()))
            .ForMember(destination => destination.ArticleManagementType, expression => expression.MapFrom<CommonEnums.ArticleManagementType>((item, target) => item.ArticleManagementType.ToEnum<CommonEnums.ArticleManagementType>()))
            .ForMember(destination => destination.Variation, expression => expression.MapFrom<CommonEnums.ArticleVariation>((item, target) => item.ArticleVariation.ToEnum<CommonEnums.ArticleVariation>()))
            .ForMember(destination => destination.Unit, expression => expression.MapFrom<int?>((item, target) => item.Unit));
        // Mirrors the ArticleSummaryDto-to-entity map: Type feeds ArticleType and the enums and
        // Unit are passed through as they are.
        CreateMap<ArticleSummarySyncDto, ArticleSummary>()
            .ForMember(destination => destination.ArticleType, expression => expression.MapFrom<ArticleType>((item, target) => item.Type))
            .ForMember(destination => destination.ArticleManagementType, expression => expression.MapFrom<ArticleManagementType>((item, target) => item.ArticleManagementType))
            .ForMember(destination => destination.ArticleVariation, expression => expression.MapFrom<ArticleVariation>((item, target) => item.Variation))
            .ForMember(destination => destination.Unit, expression => expression.MapFrom<Unit>((item, target) => item.Unit));


        // Four enum members go through ToEnum. Unit is read through Unit.Value, so a position must
        // have a Unit when it is mapped.
        CreateMap<Position, PositionDto>()
            .ForMember(dest => dest.Type, expression => expression.MapFrom<CommonEnums.PositionType>((item, target) => item.PositionType.ToEnum<CommonEnums.PositionType>()))
            .ForMember(dest => dest.CalculationBase, expression => expression.MapFrom<CommonEnums.CalculationBase>((item, target) => item.CalculationBase.ToEnum<CommonEnums.CalculationBase>()))
            .ForMember(dest => dest.PositionDayFactorType, expression => expression.MapFrom<CommonEnums.PositionDayFactorType>((item, target) => item.PositionDayFactorType.ToEnum<CommonEnums.PositionDayFactorType>()))
            .ForMember(dest => dest.Currency, expression => expression.MapFrom<CommonEnums.Currency>((item, target) => item.Currency.ToEnum<CommonEnums.Currency>()))
            .ForMember(dest => dest.Unit, expression => expression.MapFrom<int?>((item, target) => item.Unit.Value));
        // The DTO's Type becomes PositionType, and the other three enums are converted with
        // ToEnum. Unit is handed over through a Unit-typed resolver.
        CreateMap<PositionDto, Position>()
            .ForMember(dest => dest.PositionType, expression => expression.MapFrom<PositionType>((item, target) => item.Type.ToEnum<PositionType>()))
            .ForMember(dest => dest.PositionDayFactorType, expression => expression.MapFrom<PositionDayFactorType>((item, target) => item.PositionDayFactorType.ToEnum<PositionDayFactorType>()))
            .ForMember(dest => dest.CalculationBase, expression => expression.MapFrom<CalculationBase>((item, target) => item.CalculationBase.ToEnum<CalculationBase>()))
            .ForMember(dest => dest.Currency, expression => expression.MapFrom<Currency>((item, target) => item.Currency.ToEnum<Currency>()))
            .ForMember(dest => dest.Unit, expression => expression.MapFrom<Unit>((item, target) => item.Unit));


        // Text is LongText1 of the default-variation entry in Texts, which differs from the tax
        // map above, where LongText is used.
        CreateMap<Payment, PaymentDto>()
            .ForMember(destination => destination.Text, expression => expression.MapFrom<string>((item, target) => item.Texts.Find(text => text.Variation == Variation.Default.Value).LongText1));

        // The process's payment copy uses the same rule as Payment: LongText1 of the
        // default-variation text.
        CreateMap<ProcessPaymentCopy, PaymentCopyDto>()
            .ForMember(destination => destination.Text, expression => expression.MapFrom<string>((item, target) => item.Texts.Find(text => text.Variation == Variation.Default.Value).LongText1));

        // The tax copy takes LongText1, while the Tax entity map reads LongText, so the two DTOs
        // can carry different strings for one tax.
        CreateMap<ProcessTaxCopy, TaxCopyDto>()
            .ForMember(destination => destination.Text, expression => expression.MapFrom<string>((item, target) => item.Texts.Find(text => text.Variation == Variation.Default.Value).LongText1));

        // The shipping copy uses the same default-variation LongText1 rule as the payment and tax
        // copies.
        CreateMap<ProcessShippingCopy, ShippingCopyDto>()
            .ForMember(destination => destination.Text, expression => expression.MapFrom<string>((item, target) => item.Texts.Find(text => text.Variation == Variation.Default.Value).LongText1));


        // A child refers to either an article summary or an article instance. When
        // ChildArticleSummary is null, Number, Variation and Description come from the instance's
        // ArticleSummary; otherwise they come from ChildArticleSummary. Description is the
        // ShortText of the default-variation entry of whichever summary is chosen. Quantity passes
        // through a string-typed resolver.
        CreateMap<ContainerArticleChild, ContainerArticleChildDto>()
            .ForMember(destination => destination.Number, expression => expression.MapFrom<string>((item, target) => item.ChildArticleSummary == null ?  item.ChildArticleInstance.ArticleSummary.Number : item.ChildArticleSummary.Number))
            .ForMember(destination => destination.Variation, expression => expression.MapFrom<string>((item, target) => item.ChildArticleSummary == null ? item.ChildArticleInstance.ArticleSummary.Variation : item.ChildArticleSummary.Variation))
            .ForMember(destination => destination.Quantity, expression => expression.MapFrom<string>((item, target) => item.Quantity))
            .ForMember(destination => destination.Description, expression => expression.MapFrom<string>((item, target) => item.ChildArticleSummary == null ?  item.ChildArticleInstance.ArticleSummary.Texts.Find(text => text.Variation == Variation.Default.Value).ShortText : item.ChildArticleSummary.Texts.Find(text => text.Variation == Variation.Default.Value).ShortText));

        CreateMap<ContainerArticleChildDto, ContainerArticleChild>()
            .ForMember(destination => destination.ArticleSummary, expression => expression.MapFrom(item => (ArticleSummary)null))
            .ForMember(destination => destination.ArticleInstance, expression => expression.MapFrom(item => (ArticleInstance)null));
        CreateMap<ContainerArticleChildDto, ContainerArticleChild>()
            .ForMember(destination => destination.ArticleSummary, expression => expression.Ignore())
            .ForMember(destination => destination.ArticleInstance, expression => expression.Ignore());




        // CalculationBase is converted with ToEnum, and every other member is matched by name.
        CreateMap<SpecialPrice, SpecialPriceDto>()
            .ForMember(dest => dest.CalculationBase, expression => expression.MapFrom<CommonEnums.CalculationBase>((item, target) => item.CalculationBase.ToEnum<CommonEnums.CalculationBase>()));
        // Models.Enum here resolves to the same IxriNo.DataWarehouse.Models.Enum namespace that
        // the using directive imports, so this is the storable CalculationBase used elsewhere in
        // this profile.
        CreateMap<SpecialPriceDto, SpecialPrice>()
            .ForMember(dest => dest.CalculationBase, expression => expression.MapFrom<Models.Enum.CalculationBase>((item, target) => item.CalculationBase.ToEnum<Models.Enum.CalculationBase>()));

        
    }


}
