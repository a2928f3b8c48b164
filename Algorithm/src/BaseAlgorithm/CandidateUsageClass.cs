using System;
using GenelAlgoritma;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    /// <summary>
    /// One use of a candidate: a job operation, on-hand product, or document. The constructor used
    /// sets CandidateType and the fields that go with it.
    /// </summary>
    public class CandidateUsageClass
    {
        private DateTime fStartDateOrg;
        private DateTime fEndDateOrg;
        private double fMoveTimeAsMilliseconds;
        /// <summary>
        /// tip Job olan candidate'lerde bu nesneye erişilebilir.
        /// </summary>
        public IJob CandidateJob;
        /// <summary>
        /// tip Job olan candidate'lerde bu nesneye erişilebilir.
        /// </summary>
        public IOperation CandidateJobOperation;
        /// <summary>
        /// tip Stok, Parti, Seri vs ise myknatısın bağlandığı IProduct' olmalı..
        /// </summary>
        public IProduct UsedProduct;
        /// <summary>
        /// Tip stok, partri, seri vs ise Candidate Düzeyinde tüm uygun miktar buraya dönecek. 
        /// RemainingQuantity'de Usage sonrası kalan miktar verilir.
        /// </summary>
        public Double Quantity;
        /// <summary>
        /// Candidate Düzeyinde kullanılmış miktar buraya dönecek. Remaining quantity'de Usage sonrası kalan miktar verilir.
        /// </summary>
        public double UsedQuantity;
        /// <summary>
        /// tip stok, job, parti, seri vs.
        /// </summary>
        public TCandidateType CandidateType;
        /// <summary>
        /// Ayrılmış stokmu
        /// </summary>
        public Boolean ReservedInventoryUsage;
        /// <summary>
        /// TCandidateUsage nesneleri add ile listeye eklendikten sonra geriye dönük olarak yapılan esneme işlemini takip etmek için kullanılır.
        /// True.ise yapılmıştır.
        /// </summary>
        public Boolean Used;
        /// <summary>
        /// Jobın Operasyonunun fiilen kullanıldığı tezgah
        /// </summary>
        public IMachine Machine;
        /// <summary>
        /// Burdaki miktar AvaliableTime Objectinden alındı; onun için objeye doğrudan ulaşmazsak OK.
        /// </summary>
        public double UsingProcessorCount;
        /// <summary>
        /// Tip Document olan candidate'lerde bu değişkene erişilebilir.
        /// </summary>
        public ICandidateDocument CandidateDocument;

        #region "Geriye dönük uyumluluk"

        /// <summary>
        /// Start and end are read shifted by the move time, but the setters store the unshifted
        /// original, so reading back after a set differs once a move time is applied.
        /// </summary>
        public DateTime StartDate
        {
            get { return fStartDateOrg.AddMilliseconds(fMoveTimeAsMilliseconds); }
            set { fStartDateOrg = value; }
        }

        public DateTime EndDate
        {
            get { return EndDateOrg.AddMilliseconds(fMoveTimeAsMilliseconds); }
            set { fEndDateOrg = value; }
        }

        #endregion

        public DateTime StartDateOrg { get => fStartDateOrg; set => fStartDateOrg = value; }
        public DateTime EndDateOrg { get => fEndDateOrg; set => fEndDateOrg = value; }


        /// <summary>
        /// Tüm nesneleri candidate seçilip kullanmaya uygun hale geldikten sonra bu değeri almak lazım.
        /// </summary>
        public double RemainingQuantity
        {
            // Clamped at zero so over-use never gives a negative remainder.
            get { return Math.Max(Quantity - UsedQuantity, 0); }
        }

        public string MachineCode { get; set; }




        /// <summary>
        /// Job candidate; Machine is looked up from the operation by machine code.
        /// </summary>
        public CandidateUsageClass(IJob pCandidateJob, IOperation pCandidateJobOperation, String pMachineCode, double pUsingProcessorCount)
        {
            fStartDateOrg = DateTime.MinValue;
            fEndDateOrg = DateTime.MinValue;
            CandidateJobOperation = pCandidateJobOperation;
            this.CandidateJob = pCandidateJob;
            CandidateType = TCandidateType.ctJob;
            ReservedInventoryUsage = false;
            Used = false;
            UsedQuantity = 0;
            MachineCode = pMachineCode;
            UsingProcessorCount = pUsingProcessorCount;
            fMoveTimeAsMilliseconds = 0;
            this.Machine = Utils.GetOperationMachine(CandidateJobOperation, pMachineCode);

        }


        /// <summary>
        /// On-hand inventory candidate: no machine and one processor. ReservedInventoryUsage is
        /// left at its default false.
        /// </summary>
        public CandidateUsageClass(IProduct pUsedProduct)
        {

            fStartDateOrg = DateTime.MinValue;
            fEndDateOrg = DateTime.MinValue;
            UsedProduct = pUsedProduct;
            CandidateType = TCandidateType.ctInventoryOnHand;
            Used = false;
            UsedQuantity = 0;
            MachineCode = "";
            UsingProcessorCount = 1; // Bir kullanılmalı denildiği için 1 azalıyor
            fMoveTimeAsMilliseconds = 0;

        }

        /// <summary>
        /// Document candidate, with the same defaults as the inventory one.
        /// </summary>
        public CandidateUsageClass(ICandidateDocument CanDocItem)
        {
            fStartDateOrg = DateTime.MinValue;
            fEndDateOrg = DateTime.MinValue;
            CandidateDocument = CanDocItem;

            CandidateType = TCandidateType.ctDocument;
            Used = false;
            UsedQuantity = 0;
            MachineCode = "";
            UsingProcessorCount = 1; // Bir kullanılmalı denildiği için 1 azalıyor
            fMoveTimeAsMilliseconds = 0;

        }

        /// <summary>
        /// Stores the shift in milliseconds that StartDate and EndDate add on read; calling this
        /// replaces the previous shift rather than adding to it.
        /// </summary>
        internal void UpdateMovingTime(double tmpMoveTime)
        {
            fMoveTimeAsMilliseconds = tmpMoveTime;
        }
    }
}
