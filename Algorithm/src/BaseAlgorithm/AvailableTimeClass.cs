/*
 * Describes one time slot in the schedule and what it holds: its start and end, its length in
 * seconds, the schedule info type, the processor count, the quantity that fits in it and the
 * candidates used there. Setting StartTime or EndTime also resets the matching availability date
 * and recomputes TotalSeconds from the other bound. The availability dates can later be moved on
 * their own for availability planning. The SetQuantity methods turn the slot's length into a
 * produced quantity from run or cycle times. BoilerStartEndDate groups operation-machine entries
 * that share a start and end date around a base entry.
 */
using System;
using System.Collections.Generic;
using GenelAlgoritma;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    // Available Time
    public class AvailableTimeClass
    {
        private DateTime fStartTime;
        private DateTime fEndTime;
        private DateTime fStartDateForAvailability;
        private DateTime fEndDateForAvailability;
        private bool fUseForAvailability;
        private bool fIsSimultaneously;
        /// <summary>
        /// The constructor and the StartTime and EndTime setters keep this in step. It is negative
        /// when the end is before the start, and the availability-date setters do not change it.
        /// </summary>
        public double TotalSeconds;
        public TScheduleInfoType ScheduleInfoType;
        public double Quantity;
        public double Percentage;
        private double fUsingProcessorCount;
        public bool ContinuedJobScheduleInfo;
        public List<CandidateUsageClass> usedCandidates;     // seçilmiş andiydler listesi.
        public AvailableTimeClass mainAvtItem;              // Kopyalanmış ise ana itemals

        public System.DateTime StartTime
        {
            get { return fStartTime; }
            set
            {
                fStartTime = value;
                fStartDateForAvailability = value;
                // Uses the current end, so setting StartTime to 10:00 with an end of 12:00 gives
                // 7200 seconds.
                TotalSeconds = (fEndTime - value).TotalSeconds;
            }
        }

        public System.DateTime EndTime
        {
            get { return fEndTime; }
            set
            {
                fEndTime = value;
                fEndDateForAvailability = value;
                TotalSeconds = (value - fStartTime).TotalSeconds;
            }
        }

        /// <summary>
        /// Derived on each read from TotalSeconds through Utils.ConvertTimeToMilliSecond.
        /// </summary>
        public double TotalMilliSeconds
        {
            get { return Utils.ConvertTimeToMilliSecond(TotalSeconds, TTimeUnit.tuSecond); }
            set { }
        }

        /// <summary>
        /// Başlangıç zamanı; genellikle StartTime ile aynı anda seti edilir; sadece uygunluk planlamasında ihtiyaca göre oynatılır.
        /// </summary>
        public DateTime StartDateForAvailability
        {
            get { return fStartDateForAvailability; }
            set { fStartDateForAvailability = value; }
        }
        /// <summary>
        /// Bitiş zamanı; genellikle EndTime ile aynı anda seti edilir; sadece uygunluk planlamasında ihtiyaca göre oynatılır.
        /// </summary>
        public DateTime EndDateForAvailability
        {
            get { return fEndDateForAvailability; }
            set { fEndDateForAvailability = value; }
        }

        public bool UseForAvailability
        {
            get { return fUseForAvailability; }
            set
            {
                fUseForAvailability = value;
            }
        }

        public double UsingProcessorCount
        {
            get { return fUsingProcessorCount; }
            set { this.fUsingProcessorCount = value; }
        }

        public bool IsSimultaneously { get => fIsSimultaneously; set => fIsSimultaneously = value; }

        /// <summary>
        /// Sets all four dates from the two arguments and marks the slot usable for availability.
        /// mainAvtItem is left null, and Quantity and Percentage stay at 0.
        /// </summary>
        public AvailableTimeClass(DateTime pStartTime, DateTime pEndTime, TScheduleInfoType pScheduleInfoType, double pUsingProcessorCount)
        {
            fStartTime = pStartTime;
            fStartDateForAvailability = pStartTime;
            fEndTime = pEndTime;
            fEndDateForAvailability = pEndTime;
            TotalSeconds = (pEndTime - pStartTime).TotalSeconds;
            ScheduleInfoType = pScheduleInfoType;
            fUseForAvailability = true;
            fUsingProcessorCount = pUsingProcessorCount;
            ContinuedJobScheduleInfo = false;
            usedCandidates = new List<CandidateUsageClass>();
            fIsSimultaneously = false;
        }

        /// <summary>
        /// Quantity is the slot's seconds times pQuantity, divided by the run time in milliseconds,
        /// scaled by Utility.MSecsPerSec and rounded to Utility.floatingPointDecimal places. For
        /// example, if MSecsPerSec is 1000, a 3600-second slot with pQuantity 10 and a run time of
        /// 7,200,000 ms gives 5. A run time of zero or less leaves Quantity as it was.
        /// </summary>
        public void SetQuantity(double RunTimeAsMilliSecond, double pQuantity)
        {
            if (RunTimeAsMilliSecond > 0)
            {
                // Tüm süreyi kullanamm işlerde fazla miktar tespit edilmesin diye Round kullanılıyor.
                Quantity = Math.Round((TotalSeconds * pQuantity / RunTimeAsMilliSecond) * Utility.MSecsPerSec, Utility.floatingPointDecimal);
            }
        }
        public void SetQuantity2(double CycleTimeTimeAsMilliSecond, double UnitQuantityRunTimeAsMilliSecond, double pQuantity, bool forFirstPartOfContinuousFlag, double remaing, double tmpUnitQua)
        {
            // Reset first, so when the needed divisor is zero or negative the result is 0 rather
            // than an older value.
            Quantity = 0;
            if (!forFirstPartOfContinuousFlag)
            {
                if (CycleTimeTimeAsMilliSecond > 0)
                    this.Quantity = (TotalSeconds * pQuantity / CycleTimeTimeAsMilliSecond) * Utility.MSecsPerSec; // *cycletime/time
            }
            else
            {
                // For the first part of a continuous flow, remaing is the milliseconds still to
                // run. A slot that fits inside it is counted at the unit run time, then divided
                // again by tmpUnitQua.
                if (TotalMilliSeconds <= remaing)
                {
                    //bu part remainingin içine düşüyor.
                    if (UnitQuantityRunTimeAsMilliSecond > 0 && tmpUnitQua > 0)
                        this.Quantity = TotalMilliSeconds / UnitQuantityRunTimeAsMilliSecond / tmpUnitQua; // *cycletime/time
                }
                else
                {
                    // A longer slot counts the remaining part at the unit run time and the rest at
                    // the cycle time for pQuantity - 1 units. With 10,000 ms, remaing 4000, unit
                    // time 2000, cycle 3000 and pQuantity 4, Quantity is 4000/2000 + 6000*3/3000 =
                    // 8.
                    if (UnitQuantityRunTimeAsMilliSecond > 0 && CycleTimeTimeAsMilliSecond > 0)
                        this.Quantity = remaing / UnitQuantityRunTimeAsMilliSecond + (TotalMilliSeconds - remaing) * (pQuantity - 1) / CycleTimeTimeAsMilliSecond;
                }
            }
        }
    }

    public class BoilerStartEndDate
    {
        public List<OperationProdResourceMachineInfo> OprmiList;
        public DateTime StartDate;
        public DateTime EndDate;
        public OperationProdResourceMachineInfo BaseOprmi;
        /// <summary>
        /// Counts the entries including the base one, so it is 1 right after construction.
        /// </summary>
        public int Counter
        {
            get { return OprmiList.Count; }
        }
        public BoilerStartEndDate(DateTime pStartDate, DateTime pEndDate, OperationProdResourceMachineInfo pOprmi)
        {
            OprmiList = new List<OperationProdResourceMachineInfo>();
            StartDate = pStartDate;
            EndDate = pEndDate;
            BaseOprmi = pOprmi;
            OprmiList.Add(pOprmi);
        }
    }

}
