using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ScheduleDataModel;
using System.Windows.Forms;
#if !QUADMIND
#endif
using Netsis.Schedule;

namespace BaseAlgorithm
{
    public static partial class Utility
    {
        /// <summary>
        /// Çizelgelenen iş listesindeki iş için ön ihtiyaçları henüz karşılanmayan ama uygun zamanı olan makinelerden kendi üzerinde yapılabilecekler için ön ihtiyaçların karşılanması durumunda gerekli güncellemelerin yapılması amacıyla atama işlemini burda yapıyorum
        /// </summary>
        /// <param name="prevOprmi"></param>
        /// <param name="nextOperation"></param>
        /// <param name="PassiveMachineAndNewAvailabledatetimeDic"></param>
        /// <param name="MachineList"></param>
        public static void CheckPassivemachineToActive(OperationProdResourceMachineInfo prevOprmi, IOperation nextOperation, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, List<Machine> MachineList)
        {
            try
            {
                Utility.ProfilerStart("CheckPassivemachineToActive");
                if (nextOperation != null)
                {
                    IMachineList NxtmList = nextOperation.MachineList;
                    for (int i = 0; i < NxtmList.MachineCount; i++)
                    {
                        IMachine mc = NxtmList.GetMachine(i);
                        if (mc != null)
                        {

                            if (PassiveMachineAndNewAvailabledatetimeDic.Keys.Any(x => x.code == mc.Code))
                            {
                                Dictionary<Machine, DateTime> tmpNewAvailabledatetimeDic = PassiveMachineAndNewAvailabledatetimeDic.Where(x => x.Key.code == mc.Code).ToDictionary(x => x.Key, x => x.Value);
                                if (tmpNewAvailabledatetimeDic.Count > 0)
                                {
                                    KeyValuePair<Machine, DateTime> machineNAD = tmpNewAvailabledatetimeDic.First();

                                    List<CandidateUsageClass> UsageClassList = Utility.GetLotValueList(prevOprmi.ScheduleData, prevOprmi.Job.JobItem, prevOprmi.Operation, prevOprmi.Job.Product, false, prevOprmi.Job.ProductionOrder.Number, mc.Code);
                                    if (UsageClassList != null && UsageClassList.Count > 0)
                                    {
                                        DateTime nextEndtime = UsageClassList.First().EndDate;
                                        if (DateTime.Compare(machineNAD.Value, nextEndtime) == 1)
                                        {
                                            IAvailableTime nextAvailableTime = null;
                                            try
                                            {
                                                nextAvailableTime = machineNAD.Key.AvailableTimeList.GetNextAvailableTimeAfterTime(nextEndtime);
                                            }
                                            catch (Exception exc)
                                            {
                                                throw new BaseAlgorithmException(machineNAD.Key.SampleMachine.MachineInfo.Code + " makinesi için " + nextEndtime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "AfterSchedule", exc);
                                            }
                                            if (nextAvailableTime != null)
                                            {
                                                //ön ihtiyaçlar karşılanmamış iş çıktı ama zamanı yetişmeyebilir. bu durumları kontrol ediyorum
                                                IOperation OperationOnMachine = machineNAD.Key.SampleMachine.OperationAfterTime(nextAvailableTime.StartTime);
                                                while (OperationOnMachine != null && nextAvailableTime != null)
                                                {
                                                    IJobScheduleInfo jobScheduleInfo = Utils.GetLastScheduleInfoOnMachine(OperationOnMachine.ScheduleInfoList, machineNAD.Key.code, false);
                                                    if (jobScheduleInfo == null) //hata çıkmaktansa güncelleme işlemi yarım kalsın diyt break yapıyoum daha iyi hata mesajı dönüp çıkılabilir.
                                                        break;
                                                    nextAvailableTime = machineNAD.Key.AvailableTimeList.GetNextAvailableTimeAfterTime(jobScheduleInfo.EndDate); //şu an üzerinde işlem olan iş olması gerekiyordu
                                                    OperationOnMachine = nextAvailableTime != null ? machineNAD.Key.SampleMachine.OperationAfterTime(nextAvailableTime.StartTime) : null;
                                                }
                                                if (nextAvailableTime != null)
                                                    machineNAD.Key.availableTime = nextAvailableTime.StartTime;
                                            }
                                        }
                                    }
                                    PassiveMachineAndNewAvailabledatetimeDic.Remove(machineNAD.Key);
                                }
                            }
                            else // dictknryde yok ais uygun makineler de yoktur
                            {
                                Machine availableMachine = MachineList.Where(x => x.code == mc.Code).Select(m => m).FirstOrDefault();
                                if (availableMachine != null)
                                {
                                    List<CandidateUsageClass> UsageClassList = Utility.GetLotValueList(prevOprmi.ScheduleData, prevOprmi.Job.JobItem, prevOprmi.Operation, prevOprmi.Job.Product, false, prevOprmi.Job.ProductionOrder.Number, availableMachine.code);
                                    if (UsageClassList != null && UsageClassList.Count > 0)
                                    {
                                        DateTime nextEndtime = UsageClassList.First().EndDate;
                                        if (DateTime.Compare(availableMachine.availableTime, nextEndtime) == 1)
                                        {
                                            IAvailableTime nextAvailableTime = null;
                                            try
                                            {
                                                nextAvailableTime = availableMachine.AvailableTimeList.GetNextAvailableTimeAfterTime(nextEndtime);
                                            }
                                            catch (Exception exc)
                                            {
                                                throw new BaseAlgorithmException(availableMachine.SampleMachine.MachineInfo.Code + " makinesi için " + nextEndtime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "AfterSchedule", exc);
                                            }
                                            if (nextAvailableTime != null)
                                            {
                                                //ön ihtiyaçlar karşılanmamış iş çıktı ama zamanı yetişmeyebilir. bu durumları kontrol ediyorum
                                                IOperation OperationOnMachine = availableMachine.SampleMachine.OperationAfterTime(nextAvailableTime.StartTime);
                                                while (OperationOnMachine != null && nextAvailableTime != null)
                                                {
                                                    IJobScheduleInfo jobScheduleInfo = Utils.GetLastScheduleInfoOnMachine(OperationOnMachine.ScheduleInfoList, availableMachine.code, false);
                                                    if (jobScheduleInfo == null) //hata çıkmaktansa güncelleme işlemi yarım kalsın diyt break yapıyoum daha iyi hata mesajı dönüp çıkılabilir.
                                                        break;
                                                    nextAvailableTime = availableMachine.AvailableTimeList.GetNextAvailableTimeAfterTime(jobScheduleInfo.EndDate); //şu an üzerinde işlem olan iş olması gerekiyordu
                                                    OperationOnMachine = nextAvailableTime != null ? availableMachine.SampleMachine.OperationAfterTime(nextAvailableTime.StartTime) : null;
                                                }
                                                if (nextAvailableTime != null)
                                                    availableMachine.availableTime = nextAvailableTime.StartTime;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Uygun zamanı olmasına rağmen üzerinde yapılabilecek işlerin ön ihtiyaçları henüz karşılanmadığı için beklemede olan makinelerin tekrar kontrol edilmesi sırasında hata", "CheckPassivemachineToActive", exc);
            }
            finally
            {
                Utility.ProfilerStop("CheckPassivemachineToActive");
            }
        }
        public static void AfterSchedule(Dictionary<string, Job> JobList, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, Machine firstAvailableMachine, List<OperationProdResourceMachineInfo> SimultaneouslyProductJobOperationList, bool forScheduledandNotFinished, bool pIsFixedJobScheduling)
        {
            try
            {
                Utility.ProfilerStart("AfterSchedule");

                foreach (OperationProdResourceMachineInfo oprmiTmp in SimultaneouslyProductJobOperationList)
                    firstAvailableMachine.AddBoilerStartEndDatesList(oprmiTmp);

                firstAvailableMachine.UpdateMachineAvailableTimeAfterSchedule(firstAvailableMachine.availableTime);

                foreach (OperationProdResourceMachineInfo oprmi in SimultaneouslyProductJobOperationList)
                {
                    if (oprmi.Operation.IsScheduled && forScheduledandNotFinished == false)
                    {
                        oprmi.CheckAddFixedJobDelayedInfo(pIsFixedJobScheduling, firstAvailableMachine);

                        DeleteRobotProductGroupOfScheduled(oprmi);
                        foreach (OperationProdResourceMachineInfo oprmiTmp in oprmi.OperationItem.siblingOprmiList)
                        {
                            oprmiTmp.AvailableMachine.OperationProdResourceMachineInfos.Remove(oprmiTmp);
                            oprmiTmp.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(oprmiTmp);
                        }
                        foreach (Machine machine in PassiveMachineAndNewAvailabledatetimeDic.Keys.Where(x => x.OperationProdResourceMachineInfos.Count == 0).ToList())
                        {
                            PassiveMachineAndNewAvailabledatetimeDic.Remove(machine);
                        }

                        AfterScheduleForProdResources(oprmi, MachineList);
                        if (oprmi.isLastOprOnJobOperationList)
                        {
                            FindParentsAndCheckPreRequriments(JobList, oprmi, PassiveMachineAndNewAvailabledatetimeDic, MachineList);
                        }
                        else
                        {
                            Operation opr = oprmi.Job.OperationList.
                                FirstOrDefault(y => y.OperationItem == oprmi.Operation);
                            if (opr != null)
                            {
                                int currentOperationIndex = oprmi.Job.OperationList.IndexOf(opr);
                                if (currentOperationIndex > -1 && currentOperationIndex + 1 < oprmi.Job.OperationList.Count)
                                {
                                    Operation nextOperation = oprmi.Job.OperationList[currentOperationIndex + 1];
                                    CheckPassivemachineToActive(oprmi, nextOperation.OperationItem, PassiveMachineAndNewAvailabledatetimeDic, MachineList);
                                    isPreRequirementDoneControl(nextOperation.siblingOprmiList, false);
                                }
                            }
                        }
                        FindParentsOfSameChildsAndCheckPreRequriments(JobList, oprmi);
                        foreach (string ScheduledItemCode in oprmi.OperationItem.UsedItemCodeAndRefCount.Keys)
                        {
                            foreach (Machine m in MachineList)
                            {
                                isPreRequirementDoneControl(m.OperationProdResourceMachineInfos.Where(x => Utility.itemProdOrderHash.ContainsKey(ScheduledItemCode) && ((Hashtable)Utility.itemProdOrderHash[ScheduledItemCode]).ContainsKey(x.Job.ProductionOrder.Number)).ToList(), true);
                            }
                        }
                    }
                    UpdateCanNotProducedTogetherStartTime(MachineList, oprmi, firstAvailableMachine);
                }
            }
            catch (Exception exc)
            {
                if (SimultaneouslyProductJobOperationList.Count > 0)
                {
                    OperationProdResourceMachineInfo oprmiTmp = SimultaneouslyProductJobOperationList.First();
                    throw new BaseAlgorithmException(firstAvailableMachine.SampleMachine.MachineInfo.Code + " makinesine çizelgelenen " + oprmiTmp.Job.ProductionOrder.Number + " numaralı işemrinin " + oprmiTmp.OperationItem.OperationItem.Code + " kodlu operasyonun çizelgeleme sonucu etkilediği makine, kaynak, ön ihtiyaçlar ile ilgili güncelleme işlemleri sırasında hata", "AfterSchedule", exc);
                }
                else
                    throw new BaseAlgorithmException("İşin çizelgelenmesi sonucu etkilediği makine, kaynak, ön ihtiyaçlar ile ilgili güncelleme işlemleri sırasında hata", "AfterSchedule", exc);
            }
            finally
            {
                Utility.ProfilerStop("AfterSchedule");
            }
        }

        private static void DeleteRobotProductGroupOfScheduled(OperationProdResourceMachineInfo oprmi)
        {
            foreach (OperationProdResourceMachineInfo item in oprmi.OperationItem.siblingOprmiList)
            {
                item.AvailableMachine.RobotProductGroupList.RemoveAll(x => x.OprmiList.Any(y => y == item));
                item.RobotProductGroupList.RemoveAll(x => x.OprmiList.Any(y => y == item));
            }
        }

        private static void AfterScheduleForProdResources(OperationProdResourceMachineInfo oprmi, List<Machine> MachineList)
        {
            try
            {
                Utility.ProfilerStart("AfterScheduleForProdResources");
                foreach (ProdResourceClass prodRes in oprmi.ProdResourceItems)
                {
                    if (prodRes.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee) //personelin ömr süresi olmaz
                    {
                        if (prodRes.ProdResource.ProductionResourceInfo.HasLifetime)
                        {
                            if (prodRes.ProdResource.RemainingLifetime() == 0 || (!IsThereAnyOperationThatProdResourceCanSchedule(prodRes))) //bu zaman süresi (kalan ömür) tüm gün çalısan fırının bakım zamanı kadardısa ve zaman tamamen deöerrlendirilmisse yada kapasitesi diğer operasyonları uygun zamanınnın tümünnde yapmaya yetmiyor (yani sürek stok yapamıyor )
                            {
                                if (PlanMaintenanceOfOutOfLifetimeOfProdResource && prodRes.ProdResource.ProductionResourceInfo.Maintainable && (prodRes.ProdResource.ProductionResourceInfo.MaxMaintenanceCount == 0 || prodRes.ProdResource.ProductionResourceInfo.MaxMaintenanceCount > prodRes.ProdResource.MaintenancePlanCount))
                                {
                                    DateTime returnDate = prodRes.ProdResource.AddMaintenancePlan(oprmi.CompletionTime);
                                    UpdateOprmiMinStartTimeForProdResourcesLifetime(prodRes, returnDate); //BU AŞAĞIDAKI METOD İLE İLGİLİ (pasifleri de atabilmek)
                                }
                                else
                                    RemoveOutOfLifetimeOprmis(prodRes.ProdResourceCode, MachineList); //bu zaman süresi (kalan ömür) tüm gün çalısan fırının bakım zamanı kadardısa ve zaman tamamen deöerrlendirilmisse yada kapasitesi diğer operasyonları uygun zamanınnın tümünnde yapmaya yetmiyor (yani sürek stok yapamıyor )
                            }
                        }
                    }

                    FindProdReaourceRemainingQuantityAndUpdateMinStartTime(prodRes, oprmi.StartTime, oprmi.CompletionTime); //sadakt önomrü olanlar için değil (uomur ve çap) kalan stok miktarını kontrol ediyorum stokbitiyor diğer oprmilerin aktif olma zamanını güncelliyorum

                    if (prodRes.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee && prodRes.ProdResource.ProductionResourceInfo.HasLifetime)
                    {
                        CheckProductionResourceExpirationDate(prodRes.ProdResourceCode, MachineList); //sadakat ömrü de hesaplanacak kaynaklar için expirationdateimep geçmiş mi bakıyorum - expiration date set edilince doğrudan bu metodun hesaplad ıda dahil edilecek - şu an sadece ömrü hesaplorı genede  
                    }

                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Kullanılan kaynaklarla ilgili kontrol ve güncellemelerin yapılması işleminde hata", "AfterScheduleForProdResources", exc);
            }
            finally
            {
                Utility.ProfilerStop("AfterScheduleForProdResources");
            }
        }

        public static void RemoveOutOfLifetimeOprmis(string pProdResourceCode, List<Machine> MachineList)
        {
            try
            {
                Utility.ProfilerStart("RemoveOutOfLifetimeOprmis");
                ProdResource pr = (ProdResource)Utility.prodResourceOprmiListHash[pProdResourceCode];

                string prodResName = pr.ProductionResourceInfo.Name;
                foreach (OperationProdResourceMachineInfo oprmiTmp in pr.OperationProdResourceMachineInfos.Where(x => x.Operation.IsScheduled == false).ToList())
                    pr.OperationProdResourceMachineInfos.Remove(oprmiTmp);

                foreach (Machine m in MachineList)
                {
                    foreach (OperationProdResourceMachineInfo oprmiTmp in m.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Exists(prx => prx.ProdResourceCode == pProdResourceCode) && x.Operation.IsScheduled == false).ToList())
                    {
                        m.OperationProdResourceMachineInfos.Remove(oprmiTmp);
                        m.FixOperationProdResourceMachineInfos.Remove(oprmiTmp);
                        if (!Utility.ErrorList.Exists(x => x.ProdOrdeNumber == oprmiTmp.Job.ProductionOrder.Number && x.OperationCode == oprmiTmp.Operation.Code))
                            Utility.ErrorList.Add(new BaseAlgorithmWarnings(oprmiTmp.Job.ProductionOrder.Number, oprmiTmp.Operation.Code, prodResName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm", new BaseAlgorithmException(prodResName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm")));
                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Ömrü tükenen kaynaklara ait işlerin iş listesinden çıkarılması işleminde hata", "RemoveOutOfLifetimeOprmis", exc);
            }
            finally
            {
                Utility.ProfilerStop("RemoveOutOfLifetimeOprmis");
            }
        }

        public static void RemoveOutOfLifetimeOprmi(string pProdResourceCode, List<Machine> MachineList, OperationProdResourceMachineInfo pOprmi)
        {
            try
            {
                Utility.ProfilerStart("RemoveOutOfLifetimeOprmi");
                ProdResource pr = (ProdResource)Utility.prodResourceOprmiListHash[pProdResourceCode];

                string prodResName = pr.ProductionResourceInfo.Name;
                pr.OperationProdResourceMachineInfos.Remove(pOprmi);
                foreach (Machine m in MachineList)
                {
                    m.OperationProdResourceMachineInfos.Remove(pOprmi);
                    m.FixOperationProdResourceMachineInfos.Remove(pOprmi);
                    if (!Utility.ErrorList.Exists(x => x.ProdOrdeNumber == pOprmi.Job.ProductionOrder.Number && x.OperationCode == pOprmi.Operation.Code))
                        Utility.ErrorList.Add(new BaseAlgorithmWarnings(pOprmi.Job.ProductionOrder.Number, pOprmi.Operation.Code, prodResName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm", new Netsis.Schedule.BaseAlgorithmException(prodResName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm")));

                }

            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Ömrü tükenen kaynaklara ait işlerin iş listesinden çıkarılması işleminde hata", "RemoveOutOfLifetimeOprmi", exc);
            }
            finally
            {
                Utility.ProfilerStop("RemoveOutOfLifetimeOprmi");
            }
        }

        public static void CheckProductionResourceExpirationDate(string pProdResourceCode, List<Machine> MachineList)
        {
            try
            {
                Utility.ProfilerStart("CheckProductionResourceExpirationDate");
                ProdResource pr = (ProdResource)Utility.prodResourceOprmiListHash[pProdResourceCode];

                foreach (OperationProdResourceMachineInfo oprmiTmp in pr.OperationProdResourceMachineInfos.Where(x => x.Operation.IsScheduled == false && pr.ProductionResourceInfo.ExpirationDate > ScheduleData.ScheduleInfo.ScheduleStartDate && pr.ProductionResourceInfo.ExpirationDate < x.CompletionTime).ToList())
                    pr.OperationProdResourceMachineInfos.Remove(oprmiTmp);

                foreach (Machine m in MachineList)
                {
                    foreach (OperationProdResourceMachineInfo oprmiTmp in m.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Exists(prx => prx.ProdResourceCode == pProdResourceCode && pr.ProductionResourceInfo.ExpirationDate > ScheduleData.ScheduleInfo.ScheduleStartDate && pr.ProductionResourceInfo.ExpirationDate < x.CompletionTime) && x.Operation.IsScheduled == false).ToList())
                    {
                        string prodResName = oprmiTmp.ProdResourceItems.FirstOrDefault(prx => prx.ProdResourceCode == pProdResourceCode).ProdResource.ProductionResourceInfo.Name;
                        m.OperationProdResourceMachineInfos.Remove(oprmiTmp);
                        m.FixOperationProdResourceMachineInfos.Remove(oprmiTmp);
                        if (!Utility.ErrorList.Exists(x => x.ProdOrdeNumber == oprmiTmp.Job.ProductionOrder.Number && x.OperationCode == oprmiTmp.Operation.Code))
                            Utility.ErrorList.Add(new BaseAlgorithmWarnings(oprmiTmp.Job.ProductionOrder.Number, oprmiTmp.Operation.Code, prodResName + " kaynağının son kullanma tarihi aşıldı", "DoExecuteAlgorithm", new BaseAlgorithmException(prodResName + " kaynağının son kullanma tarihi aşıldı", "DoExecuteAlgorithm")));

                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Kaynağın son kullanma tarihinin geçip geçmediğinn kontrolu işleminde hata", "CheckProductionResourceExpirationDate", exc);
            }
            finally
            {
                Utility.ProfilerStop("CheckProductionResourceExpirationDate");
            }
        }

        public static void UpdateOprmiMinStartTimeForProdResourcesLifetime(ProdResourceClass prodRes, DateTime returnDate)
        {
            try
            {
                Utility.ProfilerStart("UpdateOprmiMinStartTimeForProdResourcesLifetime");
                ProdResource pr = (ProdResource)Utility.prodResourceOprmiListHash[prodRes.ProdResourceCode];
                foreach (OperationProdResourceMachineInfo oprmiTmp in pr.OperationProdResourceMachineInfos)
                {
                    if (oprmiTmp.Operation.IsScheduled == false)
                    {
                        oprmiTmp.MinStartTimeForProdResourcesAvailablity.UpdateValue(returnDate, false);
                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("İşlerin kaynaktan dolayı başlayabileceği en erken zamanın atanması işleminde hata", "UpdateOprmiMinStartTimeForProdResourcesLifetime", exc);
            }
            finally
            {
                Utility.ProfilerStop("UpdateOprmiMinStartTimeForProdResourcesLifetime");
            }
        }

        private static bool IsThereAnyOperationThatProdResourceCanSchedule(ProdResourceClass prodRes)
        {
            try
            {
                Utility.ProfilerStart("IsThereAnyOperationThatProdResourceCanSchedule");
                bool isAllOprmisAreScheduled = true;
                ProdResource pr = (ProdResource)Utility.prodResourceOprmiListHash[prodRes.ProdResourceCode];
                foreach (OperationProdResourceMachineInfo oprmiTmp in pr.OperationProdResourceMachineInfos)
                {
                    if (oprmiTmp.Operation.IsScheduled == false)
                    {
                        isAllOprmisAreScheduled = false;
                        if (oprmiTmp.CheckProdResourcesRemainingLifetimeEnoughToSchedule(prodRes.ProdResourceCode))
                        {
                            return true;
                        }
                    }
                }
                if (isAllOprmisAreScheduled)
                    return true;
                return false;
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Kaynağın kalan ömruyle tamamı planlanabilecek bir işin olup olmadığının kontrolu aşamasında hata", "IsThereAnyOperationThatProdResourceCanSchedule", exc);
            }
            finally
            {
                Utility.ProfilerStop("IsThereAnyOperationThatProdResourceCanSchedule");
            }
        }

        private static void FindProdReaourceRemainingQuantityAndUpdateMinStartTime(ProdResourceClass prodRes, DateTime pStartTime, DateTime pCompletionTime)
        {
            try
            {
                Utility.ProfilerStart("FindProdReaourceRemainingQuantityAndUpdateMinStartTime");
                ProdResource pr = (ProdResource)Utility.prodResourceOprmiListHash[prodRes.ProdResourceCode];
                double HowManyAvailableBetween = prodRes.ProdResource.HowManyAvailableBetween(pStartTime, pCompletionTime);
                foreach (OperationProdResourceMachineInfo oprmi in pr.OperationProdResourceMachineInfos)
                {
                    if (oprmi.Operation.IsScheduled == false)
                    {
                        foreach (ProdResourceClass oprmiProdRes in oprmi.ProdResourceItems)
                        {
                            if (prodRes.ProdResourceCode == oprmiProdRes.ProdResourceCode)
                            {
                                double oprmiRequiredProdResCount = oprmiProdRes.RequiredProdResourceCount;
                                if (prodRes.ProdResource.ProductionResourceInfo.ProdResourceType == TProdResourceType.prtEmployee && oprmi.MachineItem.Machine.Type == TMachineType.mtManuelAssembly)
                                {
                                    oprmiRequiredProdResCount = Math.Max(oprmi.MachineItem.Machine.MinProdResourceCount * oprmiRequiredProdResCount, oprmiRequiredProdResCount); //el montajda  personel kapasite kullanımı ayarların kaçsa onunla çarpılır mesela (3 kullanılınca 1.5 10 kullanılınca 2 kapasite düşüyor) mesela 2 olsun 3*2 = 6 kapasite düşmeli ama ondan önceki kuralma göre 3 kapasite düşüyor. Makina için yapıyor.. bu kuralı o günlerde el montaj desteklenmediği için uygulamadım o yüzden ProdResource için de uygulanmaz.
                                }
                                if (HowManyAvailableBetween < oprmiRequiredProdResCount)
                                {
                                    IAvailableTimeList newOprmiProdResLifetimeATL = prodRes.ProdResource.AvailableTimesForQuantity(oprmiRequiredProdResCount);
                                    if (newOprmiProdResLifetimeATL != null)
                                    {
                                        IAvailableTime lastATBeforestartTime = null;
                                        try
                                        {
                                            lastATBeforestartTime = newOprmiProdResLifetimeATL.GetNextAvailableTimeAfterTime(pStartTime);
                                        }
                                        catch (Exception exc)
                                        {
                                            throw new BaseAlgorithmException(prodRes.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + pStartTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "KaynaginKalanMiktariniBulVeUpdateMinStartTime", exc);
                                        }
                                        if (lastATBeforestartTime != null)
                                        {
                                            oprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(lastATBeforestartTime.StartTime, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException(prodRes.ProdResource.ProductionResourceInfo.Name + " kaynağı için kalan kaynak miktarının bulunması ve bu kaynakla yapılabilecek diğer işlerin başlayabileceği zamanın yeniden hesaplanması işleminde hata", "KaynaginKalanMiktariniBulVeUpdateMinStartTime", exc);
            }
            finally
            {
                Utility.ProfilerStop("FindProdReaourceRemainingQuantityAndUpdateMinStartTime");
            }
        }

        /// <summary>
        /// job üzerlendiği anda henüz tamamlanmamış emrin o anki aynı anda üretilebilecek listesine çizelgelendiği işte kullanılan dökümanlar ve itemlerin başka işemirlerindeki ön ihtiyaçlarında da bulunuyor olabileceği göz önüne alınarak tekrar control edilmesi lazım burda 
        /// </summary>
        /// <param name="JobList"></param>
        /// <param name="oprmi"></param>
        public static void FindParentsOfSameChildsAndCheckPreRequriments(Dictionary<string, Job> JobList, OperationProdResourceMachineInfo oprmi)
        {
            //burdaki amaç aynı işemrinini kullanabilen başka bir iş varsa onun işemri bu anki üzerinde çalışılan sonucu oluştuğu için hazır durumda o işi yaptırabilir hale gelmiş olmasıdır bu yüzden o işin ön ihtiyaçlarını tekrar kontrol etmek lazım ondan sonra işemri bir sonraki operasyonunu o işemrine çizelgemeye kitlenebilir ya da en azından app nin bunu bilmesi gerekiyordur sanırım

            try
            {
                Utility.ProfilerStart("FindParentsOfSameChildsAndCheckPreRequriments");
                foreach (string s in oprmi.OperationItem.UsedProdOrderKeyAndRefCount.Keys)
                {
                    Job pareantJob = null;
                    JobList.TryGetValue(s, out pareantJob);
                    if (pareantJob != null)
                    {
                        IParentsPreRequirementList pprl = pareantJob.JobItem.ParentsPreRequirementList;
                        FindParentsOverParentsPreReq(JobList, pprl);
                    }
                }
                foreach (UsedDocumentRef item in oprmi.OperationItem.UsedDocumentKeyAndRefCount.Values)
                {
                    IParentsPreRequirementList pprl = item.Document.ParentsPreRequirementList;
                    FindParentsOverParentsPreReq(JobList, pprl);
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Çizelgelenen işin kullandığı işemri ve dökümanlar başka işemirlerinin de candidate i durumundaysa onların ön ihtiyaçlarının karşılanıp karşılanmayacağının mevcut duruma göre tekrar hesaplanması  işlemeninde hata", "FindParentsOfSameChildsAndCheckPreRequriments", exc);
            }
            finally
            {
                Utility.ProfilerStop("FindParentsOfSameChildsAndCheckPreRequriments");
            }
        }

        private static void FindParentsOverParentsPreReq(Dictionary<string, Job> JobList, IParentsPreRequirementList pprl)
        {
            try
            {
                Utility.ProfilerStart("FindParentsOverParentsPreReq");
                //itemin üretim emrindeki ön ihtiyaçlarda da var olabilmesi ihtimali       
                int preReqCount = pprl.ParentsPreRequirementCount;

                for (int i = 0; i < preReqCount; i++)
                {
                    IPreRequirement pr = pprl.GetParentsPreRequirement(i);
                    if (pr != null)
                    {
                        IJob job = pr.PreRequirementList.Job;
                        Job item = null;
                        JobList.TryGetValue(Utils.GetListKey(job), out item);
                        if (item != null && item.OperationList.Count > 0)
                        {
                            Operation opr = item.OperationList.ElementAt(0); //hep elemnt at 0 olacak
                            if (opr.OperationItem.IsScheduled == false && opr.siblingOprmiList.Count > 0)
                            {
                                isPreRequirementDoneControl(opr.siblingOprmiList, true);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Çizelgelenen işin kullandığı işemri ve dökümanlar başka işemirlerinin de candidate i durumundaysa onların ön ihtiyaçlarının karşılanıp karşılanmayacağının mevcut duruma göre tekrar hesaplanması işleminde hata", "FindParentsOverParentsPreReq", exc);
            }
            finally
            {
                Utility.ProfilerStop("FindParentsOverParentsPreReq");
            }
        }

    }
}
