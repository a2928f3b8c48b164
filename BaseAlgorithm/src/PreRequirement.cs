/*
 * Tracks one prerequisite of a job and checks whether it can be covered for a given operation
 * quantity. Supply is gathered in a fixed order: reserved on-hand stock, lots of scheduled
 * candidate jobs, candidate documents, then free on-hand stock. Each source is appended to the
 * caller's usage list and reduces the quantity still needed. The base requirement is fixed at
 * construction from the first operation's quantity to schedule. The inventory properties return 0
 * or false whenever on-hand inventory control is off.
 */
using Netsis.Schedule;
using ScheduleDataModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BaseAlgorithm
{
    public class PreRequirement
    {
        public ScheduleDataModel.IPreRequirement PreRequirementItem;
        private double fRequirementQuantityOrg;
        public IProduct Product;
        public List<CandidateJob> CandidateJobList;
        public double UsedFreeInventoryOnhandQuantity;
        public Job JobItem;
        public Operation OperationItem;
        public bool IsPreRequirementDone;

        /// <summary>
        /// True when the reserved stock for this order reaches the original requirement; always
        /// false when inventory control is off.
        /// </summary>
        public bool ReservedInventoryOnhandQuantityEnough
        {
            get
            {
                if (!Utility.InventoryOnhandControl)
                {
                    return false;
                }
                return Utils.CompareValue(fRequirementQuantityOrg, ReservedInventoryOnhandQuantity, Utils.cnsCompareEpsilonValue) < 1;
            }
        }

        public double ReservedInventoryOnhandQuantity
        {
            get
            {
                if (!Utility.InventoryOnhandControl)
                {
                    return 0;
                }
                return Product.InventoryOnhandInfo.GetReservedInventoryOnhandQuantity(JobItem.ProductionOrder.OrderNo, JobItem.ProductionOrder.OrderControl);
            }
        }

        /// <summary>
        /// Free stock still allowed for this prerequisite. Example: requirement 100, reserved 30,
        /// usable max 50 and already used 10 give min(50, 70) − 10 = 40, floored at 0.
        /// </summary>
        public double UsableFreeInventoryOnhandQuantity
        {
            get
            {
                if (!Utility.InventoryOnhandControl)
                {
                    return 0;
                }
                return Math.Max(0, Math.Min(PreRequirementItem.UsableMaxInventoryOnhandQuantity, fRequirementQuantityOrg - ReservedInventoryOnhandQuantity) - UsedFreeInventoryOnhandQuantity);
            }
        }
        /// <summary>
        /// Throws when the job has no operations, because both OperationItem and the base
        /// requirement come from the first operation.
        /// </summary>
        public PreRequirement(Job PJob, IPreRequirement pPreRequirementItem)
        {
            JobItem = PJob;
            if (JobItem.OperationList.Count > 0)
            {
                OperationItem = JobItem.OperationList.First();
            }
            else
            {
                throw new BaseAlgorithmException(JobItem.ProductionOrder.Number + " numaralı iş emrinin rotasında operasyon bulunamadı", "PreRequirement");
            }
            PreRequirementItem = pPreRequirementItem;
            Product = pPreRequirementItem.Product;
            CandidateJobList = new List<CandidateJob>();
            double tmpJobQTS = JobItem.OperationList.First().QuantityToSchedule;
            fRequirementQuantityOrg = Utils.GetPreRequirementQuantityForQuantity(PreRequirementItem, tmpJobQTS);
            UsedFreeInventoryOnhandQuantity = 0;
            IsPreRequirementDone = false;
        }




        /// <summary>
        /// Sets IsPreRequirementDone for the quantity passed by reference and fills
        /// candidateJobUsageList with the sources found. When supply falls short, all candidate
        /// jobs are scheduled, the unit quantity is positive and quantity checks are off, the
        /// operation quantity is reduced to what the covered amount supports. Example: requiring
        /// 100 with 40 uncovered and unit 0.5 gives (100 − 40) × 0.5 = 30.
        /// </summary>
        internal void CheckPreRequirementDone(IScheduleData ScheduleData, List<CandidateUsageClass> candidateJobUsageList, ref double pProductionOperationQuantity, string pNextmachineCode)
        {
            try
            {
                Utility.ProfilerStart("CheckPreRequirementDone");
                IsPreRequirementDone = false;
                DateTime ReleaseDateMinDate = ScheduleData.StartDate;
                IPreRequirement pPreReq = PreRequirementItem;

                double PreRQuantityBeforeFree = Utils.GetPreRequirementQuantityForQuantity(PreRequirementItem, pProductionOperationQuantity);
                double PreRQuantityRemaining = PreRQuantityBeforeFree;

                IProduct Product = pPreReq.Product;
                // Reserved stock alone covers the requirement, so the method returns early without
                // looking at candidate jobs or documents.
                if (ReservedInventoryOnhandQuantityEnough)
                {
                    IsPreRequirementDone = true;
                    Utility.AddCandidateJobUsageToList(Product, ReleaseDateMinDate, ReleaseDateMinDate, ReservedInventoryOnhandQuantity, candidateJobUsageList, true);
                    PreRQuantityRemaining = 0;
                    return;
                }

                if (Utils.CompareValue(ReservedInventoryOnhandQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
                {
                    Utility.AddCandidateJobUsageToList(Product, ReleaseDateMinDate, ReleaseDateMinDate, ReservedInventoryOnhandQuantity, candidateJobUsageList, true);
                    PreRQuantityRemaining = PreRQuantityBeforeFree - ReservedInventoryOnhandQuantity;
                }


                bool allAreScheduled;
                allAreScheduled = FindUsableCandidateJobList(ScheduleData, candidateJobUsageList, ref PreRQuantityRemaining, pNextmachineCode);
                FindUsableCandidateDocList(candidateJobUsageList, ref PreRQuantityRemaining);

                double RemainingQuantity = 0;
                RemainingQuantity = Product.InventoryOnhandInfo.GetRemainingFreeInventoryOnhandInfoQuantity();

                // Free stock is added only when both this prerequisite's allowance and the
                // product's remaining free stock are positive, and the smaller of the two is used.
                if (Utils.CompareValue(UsableFreeInventoryOnhandQuantity, 0, Utils.cnsCompareEpsilonValue) == 1 && Utils.CompareValue(RemainingQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
                {
                    //UsableFreeInventoryOnhandQuantity zaten az miktar maaliyeti artıracaktır varsayımı ile eklenmiştir.
                    double FreeQuantityToUseForPreRequirement = Math.Min(UsableFreeInventoryOnhandQuantity, RemainingQuantity);
                    Utility.AddCandidateJobUsageToList(Product, ReleaseDateMinDate, ReleaseDateMinDate, FreeQuantityToUseForPreRequirement, candidateJobUsageList, false);
                    PreRQuantityRemaining = Math.Max(0, PreRQuantityRemaining - FreeQuantityToUseForPreRequirement);
                }


                if (Utils.CompareValue(PreRQuantityRemaining, 0, Utils.cnsCompareEpsilonValue) < 1)
                {
                    IsPreRequirementDone = true;
                }
                else
                {
                    if (allAreScheduled && Utils.CompareValue(pPreReq.UnitPreRequirementQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
                    {
                        double maxCanBeProduced = (PreRQuantityBeforeFree - PreRQuantityRemaining) * pPreReq.UnitPreRequirementQuantity;
                        if (!Utility.CheckPreReqQuantiy && Utils.CompareValue(maxCanBeProduced, 0, Utils.cnsCompareEpsilonValue) == 1)
                        {
                            IsPreRequirementDone = true;
                            pProductionOperationQuantity = maxCanBeProduced;
                            OperationItem.QuantityToSchedule = maxCanBeProduced;                        
                        }
                    }
                }
            }
            finally
            {
                Utility.ProfilerStop("CheckPreRequirementDone");
            }

        }


        /// <summary>
        /// Appends the lot values of the last operation of every scheduled candidate job that has
        /// operations. It reduces RequirementQuantity by each job's lot total, capped so the value
        /// never goes below 0. All lots are appended even after the requirement reaches 0. It
        /// returns false when any candidate job is unscheduled.
        /// </summary>
        private bool FindUsableCandidateJobList(IScheduleData ScheduleData, List<CandidateUsageClass> candidateJobUsageList, ref double RequirementQuantity, string pNextmachineCode)
        {
            try
            {
                Utility.ProfilerStart("FindUsableCandidateJobList");
                bool result = true;
                for (int i = 0; i < CandidateJobList.Count; i++)
                {
                    CandidateJob candidateJob = CandidateJobList[i];



                    IJob tmpJob = candidateJob.Job.JobItem;
                    if (tmpJob.IsScheduled)
                    {
                        if (candidateJob.Job.OperationList.Count > 0)
                        {
                            IOperation LastOperationItem = candidateJob.Job.OperationList.Last().OperationItem;

                            List<CandidateUsageClass> tmpLotValueList = Utility.GetLotValueList(ScheduleData, tmpJob, LastOperationItem, candidateJob.Job.Product, false, candidateJob.Job.ProductionOrder.Number, pNextmachineCode);


                            candidateJobUsageList.AddRange(tmpLotValueList);


                            double requiredQuantityForCandidateList = 0;
                            if (tmpLotValueList.Count > 0)
                            {
                                requiredQuantityForCandidateList = tmpLotValueList.Sum(x => x.Quantity);
                            }
                            double RemainingQuantityForCandidateList;
                            // Example: 30 still needed against lots totalling 50 lowers the
                            // requirement by 30 to 0; against lots totalling 20 it lowers it by 20
                            // to 10.
                            if (Utils.CompareValue(RequirementQuantity, requiredQuantityForCandidateList, Utils.cnsCompareEpsilonValue) < 0)
                            {
                                RemainingQuantityForCandidateList = RequirementQuantity;
                            }
                            else
                            {
                                RemainingQuantityForCandidateList = requiredQuantityForCandidateList;
                            }

                            RequirementQuantity = RequirementQuantity - RemainingQuantityForCandidateList;

                        }
                    }
                    else
                    {
                        result = false;
                    }

                }

                return result;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşin " + PreRequirementItem.Product.Code + " kodlu ön ihtiyacını karşılayacak aday işlerin ve kullanılabilecek iş parçacıklarının bulunması işleminde hata", "FindUsableCandidateJobList", ex);
            }
            finally
            {
                Utility.ProfilerStop("FindUsableCandidateJobList");
            }
        }


        /// <summary>
        /// Turns each candidate document with positive quantity into a usage that starts and ends
        /// at the delivery date. RequirementQuantity is lowered by each document's quantity, never
        /// below 0. A null document list adds nothing.
        /// </summary>
        private void FindUsableCandidateDocList(List<CandidateUsageClass> candidateJobUsageList, ref double RequirementQuantity)
        {
            try
            {
                ICandidateDocumentList CandidateDocList = PreRequirementItem.CandidateDocList;
                if (CandidateDocList != null)
                {
                    for (int i = 0; i < CandidateDocList.CandidateDocumentCount; i++)
                    {
                        ICandidateDocument CandidateDoc = CandidateDocList.GetCandidateDocument(i);
                        IDocument doc = CandidateDoc.Document;

                        if (doc.DocumentQuantity > 0)
                        {
                            CandidateUsageClass CandidateJobUsage = new CandidateUsageClass(CandidateDoc);
                            CandidateJobUsage.Quantity = doc.DocumentQuantity;
                            CandidateJobUsage.StartDate = doc.DeliveryDate;
                            CandidateJobUsage.EndDate = doc.DeliveryDate;
                            candidateJobUsageList.Add(CandidateJobUsage);


                            double RemainingQuantityForCandidateList;
                            if (Utils.CompareValue(RequirementQuantity, CandidateJobUsage.Quantity, Utils.cnsCompareEpsilonValue) < 0)
                            {
                                RemainingQuantityForCandidateList = RequirementQuantity;
                            }
                            else
                            {
                                RemainingQuantityForCandidateList = CandidateJobUsage.Quantity;
                            }
                            RequirementQuantity = RequirementQuantity - RemainingQuantityForCandidateList;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşin " + PreRequirementItem.Product.Code + " kodlu ön ihtiyacını karşılayacak aday işlerin ve kullanılabilecek iş parçacıklarının bulunması işleminde hata", "FindUsableCandidateJobList", ex);
            }
        }
    }
}
