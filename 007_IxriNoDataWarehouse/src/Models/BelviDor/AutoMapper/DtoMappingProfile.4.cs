/*
 * Declares AutoMapper conversions between storage entities and transfer DTOs in both directions.
 * Process becomes ProcessDto, with pre- and post-text wrapped in TextBlock objects.
 * ContainerArticleChildDto becomes ContainerArticleChild, with parent and child references rebuilt
 * as stub objects that carry only a hashcode. A missing source value yields null rather than an
 * empty stub.
 */
using AutoMapper;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using RenreTra.TransferModels.DTOs;
using IxriNo.DataWarehouse.Models.BelviDor.AutoMapper;

namespace IxriNo.DataWarehouse.Models.BelviDor.AutoMapper
{
    public partial class DtoMappingProfile : Profile
    {
        public DtoMappingProfile()
        {
            // Whether a TextBlock is created depends on the PreText reference, but its Text comes
            // from PreTextText. A non-null PreText with null PreTextText still yields a TextBlock
            // with null Text.
            CreateMap<Process, ProcessDto>().ForMember(opt => opt.PreText, opt =>
        {
            opt.MapFrom(src => src.PreText != null ? new TextBlock() { Text = src.PreTextText } : default);
        }).ForMember(opt => opt.PostText, opt =>
        {
            opt.MapFrom(src => src.PostText != null ? new TextBlock() { Text = src.PostTextText } : default);
        });
            // Each reference is a new ArticleSummary or ArticleInstance holding just the hashcode.
            // These are not loaded entities, so any other fields stay at their defaults.
            CreateMap<ContainerArticleChildDto, ContainerArticleChild>().ForMember(opt => opt.ParentSummary, opt =>
        {
            opt.MapFrom(src => src.ParentSummaryHashcode != null ? new ArticleSummary() { Hashcode = src.ParentSummaryHashcode } : default);
        }).ForMember(opt => opt.ParentArticle, opt =>
        {
            opt.MapFrom(src => src.ParentArticleHashcode != null ? new ArticleInstance() { Hashcode = src.ParentArticleHashcode } : default);
        }).ForMember(opt => opt.ChildSummary, opt =>
        {
            opt.MapFrom(src => src.ChildSummaryHashcode != null ? new ArticleSummary() { Hashcode = src.ChildSummaryHashcode } : default);
        }).ForMember(opt => opt.ChildArticle, opt =>
        {
            opt.MapFrom(src => src.ChildArticleHashcode != null ? new ArticleInstance() { Hashcode = src.ChildArticleHashcode } : default);
        });
        }
    }
}
