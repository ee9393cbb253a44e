/*
 * Computes the next execution time from the latest execution time.
 */
using System;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.STM {
    public interface IScheduler {
        DateTime NextExecution(DateTime latestExecution);
    }

}
