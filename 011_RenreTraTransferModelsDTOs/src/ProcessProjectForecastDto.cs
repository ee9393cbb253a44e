/*
 * One forecast row of key figures for a project, linked back through ProcessProjectHashcode.
 * ProcessProjectDto.Forecasts holds a list of these.
 */
using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
	/// <summary>
    /// value forecast of assorted forms for key figures
    /// </summary>
    public class ProcessProjectForecastDto: EntityDto
    {

        [Import]
        [Export]
        public string ProcessProjectHashcode { get; set; }

        [Import]
        [Export]
        public decimal AmountDeliveryDays { get; set; }

        /// <summary>
        /// Revenue, Expenditure and both contribution margins are set to zero explicitly, which
        /// equals decimal's own default.
        /// </summary>
        [Import]
        [Export]
        public decimal Revenue { get; set; } = 0;

        [Import]
        [Export]
        public decimal Expenditure { get; set; } = 0;

        [Import]
        [Export]
        public decimal ContributionMargin1 { get; set; } = 0;

        [Import]
        [Export]
        public decimal ContributionMargin2 { get; set; } = 0;
    }
}
