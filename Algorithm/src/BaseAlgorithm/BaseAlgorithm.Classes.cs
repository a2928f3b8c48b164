/*
 * Holds the scheduling records that tie a job to what it consumes: a prerequisite product
 * requirement, job- or operation-level prerequisite info, a production resource, and a timed group
 * of robotic machine resources. PreRequirement carries the logic. Its constructor fixes the
 * requirement from the job's first operation. CheckPreRequirementDone then covers that requirement
 * in a fixed order (reserved on-hand stock, scheduled candidate jobs, candidate documents, then
 * free on-hand stock), appending each usage to a list the caller supplies. The three inventory
 * properties read Utility.InventoryOnhandControl, and with it off, reserved and free stock count
 * as zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Netsis.Schedule;
using ScheduleDataModel;

namespace BaseAlgorithm
{
  /// <summary>
  /// One instance per prerequisite of a job; CandidateJobList starts empty here, and
  /// IsPreRequirementDone only has meaning after CheckPreRequirementDone has run.
  /// </summary>
  public class PreRequirement
  {
      /// <summary>
      /// Requirement computed once in the constructor; the reserved and free-stock properties
      /// measure against it, not against the quantity later passed to CheckPreRequirementDone.
      /// </summary>
      private double fRequirementQuantityOrg;
    public IPreRequirement PreRequirementItem;
    public IProduct Product;
    public List<CandidateJob> CandidateJobList;
    public double UsedFreeInventoryOnhandQuantity;
    public Job JobItem;
    public Operation OperationItem;

    public bool IsPreRequirementDone;

    public bool ReservedInventoryOnhandQuantityEnough //rezerveden ödünç kullanılan kısmı dikkate alıyoruz
    {
        get
        {
            if (!Utility.InventoryOnhandControl) //job seviyesinde rezerved edilenler önemesiz
            {
                return false;
            }

            // True when the original requirement does not exceed the reserved quantity within
            // Utils.cnsCompareEpsilonValue, reading a CompareValue result below 1 as not greater.
            return Utils.CompareValue(fRequirementQuantityOrg, ReservedInventoryOnhandQuantity, Utils.cnsCompareEpsilonValue) < 1;
        }
    }
    public double ReservedInventoryOnhandQuantity
    {
        get
        {
            if (!Utility.InventoryOnhandControl) //job seviyesinde rezerved edilenler önemesiz
            {
                return 0;
            }

            // Stock reserved for this job's production order, looked up by order number and order
            // control.
            return Product.InventoryOnhandInfo.GetReservedInventoryOnhandQuantity(JobItem.ProductionOrder.OrderNo,
                                                                        JobItem.ProductionOrder.OrderControl);
        }


    }

    public double UsableFreeInventoryOnhandQuantity
    {
        get
        {
            if (!Utility.InventoryOnhandControl) //job seviyesinde rezerved edilenler önemesiz
            {
                return 0;
            }

            // Free stock still usable, capped by the prerequisite's limit and by the part the
            // reservation leaves open; e.g. requirement 10, reserved 4, limit 5, already used 2
            // gives min(5, 6) - 2 = 3, and a negative result becomes 0.
            return Math.Max(0,
                  Math.Min(PreRequirementItem.UsableMaxInventoryOnhandQuantity, fRequirementQuantityOrg - ReservedInventoryOnhandQuantity) - UsedFreeInventoryOnhandQuantity);
        }
    }

    public PreRequirement(Job PJob, IPreRequirement pPreRequirementItem)
    {
      JobItem = PJob;
      // A first operation is required because the requirement comes from its QuantityToSchedule,
      // so an empty route throws instead of leaving OperationItem null.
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

      double pProductionOperationQuantity =  JobItem.ProductionOrder.Quantity;

      // The operation's quantity to schedule replaces the order quantity, so the requirement
      // follows what is still to be scheduled.
      pProductionOperationQuantity = OperationItem.QuantityToSchedule;
      fRequirementQuantityOrg  = Utils.GetPreRequirementQuantityForQuantity(PreRequirementItem, pProductionOperationQuantity);
      UsedFreeInventoryOnhandQuantity = 0;

      IsPreRequirementDone = false;
    }
    internal void CheckPreRequirementDone(IScheduleData ScheduleData, List<CandidateUsageClass> candidateJobUsageList,ref double pProductionOperationQuantity, String pNextmachineCode)
    {
        try 
	    {  
            Utility.ProfilerStart("CheckPreRequirementDone", false);
            // Reset first, so a failed check never keeps a done state from an earlier call.
            IsPreRequirementDone = false;

            DateTime thisDate = ScheduleData.StartDate;

            IPreRequirement preReq = PreRequirementItem;
            // The remaining need is recomputed from the quantity passed in and is reduced step by
            // step below.
            double OperationQuantity = Utils.GetPreRequirementQuantityForQuantity(preReq, pProductionOperationQuantity);
            double reqQty = OperationQuantity;
            IProduct product = preReq.Product;

            // Reservation alone covers the need: record the reserved quantity as a usage dated at
            // the schedule start and stop.
            if (ReservedInventoryOnhandQuantityEnough)
            {
                IsPreRequirementDone = true;

                Utility.AddCandidateJobUsageToList(product, thisDate, thisDate, ReservedInventoryOnhandQuantity, candidateJobUsageList, true);
                reqQty = 0;
                return;
            }
            else 
            {
                // A partial reservation is still recorded and taken off the need before other
                // sources are tried.
                if (Utils.CompareValue(ReservedInventoryOnhandQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
                {
                    Utility.AddCandidateJobUsageToList(product, thisDate, thisDate, ReservedInventoryOnhandQuantity, candidateJobUsageList,true);
                    reqQty = OperationQuantity - ReservedInventoryOnhandQuantity;
                }
            }

            // Scheduled candidate jobs and then candidate documents each subtract what they can
            // from reqQty; the flag tells whether every candidate job was already scheduled.
            bool candidateJobQtyReached = this.FindUsableCandidateJobList(ScheduleData, candidateJobUsageList, ref reqQty, pNextmachineCode);
            FindUsableCandidateDocList(candidateJobUsageList, ref reqQty);
            
            double RemainingFreeInventoryOnhandInfoQuantity = Product.InventoryOnhandInfo.GetRemainingFreeInventoryOnhandInfoQuantity();
            // Free stock is used only when both this prerequisite's usable share and the product's
            // remaining free stock are positive, taking the smaller; its usage is added with false
            // where reserved usage uses true.
            if (Utils.CompareValue(UsableFreeInventoryOnhandQuantity, 0, Utils.cnsCompareEpsilonValue) == 1 && Utils.CompareValue(RemainingFreeInventoryOnhandInfoQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
            {
                double UsedInventoryOnhandQuantity = Math.Min(UsableFreeInventoryOnhandQuantity, RemainingFreeInventoryOnhandInfoQuantity);

                Utility.AddCandidateJobUsageToList(product, thisDate, thisDate, UsedInventoryOnhandQuantity, candidateJobUsageList, false);
                reqQty = Math.Max(0, reqQty - UsedInventoryOnhandQuantity);
            }

            // Covered to within the epsilon, so the prerequisite is done.
            if (Utils.CompareValue(reqQty, 0, Utils.cnsCompareEpsilonValue) <1 )
            {
               
                IsPreRequirementDone = true;
                return;
            }

            // Otherwise, if all candidates are scheduled, the covered part scales the operation
            // down; e.g. need 20 with 5 left and unit quantity 0.5 gives (20 - 5) * 0.5 = 7.5,
            // written back to both the ref quantity and the operation unless CheckPreReqQuantiy is
            // set.
            if (candidateJobQtyReached && Utils.CompareValue(preReq.UnitPreRequirementQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
            {
                double resultOperationQuantity = (OperationQuantity - reqQty) * preReq.UnitPreRequirementQuantity;
                if (!Utility.CheckPreReqQuantiy && Utils.CompareValue(resultOperationQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
                {
                    IsPreRequirementDone = true;

                    pProductionOperationQuantity = resultOperationQuantity;
                    this.OperationItem.QuantityToSchedule = resultOperationQuantity;
                }
            }

        }
        finally
        {
            // Runs on the early returns too, so each ProfilerStart is matched.
            Utility.ProfilerStop("CheckPreRequirementDone");
        }
    }

    /// <summary>
    /// Returns false if any candidate job is unscheduled; an empty list returns true.
    /// </summary>
    private bool FindUsableCandidateJobList(IScheduleData ScheduleData, List<CandidateUsageClass> candidateJobUsageList,ref double RequirementQuantity, String pNextmachineCode)
    {
        try
        {
            Utility.ProfilerStart("FindUsableCandidateJobList", false);

            bool allcandidateJobQtyReached = true;
            for (int i = 0; i < CandidateJobList.Count; i++)
                {
                    CandidateJob candidateJob = CandidateJobList[i];
                // An unscheduled candidate makes the result false, but the loop goes on, so the
                // scheduled ones still reduce the need.
                if (candidateJob.Job.JobItem.IsScheduled)
                {
                    if (candidateJob.Job.OperationList.Count > 0)
                    {
                        IOperation operation = candidateJob.Job.OperationList.Last().OperationItem;

                        // Lots come from the candidate's last operation, and the whole lot list is
                        // appended even when only part of it is needed.
                        List<CandidateUsageClass> thisLotJobValueList = Utility.GetLotValueList(ScheduleData, candidateJob.Job.JobItem, operation, candidateJob.Job.Product,false,candidateJob.Job.ProductionOrder.Number, pNextmachineCode);
                        candidateJobUsageList.AddRange(thisLotJobValueList);

                        double allocatedQty = 0;
                        if (thisLotJobValueList.Count > 0)
                            allocatedQty = thisLotJobValueList.Sum(x => x.Quantity);

                        double quantityToUse;
                        // Subtracting the smaller of need and allocation keeps the need from going
                        // below zero through this step.
                        if (Utils.CompareValue(RequirementQuantity,  allocatedQty, Utils.cnsCompareEpsilonValue) < 0)
                            quantityToUse = RequirementQuantity;
                        else
                            quantityToUse = allocatedQty;

                        RequirementQuantity -= quantityToUse;
                     }
                }
                else
                    allcandidateJobQtyReached = false;
            }

            return allcandidateJobQtyReached;
        }
        catch (Exception ex)
        {
            // Any failure is wrapped with the product code so the caller sees which prerequisite
            // broke.
            throw new BaseAlgorithmException("İşin " + this.PreRequirementItem.Product.Code + " kodlu ön ihtiyacını karşılayacak aday işlerin ve kullanılabilecek iş parçacıklarının bulunması işleminde hata"
                , "FindUsableCandidateJobList", ex);
        }
        finally
        {
            Utility.ProfilerStop("FindUsableCandidateJobList");
        }

    }

    /// <summary>
    /// Adds a usage for each candidate document with a positive quantity and takes it off the need.
    /// </summary>
    private void FindUsableCandidateDocList(List<CandidateUsageClass> candidateJobUsageList, ref double RequirementQuantity)
    {
        try
        {
            ICandidateDocumentList candidateDocumentList = PreRequirementItem.CandidateDocList;

            // Without a document list the need and usage list stay as they are.
            if (candidateDocumentList != null)
            {
                for (int i = 0; i < candidateDocumentList.CandidateDocumentCount; i++)
                {
                    ICandidateDocument candidatedoc = candidateDocumentList.GetCandidateDocument(i);
                    IDocument doc = candidatedoc.Document;
                    double quantity = doc.DocumentQuantity;
                    // Documents with zero or negative quantity add nothing.
                    if (quantity > 0)
                    {
                        CandidateUsageClass candidateUse = new CandidateUsageClass(candidatedoc);
                        candidateUse.Quantity = doc.DocumentQuantity;
                        // A document counts as available only at its delivery date, so start and
                        // end are the same.
                        candidateUse.StartDate = doc.DeliveryDate;
                        candidateUse.EndDate = doc.DeliveryDate;
                        candidateJobUsageList.Add(candidateUse);

                        double quantityToUse;

                        // Same min rule as for candidate jobs, so documents cannot push the need
                        // below zero.
                        if (Utils.CompareValue(RequirementQuantity, candidateUse.Quantity, Utils.cnsCompareEpsilonValue) < 0)
                            quantityToUse = RequirementQuantity;
                        else
                            quantityToUse = candidateUse.Quantity;

                        RequirementQuantity -= quantityToUse;
                    }

                }
            }
        }
        catch (Exception ex)
        {
            throw new BaseAlgorithmException("İşin " + this.PreRequirementItem.Product.Code + " kodlu ön ihtiyacını karşılayacak aday işlerin ve kullanılabilecek iş parçacıklarının bulunması işleminde hata"
                , "FindUsableCandidateJobList", ex);
        }
    }
  }
  public class PreRequirementInfo
  {
    public IPreRequirement PreReq;
    public IOperation Operation;
    public IJob Job;
    public TPreReqType PreReqType;

    /// <summary>
    /// Job-level prerequisite: only PreReq is set, Operation and Job stay null.
    /// </summary>
    public PreRequirementInfo(IPreRequirement pPreReq)
    {
      PreReq = pPreReq;
      PreReqType = TPreReqType.prtJob;
    }

    /// <summary>
    /// Operation-level prerequisite: PreReq stays null.
    /// </summary>
    public PreRequirementInfo(IOperation pOperation,IJob pJob)
    {
      this.Operation = pOperation;
      this.Job = pJob;
      PreReqType = TPreReqType.prtOperation ;
    }
  }
  /// <summary>
  /// Üretim kaynağı
  /// </summary>
  public class ProdResource
  {
    /// <summary>
    /// Üretim kaynağı
    /// </summary>
    public IProdResource ProductionResource;
    /// <summary>
    /// Üretim kaynağı
    /// </summary>
    public IProductionResourceInfo ProductionResourceInfo;
    /// <summary>
    /// üretim kaynağı kodu
    /// </summary>
    public string ProdResourceCode;
    /// <summary>
    /// üretim kaynağı ömrü
    /// </summary>
    public double Lifetime;
    /// <summary>
    /// İş operasyonunda,makinede kullanılan üretim kaynağı listesi
    /// </summary>
    public List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfos;

    /// <summary>
    /// The code is copied from the resource info at construction; Lifetime stays 0 until it is set.
    /// </summary>
    public ProdResource(IProdResource pProdResource)
    {
        ProductionResource = pProdResource;
        ProductionResourceInfo = pProdResource.ProductionResourceInfo;
        ProdResourceCode = ProductionResourceInfo.Code;

        OperationProdResourceMachineInfos = new List<OperationProdResourceMachineInfo>();
    }

  }



  public class TablePrm
  {
    public DateTime Time;
    public Group Group;
    public List<RoboticMachineProdResource> RoboticMachineProdResourceList;

    /// <summary>
    /// A group at a point in time, starting with no machines.
    /// </summary>
    public TablePrm(DateTime pTime, Group pGroup)
    {
      Time = pTime;
      Group = pGroup;
      RoboticMachineProdResourceList = new List<RoboticMachineProdResource>();
    }
    /// <summary>
    /// Appends without a duplicate check, so the same machine can appear twice.
    /// </summary>
    internal void Addmachine(RoboticMachineProdResource pRoboticMachineProdResource)
    {
      RoboticMachineProdResourceList.Add(pRoboticMachineProdResource);
    }
  }

}
