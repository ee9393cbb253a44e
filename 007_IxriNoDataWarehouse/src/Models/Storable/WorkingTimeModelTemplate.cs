/*
 * Holds a template for a working-time model: hours per weekday, hourly wage, vacation days and a
 * target rate of paid time. Unlike the other models here, it declares no storage attributes.
 * GetTotalWorkingHours sums the seven day values, and Clone copies every declared value into an
 * existing instance.
 */
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
	public class WorkingTimeModelTemplate : StorableBase
	{
		#region Properties

		public String Name { get; set; }
		public Decimal WorkHoursMonday { get; set; }
		public Decimal WorkHoursTuesday { get; set; }
		public Decimal WorkHoursWednesday { get; set; }
		public Decimal WorkHoursThursday { get; set; }
		public Decimal WorkHoursFriday { get; set; }
		public Decimal WorkHoursSaturday { get; set; }
		public Decimal WorkHoursSunday { get; set; }
		public Decimal WagePerHour { get; set; }
		public Decimal VacationDays { get; set; }
		public Decimal TargetRatePaidTime { get; set; }
		#endregion
		#region Methods
		#endregion
		#region Overrides
		#endregion

		/// <summary>
		/// For example, 8 hours Monday to Friday and 0 on the weekend give 40.
		/// </summary>
		public Decimal GetTotalWorkingHours()
		{
			return this.WorkHoursMonday + this.WorkHoursTuesday + this.WorkHoursWednesday + this.WorkHoursThursday + this.WorkHoursFriday + this.WorkHoursSaturday + this.WorkHoursSunday;
		}

		/// <summary>
		/// The target must already exist; it is filled in place, not reassigned. Only the
		/// properties declared here are copied, so base members such as Hashcode keep the target's
		/// values.
		/// </summary>
		public void Clone(ref WorkingTimeModelTemplate clonedObject)
		{
			clonedObject.Name = this.Name;
			clonedObject.WorkHoursMonday = this.WorkHoursMonday;
			clonedObject.WorkHoursTuesday = this.WorkHoursTuesday;
			clonedObject.WorkHoursWednesday = this.WorkHoursWednesday;
			clonedObject.WorkHoursThursday = this.WorkHoursThursday;
			clonedObject.WorkHoursFriday = this.WorkHoursFriday;
			clonedObject.WorkHoursSaturday = this.WorkHoursSaturday;
			clonedObject.WorkHoursSunday = this.WorkHoursSunday;
			clonedObject.WagePerHour = this.WagePerHour;
			clonedObject.VacationDays = this.VacationDays;
			clonedObject.TargetRatePaidTime = this.TargetRatePaidTime;
		}

	}
}
