/*
 * Extends the shared CRUD client for break-time entries with two read queries for one person: one
 * for a single day and one over a time span, each taking a request object.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

public interface IBreakTimeTrackingClient : IBaseCrudClient<BreakTimeTrackingDto>
{
  Task<List<BreakTimeTrackingDto>> GetForDayPersonAsync(PersonDayTimeTrackingsRequest personDayTimeTrackingsRequest, CancellationToken cancellationToken = default);
  Task<List<BreakTimeTrackingDto>> GetForTimeSpanPersonAsync(PersonTimeSpanTimeTrackingsRequest personTimeSpanTimeTrackingsRequest, CancellationToken cancellationToken = default);
}
