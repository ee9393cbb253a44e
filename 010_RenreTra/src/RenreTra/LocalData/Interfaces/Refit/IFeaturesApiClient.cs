/*
 * Refit client with one GET that returns every feature DTO and takes no bearer token parameter.
 */
using RenreTra.TransferModels.DTOs;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit
{
    public interface IFeaturesApiClient
    {
        [Get("/GetAll")]
        Task<ApiResponse<List<FeatureDto>>> GetAllAsync();
    }
}
