/*
 * Refit client that lists all features. It sends no token and takes no cancellation token.
 */
using RenreTra.TransferModels.DTOs;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {
  public interface IFeaturesApiClient {

    [Get("/")]
    Task<ApiResponse<List<FeatureDto>>> GetAllAsync();
  }
}
