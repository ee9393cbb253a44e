/*
 * Two static helpers convert an article group's chain of parents between the stored entity and the
 * transfer DTO, one level per recursive call, until a null parent ends the chain. Article types
 * are carried across as their numeric value.
 */
using System;
using AutoMapper;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using RenreTra.TransferModels.DTOs;

namespace IxriNo.DataWarehouse.Models.BelviDor.AutoMapper;

public partial class DtoMappingProfile : Profile
{
    private static ArticleGroupDto? MapParentRecursive(BaseArticleGroup? parent)
    {
        // A null parent ends the recursion, so the topmost group gets a null Parent.
        if (parent == null) return null;
        return new ArticleGroupDto
        {
            Hashcode     = parent.Hashcode,
            Name         = parent.Name,
            ArticleType  = (RenreTra.Common.Enums.ArticleType)parent.ArticleType.NumericValue,
            ParentHashcode = parent.Parent?.Hashcode,
            Parent       = MapParentRecursive(parent.Parent), // recursive parent
        };
    }

    /// <summary>
    /// The hashcode comes in as a separate argument, and the DTO's own Hashcode is not read. Each
    /// level passes its DTO's ParentHashcode to the call for the level above.
    /// </summary>
    private static ArticleGroup? MapParentEntityRecursive(string? parentHashcode, ArticleGroupDto? parentDto)
    {
        if (parentDto == null) return null;
        return new ArticleGroup
        {
            Hashcode          = parentHashcode,
            Name              = parentDto.Name,
            ArticleType       = IxriNo.DataWarehouse.Models.Enum.ArticleType.GetType((int)parentDto.ArticleType, false)!,
            Parent            = MapParentEntityRecursive(parentDto.ParentHashcode, parentDto.Parent), // recursive
        };
    }
}
