/*
 * Models one time interval on a schedule and keeps its start, end and length in seconds in step.
 * Setting StartTime or EndTime recomputes TotalSeconds against the other bound and also overwrites
 * the matching availability date. The availability dates therefore differ from the real bounds
 * only when they are set afterwards through their own properties. SetQuantity and SetQuantity2
 * read TotalSeconds, so the bounds must be final before either is called.
 */
using System;
using System.Collections.Generic;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    #region Çalışanların ÇalışıyorDurumunda olduğu zaman aralıkları ve bunlara ilişkin hesaplama bilgileri
    public class AvailableTimeClass
    {
        private DateTime fStartTime;
        private DateTime fEndTime;
        private DateTime fStartDateForAvailability;
        private DateTime fEndDateForAvailability;
        private bool fUseForAvailability;
        private bool fIsSimultaneously;

        public double TotalSeconds;
        public TScheduleInfoType ScheduleInfoType;
        public double Quantity;
        public double Percentage;
        private double fUsingProcessorCount;
        public bool ContinuedJobScheduleInfo;
        public List<CandidateUsageClass> usedCandidates;
        public AvailableTimeClass mainAvtItem = null;


        /// <summary>
        /// Example: with start 08:00 and end 10:00, TotalSeconds is 7200; setting StartTime to
        /// 09:00 makes it 3600. An end earlier than the start gives a negative value.
        /// </summary>
        public DateTime StartTime { get { return fStartTime; } set { fStartTime = value; fStartDateForAvailability = value; TotalSeconds = (fEndTime - value).TotalSeconds; } }
        public DateTime EndTime { get { return fEndTime; } set { fEndTime = value; fEndDateForAvailability = value; TotalSeconds = (value - fStartTime).TotalSeconds; } }
        /// <summary>
        /// Derived from TotalSeconds on each read; the setter ignores the value passed in.
        /// </summary>
        public double TotalMilliSeconds { get { return Utils.ConvertTimeToMilliSecond(TotalSeconds, TTimeUnit.tuSecond); } set { } }
        public DateTime StartDateForAvailability { get { return fStartDateForAvailability; } set { fStartDateForAvailability = value; } }
        public DateTime EndDateForAvailability { get { return fEndDateForAvailability; } set { fEndDateForAvailability = value; } }
        public bool UseForAvailability { get { return fUseForAvailability; } set { fUseForAvailability = value; } }
        public double UsingProcessorCount { get { return fUsingProcessorCount; } set { fUsingProcessorCount = value; } }
        public bool IsSimultaneously { get { return fIsSimultaneously; } set { fIsSimultaneously = value; } }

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
        }

        public void SetQuantity(double RunTimeAsMilliSecond, double pQuantity)
        {
            // Scales seconds through Utility.MSecsPerSec against a run time in milliseconds and
            // rounds to Utility.floatingPointDecimal places. A run time of zero or less leaves
            // Quantity unchanged.
            if (RunTimeAsMilliSecond > 0) { Quantity = Math.Round((TotalSeconds * pQuantity) / RunTimeAsMilliSecond * Utility.MSecsPerSec, Utility.floatingPointDecimal); }
        }

        public void SetQuantity2(double CycleTimeTimeAsMilliSecond, double UnitQuantityRunTimeAsMilliSecond, double pQuantity, bool forFirstPartOfContinuousFlag, double remaing, double tmpUnitQua)
        {
            // Reset first, so any branch whose divisor guard fails leaves zero.
            Quantity = 0;
            if (!forFirstPartOfContinuousFlag)
            {
                if (CycleTimeTimeAsMilliSecond > 0) { Quantity = (TotalSeconds * pQuantity) / CycleTimeTimeAsMilliSecond * Utility.MSecsPerSec; }
            }
            else
            {
                // If the whole interval fits within the remaining span, it is priced at the unit
                // run time divided by tmpUnitQua; e.g. 3000 ms with unit 1000 and tmpUnitQua 2
                // gives 1.5.
                if (TotalMilliSeconds <= remaing)
                { if (UnitQuantityRunTimeAsMilliSecond > 0 && tmpUnitQua > 0) { Quantity = TotalMilliSeconds / UnitQuantityRunTimeAsMilliSecond / tmpUnitQua; } }
                else
                {
                    // Otherwise the remaining span runs at unit time and the rest at pQuantity - 1
                    // per cycle; e.g. 10000 ms, remaing 4000, unit 2000, cycle 3000 and pQuantity
                    // 4 give 2 + 6 = 8.
                    if (UnitQuantityRunTimeAsMilliSecond > 0 && CycleTimeTimeAsMilliSecond > 0)
                    { Quantity = (remaing) / UnitQuantityRunTimeAsMilliSecond + ((TotalMilliSeconds - remaing) * (pQuantity - 1)) / CycleTimeTimeAsMilliSecond; }
                }
            }
        }

    }
    #endregion
}
