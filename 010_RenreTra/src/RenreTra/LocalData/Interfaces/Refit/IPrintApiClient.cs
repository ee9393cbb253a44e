/*
 * Declares no members of its own, so the print client offers only the inherited generic CRUD calls
 * for PrintServerDto.
 */
using Refit;
using System.Net.Http;
using RenreTra.Common.Attributes;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;

namespace RenreTra.LocalData.Interfaces.Refit;

[RefitClient]
[RefitPostsharpAspect]
public interface IPrintApiClient : IGenericCrudApiClient<PrintServerDto>
{

}
