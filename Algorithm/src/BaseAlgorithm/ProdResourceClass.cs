using System;
using System.Collections.Generic;
using System.Linq;

using Netsis.Schedule;
using ScheduleDataModel;

namespace BaseAlgorithm
{
  /// <summary>
  /// Üretim kaynağı sınıfı
  /// </summary>
  public class ProdResourceClass
  {
    /// <summary>
    /// Ürteim kaynağı
    /// </summary>
    private IProdResource fProdResource;

    /// <summary>
    /// sırası
    /// </summary>
    public int Priority;

    /// <summary>
    /// Operasyondaki 0 set no lu üretim kaynaklarının verileri,1 ise kombine kaynak kodları olarak Setup atama algoritmasında kullanılır.
    /// </summary>
    public int SetNo;

    private double fRequiredProdResourceCount;

    /// <summary>
    /// Gerekli miktar, hatalı değer olup olmadığı kontrolü için kullanılır
    /// </summary>
    public double OrgRequiredProdResourceCount;

    /// <summary>
    /// Bu üretim kaynağı kullanıldığında harcanan ömür
    /// </summary>
    public double LifetimeConsumption;

    /// <summary>
    /// Sadece kurulumda kullanılıyor
    /// </summary>
    public bool JustForSetupTime;

    public string ProdResourceCode;

    /// <summary>
    /// Gerekli miktar ile müsait miktarın aralesinde kalan süre,kaynak Availabletime listsesindeki tarihler üzerinde değil günlük,vardiya üzerinde,kullanılabilir kaynak tespiti sonucu oluyor.
    /// </summary>
    public IAvailableTimeList AvailableTimeList;
    public int AvailableQuatityOnLive;

    /// <summary>
    /// Read-only from outside; it can be changed only through SetRequiredProdResourceCount or
    /// ResetRequiredProdResourceCount.
    /// </summary>
    public double RequiredProdResourceCount
    {
      get { return fRequiredProdResourceCount; }
    }

    public IProdResource ProdResource
    {
      set
      {
          fProdResource = value;
        // Setting ProdResource also keeps ProdResourceCode in step with it.
        ProdResourceCode = fProdResource.ProductionResourceInfo.Code;
      }
      get { return fProdResource; }
    }

    public ProdResourceClass(IProdResource pProdResource, double pRequiredProdResourceCount,
      double pLifetimeConsumption, int pPriority, int pSetNo, bool pJustForSetupTime)
    {
        ProdResource = pProdResource;

        SetRequiredProdResourceCount(pRequiredProdResourceCount);

        LifetimeConsumption = pLifetimeConsumption;
        JustForSetupTime = pJustForSetupTime;
        Priority = pPriority;
        SetNo = pSetNo;

        AvailableTimeList = GetAvailabletimesForQuantity();
    }

    /// <summary>
    /// When pUpdateOrginal is false, the count is changed only for the time being and
    /// ResetRequiredProdResourceCount can restore the original.
    /// </summary>
    public void SetRequiredProdResourceCount(double pRequiredProdResourceCount, bool pUpdateOrginal = true)
    {
        fRequiredProdResourceCount = pRequiredProdResourceCount;

        if (pUpdateOrginal)
            this.OrgRequiredProdResourceCount = pRequiredProdResourceCount;

        // The available time list depends on the required count, so it is rebuilt whenever the
        // count changes.
        AvailableTimeList = GetAvailabletimesForQuantity();
    }

    /// <summary>
    /// The available time list is not rebuilt here, so it still matches the count before the reset.
    /// </summary>
    public void ResetRequiredProdResourceCount()
    {
        fRequiredProdResourceCount = OrgRequiredProdResourceCount;
    }
    /// <summary>
    /// Gerekli miktar ile müsait miktarın aralesinde kalan süre,kaynak Availabletime listsesindeki tarihler üzerinde değil günlük,
    /// vardiya üzerinde,kullanılabilir kaynak tespiti sonucu oluyor.
    /// </summary>
    /// <returns></returns>
    private IAvailableTimeList GetAvailabletimesForQuantity()
    {
        try
        {
            IAvailableTimeList atl = this.ProdResource.AvailableTimesForQuantity(this.RequiredProdResourceCount);

            return atl;
        }
        catch (Exception ex)
        {
            throw new BaseAlgorithmException(this.ProdResource.ProductionResourceInfo.Name + " kaynağının uygun zaman listesinin oluşturulmasında hata"
                , "IntersectAvailableTimeOfMachineAndProdResources", ex);
        }

    }
    /// <summary>
    /// üretim kaynağı sona erme tarihini kontrol et
    /// </summary>
    /// <param name="MachineList"></param>
    public void CheckProductionResourceExpirationDate(List<Machine> MachineList)
    {
      // Looks up the shared entry for this code; the cast fails if the table holds some other type
      // under this key.
      var pr = (ProdResource) Utility.prodResourceOprmiListHash[ProdResourceCode];
      // Only operations not yet scheduled whose earliest resource start is after the expiry date
      // are removed. ToList takes a copy first, so removing items does not break the enumeration.
      foreach (OperationProdResourceMachineInfo oprmiTmp in
          pr.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Exists(prx => prx.ProdResourceCode == this.ProdResourceCode)
              &&
                                                        !x.Operation.IsScheduled && x.MinStartTimeForProdResourcesAvailablity.value > ProdResource.ProductionResourceInfo.ExpirationDate).ToList())
      {
          pr.OperationProdResourceMachineInfos.Remove(oprmiTmp);
      }

      foreach (Machine mac in MachineList)
      {
          foreach (OperationProdResourceMachineInfo oprmiTmp in
                mac.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Exists(prx => prx.ProdResourceCode == this.ProdResourceCode)
                    &&
                                                          !x.Operation.IsScheduled && x.MinStartTimeForProdResourcesAvailablity.value > ProdResource.ProductionResourceInfo.ExpirationDate).ToList())
          {

              // FirstOrDefault cannot return null here, because the filter above already required
              // a matching item.
              string item = oprmiTmp.ProdResourceItems.Where(prx => prx.ProdResourceCode == this.ProdResourceCode).FirstOrDefault().ProdResource.ProductionResourceInfo.Name;

              mac.OperationProdResourceMachineInfos.Remove(oprmiTmp);
              // The entry is removed from both the normal and the fixed list of the machine.
              mac.FixOperationProdResourceMachineInfos.Remove(oprmiTmp);

              // Only one warning is kept per production order and operation, however many
              // resources or machines expire for it.
              if (!Utility.ErrorList.Exists(x => x.ProdOrdeNumber == oprmiTmp.Job.ProductionOrder.Number &&  x.OperationCode == oprmiTmp.Operation.Code))
              {
                  Utility.ErrorList.Add(new BaseAlgorithmWarnings(oprmiTmp.Job.ProductionOrder.Number, oprmiTmp.Operation.Code,
                      item +" kaynağının son kullanma tarihi aşıldı",
                    "DoExecuteAlgorithm", 
                    new BaseAlgorithmException(item + " kaynağının son kullanma tarihi aşıldı" , "DoExecuteAlgorithm")));
              }
          }
      }
    }
  }
}
