/*
 * Records how much of one supply candidate is consumed: a job operation on a machine, stock on
 * hand, or a document. Each constructor sets CandidateType to match its source. Start and end
 * dates are stored unshifted and read back moved by the offset that UpdateMovingTime sets.
 */
using System;
using ScheduleDataModel;
using Netsis.Schedule;
using System.Linq;

namespace BaseAlgorithm
{
    #region Aday işlerin kullanılan miktarlarına ilişkin bilgilerin tutulduğu sınıf
    public class CandidateUsageClass
    {
        public IJob CandidateJob;
        public IOperation CandidateJobOperation;
        public IProduct UsedProduct;
        public double Quantity;
        public double UsedQuantity;
        public TCandidateType CandidateType;
        public bool ReservedInventoryUsage;
        public bool Used;
        public IMachine Machine;
        private double fMoveTimeAsMilliseconds;

        private DateTime fStartDateOrg;
        /// <summary>
        /// Both getters add the move offset, while the setters store the raw value; a value set to
        /// 08:00:00 with a 5000 ms offset reads back as 08:00:05.
        /// </summary>
        public DateTime StartDate { get { return fStartDateOrg.AddMilliseconds(fMoveTimeAsMilliseconds); } set { fStartDateOrg = value; } }
        private DateTime fEndDateOrg;
        public DateTime EndDate { get { return EndDateOrg.AddMilliseconds(fMoveTimeAsMilliseconds); } set { fEndDateOrg = value; } }

        public DateTime StartDateOrg { get { return fStartDateOrg; } set { fStartDateOrg = value; } }
        public DateTime EndDateOrg { get { return fEndDateOrg; } set { fEndDateOrg = value; } }
        public double UsingProcessorCount;
        public ICandidateDocument CandidateDocument;
        /// <summary>
        /// Clamped at zero: a Quantity of 10 with 12 used gives 0, not -2.
        /// </summary>
        public double RemainingQuantity { get { return Math.Max(Quantity - UsedQuantity, 0); } }
        public string MachineCode { get; set; }

        /// <summary>
        /// Only this constructor resolves Machine, through Utils.GetOperationMachine, from the
        /// operation and machine code.
        /// </summary>
        public CandidateUsageClass(IJob pCandidateJob, IOperation pCandidateJobOperation, string pMachineCode, double pUsingProcessorCount)
        {
            fStartDateOrg = DateTime.MinValue;
            fEndDateOrg = DateTime.MinValue;
            CandidateJobOperation = pCandidateJobOperation;
            CandidateJob = pCandidateJob;
            CandidateType = TCandidateType.ctJob;
            ReservedInventoryUsage = false;
            Used = false;
            UsedQuantity = 0;
            MachineCode = pMachineCode;
            UsingProcessorCount = pUsingProcessorCount;
            fMoveTimeAsMilliseconds = 0;
            Machine = Utils.GetOperationMachine(CandidateJobOperation, pMachineCode);
        }

        /// <summary>
        /// Stock and document candidates have no machine: MachineCode is empty and the processor
        /// count is 1.
        /// </summary>
        public CandidateUsageClass(IProduct pUsedProduct)
        {
            fStartDateOrg = DateTime.MinValue; fEndDateOrg = DateTime.MinValue; UsedProduct = pUsedProduct;
            CandidateType = TCandidateType.ctInventoryOnHand; Used = false; UsedQuantity = 0; MachineCode = ""; UsingProcessorCount = 1;
            fMoveTimeAsMilliseconds = 0;
        }

        public CandidateUsageClass(ICandidateDocument CanDocItem)
        {
            fStartDateOrg = DateTime.MinValue; fEndDateOrg = DateTime.MinValue; CandidateDocument = CanDocItem;
            CandidateType = TCandidateType.ctDocument; Used = false; UsedQuantity = 0; MachineCode = ""; UsingProcessorCount = 1;
            fMoveTimeAsMilliseconds = 0;
        }

        /// <summary>
        /// Replaces the offset rather than adding to it, so the last call decides the shift.
        /// </summary>
        internal void UpdateMovingTime(double tmpMoveTime)
        {
            fMoveTimeAsMilliseconds = tmpMoveTime;
        }
    }
    #endregion
}
