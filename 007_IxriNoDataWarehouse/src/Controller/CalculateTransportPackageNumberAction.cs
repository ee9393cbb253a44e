/*
 * Gives each package that is neither anonymous nor deleted a sequence number and the total of such
 * packages in ItemsSource, so the third of five gets 3 and 5; other packages keep their old
 * numbers.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace IxriNo.DataWarehouse.Controller
{
	public class CalculateTransportPackageNumberAction : BasicControllerAction<TransportPackage>
	{
		public override void Execute()
		{
			int countTotal = ItemsSource.Count(tp => !tp.IsAnonymous && !tp.IsDeleted);
			// The callback captures this counter, so numbers follow the order in which the
			// executer passes items.
			int number = 1;
			ControllerActionExecuter.Execute(this, this.ExecutionBehaviour, this.ErrorLevel, (data) =>
			{
				if (!data.IsAnonymous && !data.IsDeleted)
				{
					data.PackageNumberTotal = countTotal;
					data.PackageNumberSelf = number;
					number++;
				}
			});
		}

		public override void Validate()
		{
			ControllerActionExecuter.Execute(this, ExecutionBehaviour.ExecuteAll, ErrorLevel, (data) =>
			{
			});
		}
	}
}
