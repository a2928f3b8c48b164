/*
 * Pairs one machine with a scheduling priority and with the machine's available-time list, which
 * is read once in the constructor and kept for later queries. The class reports how many
 * processors the machine contributes. It also sums, in milliseconds, the available working time up
 * to an end date by walking the availability intervals one after another. Failures are rethrown as
 * BaseAlgorithmException carrying the machine code.
 */
using System;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    public class MachineClass
    {
        int fPriority;
        public IMachine Machine;
        public IAvailableTimeList AvailableTimeList;
        public int Priority
        {
            get
            {
                return fPriority;
            }
            set
            {
                fPriority = value;
            }
        }
        /// <summary>
        /// Machine must be assigned before the list is read, because the lookup reads it. With a
        /// null machine the list is left null.
        /// </summary>
        public MachineClass(IMachine pMachine, int pPriority)
        {
            Machine = pMachine;
            Priority = pPriority;
            AvailableTimeList = GetMachineAvailabletimeForQuantity();
        }

        public IAvailableTimeList GetMachineAvailabletimeForQuantity()
        {
            if (Machine != null)
            {
                try
                {
                    return Machine.AvailableTimes;

                }
                catch (Exception ex)
                {

                    throw new BaseAlgorithmException(Machine.MachineInfo.Code + " makinesinin uygun zaman listesinin oluşturulmasında hata", "IntersectAvailableTimeOfMachineAndProdResources", ex);
                }
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Multi-processor machines count all their processors. Every other machine type counts as
        /// one.
        /// </summary>
        public double GetUsingProcessorCount()
        {
            if (Machine.Type == TMachineType.mtMultipleProcessor)
            {
                return Machine.ProcessorCount;
            }
            return 1;
        }

        /// <summary>
        /// Starts from the interval returned for pStartTime. Each interval that ends before
        /// pEndTime adds its full length. The first interval that does not end before it adds only
        /// the part from its start up to pEndTime. Example with 08:00-12:00 and 13:00-17:00 and
        /// pEndTime 15:00: 4 h plus 2 h gives 21,600,000 ms. If no interval is returned, the result
        /// is 0.
        /// </summary>
        public double GetTotalWorkingTimeBetweenDates(DateTime pStartTime, DateTime pEndTime)
        {
            try
            {
                double totalMsWorkingTime = 0;
                IAvailableTime atItem = AvailableTimeList.GetNextAvailableTimeAfterTime(pStartTime);
                if (atItem != null)
                {
                    while (atItem.EndTime < pEndTime)
                    {
                        totalMsWorkingTime = totalMsWorkingTime + ((TimeSpan)(atItem.EndTime - atItem.StartTime)).TotalMilliseconds;
                        atItem = AvailableTimeList.GetNextAvailableTimeAfterTime(atItem.EndTime);
                        if (atItem == null)
                        {
                            break;
                        }
                    }
                    if (atItem != null)
                    {
                        if (atItem.StartTime < pEndTime)
                        {
                            totalMsWorkingTime = totalMsWorkingTime + ((TimeSpan)(pEndTime - atItem.StartTime)).TotalMilliseconds;
                        }
                    }
                }
                return totalMsWorkingTime;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(Machine.MachineInfo.Code + " makinesinde " + pStartTime.ToString() + " - " + pEndTime.ToString() + " tarihleri arasındaki toplam çalışma zamanının bulunması sırasında hata", "GetTotalWorkingTimeBetweenDates", ex);
            }
        }


    }
}
