/*
 * Keeps one machine's state for the main scheduling algorithm: the time from which it can take
 * work, the operation-machine-resource candidates that could run on it, the candidates already
 * scheduled or fixed, and, for boiler machines, a list of shared start/end windows.
 * AddOperationProdResourceMachineInfoList builds candidates. When resources are controlled, it
 * expands the chosen resource set list into per-pair combinations, then takes a cartesian product
 * across the pairs. Every assignment to availableTime pushes the new time into each candidate's
 * minimum start time. After scheduling, UpdateMachineAvailableTimeAfterSchedule moves
 * availableTime to the next free slot, and the boiler add/remove methods keep the windows in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    /// <summary>
    /// Makinanın iş tiplerine göre bekleme süresi ve suspension attributleri
    /// </summary>
    public class Machine
    {
        /// <summary>
        /// IMachine nesnesinin ana algoritma içinde karşılığı olan ScheduleData nesneni. 
        /// Bu nedenle ScheduleData nesnenin içindeki başta gelen bir çok aynı nedeni cevaplayan property ler bulunmKTAdır.
        /// </summary>
        public IScheduleData ScheduleData;

        /// <summary>
        /// Makina kodu
        /// </summary>
        public string code;

        /// <summary>
        /// Makinanın uygunluk zamanlarının bulunduğu liste
        /// </summary>
        public IAvailableTimeList AvailableTimeList;

        /// <summary>
        /// Kazan makinesinde bağlı bulunduğu işlerin son işlere göre tekrardan düzenlenip içinde daha çok işin çizelgelenebilmesi için biriktirildiği liste
        /// </summary>
        public List<BoilerStartEndDate> BoilerStartEndDateList;

        /// <summary>
        /// Backing field of availableTime. The constructor writes this field directly rather than
        /// through the property, because the setter walks OperationProdResourceMachineInfos, which
        /// is still null at that point and would make the foreach throw.
        /// </summary>
        private DateTime fAvailableTime;
        /// <summary>
        /// Makinanın makina tiplerine göre planlama yapabildiği zaman:
        /// Bitişe göre yapılan planlamalarda makinada planlanmış bir iş varsa ve güncellenen availableTime burada planlanan çarpıyorsa ,
        /// çakan işin başlama zamanı aktif işin bitiş zamanı olarak update edilir
        /// Başlamaya göre yapılan planlamalarda araya sıkıştırma veya kazan tipi hariç diğer durumlarda availableTime uygun bir zamandaki
        /// changeprofilin(availability change) sonuna atanır.  
        /// Kazan tipi makinede (availabitityTime - işin bitiş zamanı) - ortak süre (işlerin hepsi aynı çalışıyor) uygun zaman(availableTime) a atanır
        /// Sıkıştırma sonrası ise sıkıştırma süresine göre emeğin anlamaya gerek kalmadan availableTime ı ne zaman alsa makine işlemeye hazır demektir
        /// </summary>
        public DateTime availableTime
        {
            get
            {
                return fAvailableTime;
            }
            set
            {
                fAvailableTime = value;
                // Runs on every assignment, even when the value does not change, so each candidate
                // already on this machine immediately sees the new minimum start time; with no
                // candidates yet the loop does nothing.
                NotifyBaseMachine();
            }
        }

        /// <summary>
        /// Makinada çizelgelenebilecek işlere ait operasyon-makine-kaynak kartezyenlerinin bulunduğu liste
        /// </summary>
        public List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfos;
        /// <summary>
        /// Makinada çizelgelenmiş işlere ait operasyon-makine-kaynak kartezyenlerinin bulunduğu liste
        /// </summary>
        public List<OperationProdResourceMachineInfo> ScheduledOperationProdResourceMachineInfos;
        /// <summary>
        /// Fikstürlü olarak atanan işlere ait işlere ait operasyon-makine-kaynak kartezyenlerinin bulunduğu liste
        /// </summary>
        public List<OperationProdResourceMachineInfo> FixOperationProdResourceMachineInfos;

        /// <summary>
        /// Makinada iş olmaması durumunda oluşturulan 'Dummy'(fiziksel bir makina,iş karşılığı olmayıp makinaları kıyaslayabilmek için üretilen) makine nesnesi
        /// </summary>
        public IMachine SampleMachine; // Bu sahte makinede iş yoksa

        /// <summary>
        /// Created empty by the constructor.
        /// </summary>
        public List<RobotProductGroup> RobotProductGroupList;

        /// <summary>
        /// Makinenin ScheduleData ve IMachine parametreleri ile bu ana makine nesnesi oluşturulmaktadır.
        /// </summary>
        /// <param name="PScheduleData">1.kısıt</param>
        /// <param name="pMachine">2.kısıt</param>
        public Machine(IScheduleData PScheduleData, IMachine pMachine)
        {
            this.ScheduleData = PScheduleData;
            this.SampleMachine = pMachine;
            // The availability slots come from pMachine and are later queried for the first slot
            // after a given time, both here and in UpdateMachineAvailableTimeAfterSchedule.
            this.AvailableTimeList = pMachine.AvailableTimes;
            this.BoilerStartEndDateList = new List<BoilerStartEndDate>();
            this.code = pMachine.Code;

            // A subcontractor with limited capacity starts at its next departure date after the
            // schedule start. Every other machine, including a subcontractor with infinite
            // capacity, starts at the first available slot after the schedule start.
            if (pMachine.Type == TMachineType.mtSubcontractor && !pMachine.InfinityCapacity)
            {
                fAvailableTime = Utility.GetNextDepartureDateOfSubContractor(pMachine, this.AvailableTimeList, ScheduleData.StartDate);
            }
            else
            {
                IAvailableTime tmpAt = AvailableTimeList.GetNextAvailableTimeAfterTime(ScheduleData.StartDate);

                // With no slot after the start date the machine falls back to the schedule start
                // date itself, so the starting time is never left at the DateTime default.
                if (tmpAt != null)
                {
                    fAvailableTime = tmpAt.StartTime;
                }
                else
                {
                    fAvailableTime = ScheduleData.StartDate;
                }
            }

            // The lists are created only after the starting time is set, which is why that
            // assignment bypasses the notifying property.
            this.OperationProdResourceMachineInfos = new List<OperationProdResourceMachineInfo>();
            this.ScheduledOperationProdResourceMachineInfos = new List<OperationProdResourceMachineInfo>();
            this.FixOperationProdResourceMachineInfos = new List<OperationProdResourceMachineInfo>();
            this.RobotProductGroupList = new List<RobotProductGroup>();
        }

        /// <summary>
        /// Propagates availableTime to every candidate of this machine by updating its
        /// MinStartTimeForMachineAvailablity. Called only from the availableTime setter, so
        /// candidates added later do not see earlier values until the next assignment.
        /// </summary>
        private void NotifyBaseMachine()
        {
            foreach (OperationProdResourceMachineInfo item in OperationProdResourceMachineInfos)
            {
                DateTime tmpAvailableTime = availableTime;
                // On a boiler machine an operation that is not yet scheduled may join an existing
                // boiler window, so its minimum start is taken from the windows instead of the raw
                // availableTime. Scheduled operations, and all operations on other machine types,
                // get availableTime unchanged.
                if (SampleMachine.Type == TMachineType.mtBoiler && !item.Operation.IsScheduled)
                    tmpAvailableTime = FindNextAvailbleTimeForBoiler(availableTime, item);

                item.MinStartTimeForMachineAvailablity.UpdateValue(tmpAvailableTime, true);
            }
        }

        /// <summary>
        /// Picks the start time an unscheduled operation can use on a boiler. Example with windows
        /// [08:00–10:00 for product P] and [12:00–14:00 for product Q] in that order, availableTime
        /// 09:00, and different products not allowed: an operation for Q gets 12:00, an operation
        /// for product R matches nothing and gets 14:00, and with no windows at all the result is
        /// 09:00.
        /// </summary>
        private DateTime FindNextAvailbleTimeForBoiler(DateTime pAvailableTime, OperationProdResourceMachineInfo pOprmi)
        {
            // The scan follows list order, which is the insertion order from
            // AddBoilerStartEndDatesList. A window qualifies when it starts at or after the given
            // time and either the machine allows different products and the grouping option
            // accepts the pair, or both operations share product code and configuration code.
            BoilerStartEndDate tmpStartEndDate = BoilerStartEndDateList
                .Where(x => x.StartDate >= pAvailableTime && ((SampleMachine.WorkDifferentProductOnBoiler && CheckGroupingOptionOnBoiler(x.BaseOprmi, pOprmi)) || (x.BaseOprmi.Job.Product.Code == pOprmi.Job.Product.Code && x.BaseOprmi.Job.Product.ConfigCode == pOprmi.Job.Product.ConfigCode)))
                .FirstOrDefault();

            if (tmpStartEndDate != null) // ilk kıstasa uygun göreve devam
                return tmpStartEndDate.StartDate;

            // When no later compatible window exists, the operation queues behind the last window
            // in the list and starts at that window's end date.
            tmpStartEndDate = BoilerStartEndDateList.LastOrDefault();

            if (tmpStartEndDate != null) // boiler tipindeki makinanın önündeki görevin bitiş zamanına devam
                return tmpStartEndDate.EndDate;

            return pAvailableTime;
        }

        /// <summary>
        /// Decides whether two operations may share a boiler window. The rule used is the
        /// GroupingOptionOnBoilerType of pOprmi's machine, not the one of xOprmi's machine.
        /// </summary>
        private bool CheckGroupingOptionOnBoiler(OperationProdResourceMachineInfo xOprmi, OperationProdResourceMachineInfo pOprmi)
        {
            switch (pOprmi.MachineItem.Machine.GroupingOptionOnBoilerType)
            {
                // Both run times are converted to milliseconds with their own units and compared
                // within Utils.cnsCompareEpsilonValue, so equal durations given in different units
                // still match.
                case TGroupingOptionOnBoilerType.goProductionTime:
                    return Utils.CompareValue(Utils.ConvertTimeToMilliSecond(xOprmi.MachineItem.Machine.RunTime, xOprmi.MachineItem.Machine.RunTimeUnit), Utils.ConvertTimeToMilliSecond(pOprmi.MachineItem.Machine.RunTime, pOprmi.MachineItem.Machine.RunTimeUnit), Utils.cnsCompareEpsilonValue) == 0;
                case TGroupingOptionOnBoilerType.goGroupCode:
                    // Each code-based option needs both values to be non-empty and equal; two
                    // operations whose code is empty never group, even though the strings are
                    // equal.
                    return xOprmi.Job.Product.GroupCode != "" && pOprmi.Job.Product.GroupCode != "" && xOprmi.Job.Product.GroupCode == pOprmi.Job.Product.GroupCode;
                case TGroupingOptionOnBoilerType.goCode1:
                    return xOprmi.Job.Product.Code1 != "" && pOprmi.Job.Product.Code1 != "" && xOprmi.Job.Product.Code1 == pOprmi.Job.Product.Code1;
                case TGroupingOptionOnBoilerType.goCode2:
                    return xOprmi.Job.Product.Code2 != "" && pOprmi.Job.Product.Code2 != "" && xOprmi.Job.Product.Code2 == pOprmi.Job.Product.Code2;
                case TGroupingOptionOnBoilerType.goCode3:
                    return xOprmi.Job.Product.Code3 != "" && pOprmi.Job.Product.Code3 != "" && xOprmi.Job.Product.Code3 == pOprmi.Job.Product.Code3;
                case TGroupingOptionOnBoilerType.goCode4:
                    return xOprmi.Job.Product.Code4 != "" && pOprmi.Job.Product.Code4 != "" && xOprmi.Job.Product.Code4 == pOprmi.Job.Product.Code4;
                case TGroupingOptionOnBoilerType.goCode5:
                    return xOprmi.Job.Product.Code5 != "" && pOprmi.Job.Product.Code5 != "" && xOprmi.Job.Product.Code5 == pOprmi.Job.Product.Code5;
                case TGroupingOptionOnBoilerType.goProductGroup:
                    return xOprmi.Job.Product.ProductionGroup != "" && pOprmi.Job.Product.ProductionGroup != "" && xOprmi.Job.Product.ProductionGroup == pOprmi.Job.Product.ProductionGroup;
                // Any option not listed above falls back to the production-time comparison.
                default:
                    return Utils.CompareValue(Utils.ConvertTimeToMilliSecond(xOprmi.MachineItem.Machine.RunTime, xOprmi.MachineItem.Machine.RunTimeUnit), Utils.ConvertTimeToMilliSecond(pOprmi.MachineItem.Machine.RunTime, pOprmi.MachineItem.Machine.RunTimeUnit), Utils.cnsCompareEpsilonValue) == 0;
            }
        }

        /// <summary>
        /// Returns every boiler window starting at or after pOprmi's StartTime that the operation
        /// could share, using the same test as FindNextAvailbleTimeForBoiler. Because &amp;&amp;
        /// binds tighter than ||, the unparenthesised condition groups exactly as the one there.
        /// The result keeps list order and is empty when nothing matches.
        /// </summary>
        internal List<BoilerStartEndDate> GetIt(OperationProdResourceMachineInfo pOprmi)
        {
            return BoilerStartEndDateList
                .Where(x => x.StartDate >= pOprmi.StartTime && (SampleMachine.WorkDifferentProductOnBoiler && CheckGroupingOptionOnBoiler(x.BaseOprmi, pOprmi) || x.BaseOprmi.Job.Product.Code == pOprmi.Job.Product.Code && x.BaseOprmi.Job.Product.ConfigCode == pOprmi.Job.Product.ConfigCode))
                .ToList();
        }

        /// <summary>
        /// Makinada çizelgelenen ve iş kolaylığımız nedeniyle OperationProdResourceMachineInfo bilgilerini tutan 
        /// ScheduledOperationProdResourceMachineInfos PropertyList ine atılan OperationProdResourceMachineInfo nesnesinin Schedule işlemi yapmaktadır.
        /// Bu operasyonun start time ve completion değerleri verilmiş olur.
        /// Schedule fonksiyonuna giden nesnenin min start time ı eşit olduğu için işlemleri gerçekleştirdiği operasyona ilerlemektedir.
        /// Simultaneously işlemek için satışlardan gelen VarId.code ifadelerinin hepsi aynı koda sahip olmalı(Pres makinesi için yazıldı)
        /// </summary>
        /// <param name="SimultaneouslyProductJobOperationList">Makinada aynı anda e+1,e+2... isim alan farklı görevlerde aynı kodlu ürünler varsa oprmi listesi buna gösteririr</param>
        public void ScheduleOperationProdResourceMachineInfoItem(List<OperationProdResourceMachineInfo> SimultaneouslyProductJobOperationList)
        {
            // Each candidate is added to the scheduled list before its Schedule(true) call, so one
            // that fails inside Schedule is already in the list. Any failure is rewrapped as a
            // BaseAlgorithmException, and the finally block stops the profiler on both paths.
            try
            {
                Utility.ProfilerStart("ScheduleOperationProdResourceMachineInfoItem", false);

                // Candidates are handled in list order, one after another, all against the same
                // machine state.
                foreach (OperationProdResourceMachineInfo item in SimultaneouslyProductJobOperationList)
                {
                    AddToSchduedOprmiList(item);
                    item.Schedule(true);
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgelenecek iş olarak seçilen işin makiye yerleştirimi sırasında hata", "ScheduleOperationProdResourceMachineInfoItem", ex);
            }
            finally
            {
                Utility.ProfilerStop("ScheduleOperationProdResourceMachineInfoItem");
            }
        }

        private void AddToSchduedOprmiList(OperationProdResourceMachineInfo oprmi)
        {
            ScheduledOperationProdResourceMachineInfos.Add(oprmi);
        }

        /// <summary>
        /// Makina nesnasi üzerine iş yazamadan önce operasyonlara ilişkin kaynakların bulunup operasyon-makina-kaynak eşleştirmelerinin
        ///
        /// </summary>
        /// <param name="ScheduleData">Planlama nesnesi</param>
        /// <param name="pJobItem">ilgili iş</param>
        /// <param name="pOperationItem">ilgili iş</param>
        /// <param name="activeJobOperationMachine">ilgili operasyon makinesi</param>
        /// <param name="OperationProdResourceMachineInfos">Çizelgelenebilecek operasyon-makine-kaynaklar</param>
        public void AddToOperationProdResourceMachineInfosWithProdResources(IScheduleData ScheduleData, Job pJobItem, Operation pOperationItem, IMachine activeJobOperationMachine, List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfos, DateTime StartTime, IProdResourceSetList eprsl)
        {
            // Each set in eprsl is an alternative, and all pairs inside one set must be met
            // together. A set yields candidates only when every pair can be met. If the list has
            // no sets, a single resource-free candidate is added. The parameter named
            // OperationProdResourceMachineInfos hides the field of the same name, so new
            // candidates go to whatever list the caller passes.
            try
            {
                Utility.ProfilerStart("AddToOperationProdResourceMachineInfosWithProdResources", false);

                //((DKO) a) ^ ((SRS) b) =>   makinenize eşleşmiş kaynaklar
                //(((DKO) a) v ((AKS) c)) ^ ((SRS) b) =>  makinenize eşleşmiş kaynaklar VEYA operasyona eşleşmiş kaynaklar
                //(((DKO) a) v ((AKS) c)) ^(((SRS) b) v ((SSÜ) d)) => makinenize eşleşmiş kaynaklar VEYA operasyona eşleşmiş kaynaklar VE (makinenize eşleşmiş kaynaklar VEYA operasyona eşleşmiş kaynaklar)

                //((DKO) a) ^ ((SRS) b)
                //OR
                //(((SSÜ) d)^(SSÖ) e)

                //(DKO v AKS) ^ (SSÜ ^ SSÖ) = [(DKO v AKS) ^ SSÜ] ^ SSÖ

                if (eprsl.ProdResourceSetCount > 0)
                {
                    // hasProdResource turns false when any pair in any set has an empty resource
                    // list; the whole call then fails after all sets are tried. tmpErrorList
                    // collects shortage messages, which are raised only if no set produced a
                    // candidate.
                    bool hasProdResource = true;
                    bool atLeastOneProdResourceAdded = false;
                    List<BaseAlgorithmException> tmpErrorList = new List<BaseAlgorithmException>();
                    //((DKO) a) ^ ((SRS) b) => setlist    yada       (((SSÜ) d)^(SSÖ) e) => setlist
                    for (int kk = 0; kk < eprsl.ProdResourceSetCount; kk++)
                    {
                        // isBreak is reset for every set. Once one pair of this set cannot be met,
                        // its remaining pairs and its cartesian step are skipped, but later sets
                        // are still tried.
                        bool isBreak = false;
                        Utility.ProfilerStart("GetProdResourceSet", false);
                        IProdResourceSet set = eprsl.GetProdResourceSet(kk);
                        Utility.ProfilerStop("GetProdResourceSet");

                        if (set != null)
                        {
                            //((DKO) a) ^ ((SRS) b) 
                            IProdResourcePairList eplpl = set.ProdResourcePairList;
                            if (eplpl != null)
                            {
                                //sample (((dko v aks) ^ Rapor) v Makina işi) ^ (makinayı kullanan bir rapor varsa) 
                                //ifadesindeki hangi alt parçasındaki kaynaklar varsa onlar searchFirstItem metoduna gönderiliyor
                                List<List<List<ProdResourceClass>>> ListOflistOfListProdResourceClass = new List<List<List<ProdResourceClass>>>();
                                //((DKO) a) ^ ((SRS) b)
                                for (int j = 0, k = eplpl.ProdResourcePairCount; j < k; j++)
                                {
                                    Utility.ProfilerStart("GetProdResourcePair", false);
                                    IProdResourcePair eplp = eplpl.GetProdResourcePair(j);
                                    Utility.ProfilerStop("GetProdResourcePair");

                                    if (eplp != null)
                                    {
                                        //(b)
                                        IProdResourceList eprl = eplp.ProdResourceList;
                                        if (eprl != null)
                                        {
                                            // Listx holds each resource once per available unit so
                                            // that PrepareCombinations can pick the same resource
                                            // more than once. Example: resource A with 2 available
                                            // and B with 1 gives [A, A, B].
                                            List<IProdResource> Listx = new List<IProdResource>();
                                            int xCount = eprl.ProdResourceCount;
                                            if (xCount > 0)
                                            {
                                                for (int i = 0; i < xCount; i++)
                                                {
                                                    Utility.ProfilerStart("GetProdResource", false);
                                                    IProdResource pr = eprl.GetProdResource(i);
                                                    Utility.ProfilerStop("GetProdResource");

                                                    double tmpAvailableProdResourceCount = pr.ProductionResourceInfo.AvailableProductionResourceCount; // hepsi bulunuyorsa
                                                    // Each resource must cover the pair's required count
                                                    // on its own. With a required count of 2, a resource
                                                    // with only 1 available stops this set and records
                                                    // an error, whatever the other resources of the pair
                                                    // could offer.
                                                    if (Utils.CompareValue(tmpAvailableProdResourceCount, eplp.RequiredProdResourceCount) >= 0)
                                                    {
                                                        double tmpCounter = tmpAvailableProdResourceCount;
                                                        // The counter is compared with a double, so a
                                                        // fractional count rounds up in copies: 2.5
                                                        // available gives copies for c = 0, 1 and 2, three
                                                        // in all.
                                                        for (int c = 0; c < tmpCounter; c++)
                                                        {
                                                            Listx.Add(pr);
                                                        }
                                                        continue;
                                                    }
                                                    else
                                                    // Bu aday iş için bir daha düşünme yine de gerekli miktarda kaynak bulamadık 
                                                    {
                                                        isBreak = true;

                                                        tmpErrorList.Add(new BaseAlgorithmException(pr.ProductionResourceInfo.Name + " kaynağının miktarı ihtiyaç miktarından azdır. Kaynak miktarı: " + pr.ProductionResourceInfo.AvailableProductionResourceCount + ", İhtiyaç miktarı: " + eplp.RequiredProdResourceCount, "AddToOperationProdResourceMachineInfosWithProdResources"));
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // makinenin bağlı olduğu kaynakların hepsi kaynak raporunda silinmiş, o zaman makinayı planlanamaz işaretlemek lazım.
                                                hasProdResource = false;
                                            }

                                            // Leaving the pair loop here also skips the remaining
                                            // pairs of the set, and the check below then keeps the
                                            // set out of the cartesian step.
                                            if (isBreak) break;

                                            List<List<ProdResourceClass>> newOpmiList = new List<List<ProdResourceClass>>();
                                            ListOflistOfListProdResourceClass.Add(newOpmiList);
                                            // recursiveCount is the required count minus one, so
                                            // each combination holds exactly the required number
                                            // of entries. Convert.ToInt32 rounds a fractional
                                            // requirement to the nearest integer, with halves
                                            // going to the even neighbour. Each pair's
                                            // combinations get their own list in
                                            // ListOflistOfListProdResourceClass, in pair order.
                                            PrepareCombinations(Listx, Convert.ToInt32(eplp.RequiredProdResourceCount) - 1, 0, eplp.LifetimeConsumption, set.SetPriorityNumber, set.SetNo, newOpmiList, eplp.JustForSetupTime);

                                            //kullanıma uygun kaynak ve benzeri kaynak kümelerini birleştierme
                                            DistinctOfCombination(newOpmiList);
                                        }
                                    }
                                }

                                // Only a set whose pairs were all met reaches the cartesian step.
                                // Candidates that pass the availability check are appended, and
                                // the flag records that at least one set succeeded.
                                if (!isBreak)
                                {
                                    foreach (OperationProdResourceMachineInfo oprmi in findAllProdResourceCartesians(ListOflistOfListProdResourceClass, pJobItem, pOperationItem, activeJobOperationMachine, ScheduleData, StartTime, tmpErrorList))
                                    {
                                        atLeastOneProdResourceAdded = true;
                                        OperationProdResourceMachineInfos.Add(oprmi);
                                    }
                                }


                            }
                        }
                    }

                    // This is checked only after every set. An emptied resource list anywhere
                    // aborts the call, even though candidates from other sets have already been
                    // appended to the list.
                    if (!hasProdResource)
                        throw new BaseAlgorithmException("Eşleştirilen kaynak silinmiş veya durumu pasif yapılmış", "AddToOperationProdResourceMachineInfosWithProdResources");

                    // Shortage errors matter only if nothing was added. For example, if set 1 is
                    // short but set 2 yields candidates, no exception is raised; otherwise the
                    // first recorded shortage is thrown.
                    if (!atLeastOneProdResourceAdded && tmpErrorList.Count > 0)
                        throw tmpErrorList.ElementAt(0);
                }
                else
                {
                    // With no resource sets, the operation gets one candidate on this machine with
                    // no resources, using the machine's own priority number.
                    OperationProdResourceMachineInfo prMachInfo = YeniOprmiOlustur(pJobItem, pOperationItem, new MachineClass(activeJobOperationMachine, activeJobOperationMachine.PriorityNumber), ScheduleData, StartTime, this);
                    OperationProdResourceMachineInfos.Add(prMachInfo);
                }

            }
            catch (Exception ex)
            {
                // Every failure, including the ones thrown above, is rewrapped with the order
                // number, operation code and machine code.
                throw new BaseAlgorithmException(pJobItem.ProductionOrder.Number + " numaralı işemrinin " + pOperationItem.OperationItem.Code + " kodlu operasyonuyla ilgili operasyon-makine-kaynak kartezyenlerinin oluşturulması ve " + activeJobOperationMachine.MachineInfo.Code + " kodlu makinede çizelgelenebilecek işler listesine eklenmesi sırasında hata", "AddToOperationProdResourceMachineInfosWithProdResources", ex);
            }
            finally
            {
                Utility.ProfilerStop("AddToOperationProdResourceMachineInfosWithProdResources");
            }
        }

        /// <summary>
        /// The splitting policy for the candidates of this machine: the chosen policy, but an
        /// operation can be split only when it has candidates on more than one machine.
        /// </summary>
        public EJobSplittingPolicy GetJobSplittingPolicy(List<OperationProdResourceMachineInfo> pOprmiList)
        {
            // An empty list also gives jsDisable. Example: if every candidate's operation has
            // exactly one sibling candidate, splitting is disabled whatever
            // Utility.JobSplittingPolicy holds.
            if (!pOprmiList.Any(x => x.OperationItem.siblingOprmiList.Count > 1))
            {
                return EJobSplittingPolicy.jsDisable;
            }
            return Utility.JobSplittingPolicy;
        }

        /// <summary>
        /// Makinede çizelgelenebilmesi için gerekli kaynak raporunun bulunmasının sonucu
        /// </summary>
        /// <param name="activeJobOperationMachine"></param>
        /// <param name="activeJobOperation"></param>
        /// <returns></returns>
        public IProdResourceSetList GetProdResourceSetList(IMachine activeJobOperationMachine, IOperation activeJobOperation)
        {
            try
            {
                Utility.ProfilerStart("GetProdResourceSetList", false);

                // H, E and any unlisted policy read the operation's set list. Only the machine
                // policy and the merged policy read from the machine. The finally block stops the
                // profiler even on these early returns.
                switch( Utility.ProdResourcePolicy )
                {
                    case EProdResourcePolicy.H:
                        return activeJobOperation.ProdResourceSetList;
                    case EProdResourcePolicy.E:
                        //Opertasyon üzerindeki rapor dikkate alınsın
                        return activeJobOperation.ProdResourceSetList;
                    case EProdResourcePolicy.prpMachineProdResourcePairs:
                        //Opertasyon üzerindeki rapor dikkate alınmasın,sadece makine üzerindeki kullanılsın
                        return activeJobOperationMachine.ProdResourceSetList;
                    case EProdResourcePolicy.prpMergedPairs:
                        //Opertasyondaki ve aktif makinadaki rapor birleştirilip yeni bir rapor üretilek onun üzerindeki dikkate alınsın
                        return activeJobOperationMachine.ProdResourceSetListMergedWithOperation();
                    default:
                        //Opertasyon üzerindeki rapor dikkate alınsın
                        return activeJobOperation.ProdResourceSetList;
                }
            }
            finally
            {
                Utility.ProfilerStop("GetProdResourceSetList");
            }
        }

        /// <summary>
        /// Factory for candidates; every caller in this class passes this machine as
        /// pAvailableMachine, so each candidate refers back to the Machine that built it.
        /// </summary>
        public OperationProdResourceMachineInfo YeniOprmiOlustur(Job pJobItem, Operation pOperationItem, MachineClass pMachineClass, IScheduleData ScheduleData, DateTime StartTime, Machine pAvailableMachine)
        {
            return new OperationProdResourceMachineInfo(pJobItem, pOperationItem, pMachineClass, ScheduleData, StartTime, pAvailableMachine);
        }


        /// <summary>
        /// Kapasitesine göre çizelgelenebilecek iş gruplarını oluşturur
        /// </summary>
        /// <param name="Listx">Mevcut ihtiyaç duyulan kaynaklar</param>
        /// <param name="recursiveCount">Üretim için gerekli kaynak sayısı</param>
        /// <param name="index">sadece kaynak gruplaması yaparken kullanılan değer</param>
        /// <param name="tmpCombinations">Operasyon için çizelgelenebilecek makina ya da kaynak grupları</param>
        public void PrepareCombinations(List<IProdResource> Listx, int recursiveCount, int index, double pLifetimeConsumption, int setPriority, int setNo, List<List<ProdResourceClass>> tmpCombinations, bool pJustForSetupTime)
        {
            // Builds every choice of recursiveCount + 1 entries from Listx, taken at increasing
            // indexes. Trace with Listx [A, A, B] and recursiveCount 1: i runs over 0 and 1. For i
            // = 0 the recursion from index 1 gives [A] and [B], each then extended with A to [A,
            // A] and [B, A]. For i = 1 the recursion from index 2 gives [B], which becomes [B, A].
            // The repeated [B, A] is removed later by DistinctOfCombination.
            try
            {
                Utility.ProfilerStart("PrepareCombinations", false);

                // The bound Count - recursiveCount leaves enough entries after i for the deeper
                // levels. With an empty Listx and a non-negative recursiveCount, no combination is
                // produced.
                for (int i = index; i < Listx.Count - recursiveCount; i++)
                {
                    IProdResource prResource = Listx[i];
                    if (recursiveCount > 0)
                    {
                        List<List<ProdResourceClass>> tmpOpmiList = new List<List<ProdResourceClass>>();
                        PrepareCombinations(Listx, recursiveCount - 1, i + 1, pLifetimeConsumption, setPriority, setNo, tmpOpmiList, pJustForSetupTime);

                        for (int e = 0; e < tmpOpmiList.Count; e++)
                        {
                            List<ProdResourceClass> cc = tmpOpmiList[e];
                            // The deeper lists are added first and the current resource is
                            // appended to them afterwards, so each combination lists the deeper
                            // picks before the shallower ones.
                            tmpCombinations.Add(cc);

                            // Each entry is a new ProdResourceClass with count 1, made per
                            // combination. Repeats of the same resource are merged by code later,
                            // in findAllProdResourceCartesians.
                            ProdResourceClass tmplist = new ProdResourceClass(prResource, 1, pLifetimeConsumption, setPriority, setNo, pJustForSetupTime);
                            cc.Add(tmplist);
                        }
                    }
                    else
                    {
                        // At the deepest level each remaining entry from index onward starts a
                        // one-element combination.
                        List<ProdResourceClass> list = new List<ProdResourceClass>();
                        tmpCombinations.Add(list);
                        ProdResourceClass tmplist = new ProdResourceClass(prResource, 1, pLifetimeConsumption, setPriority, setNo, pJustForSetupTime);
                        list.Add(tmplist);
                    }
                }
            }
            finally
            {
                Utility.ProfilerStop("PrepareCombinations");
            }
        }

        /// <summary>
        /// Removes, in place, combinations that repeat an earlier one as a multiset of resource
        /// codes. Each combination is reduced to (code, count) groups; anonymous types compare by
        /// value, so Intersect finds the shared groups. If every group of the earlier combination
        /// appears in the later one, the later one is removed. Since all combinations from one
        /// PrepareCombinations call have the same size, this means an identical multiset. Example:
        /// [B, A] and [B, A] both give {(B,1), (A,1)}, so the second goes.
        /// </summary>
        private void DistinctOfCombination(List<List<ProdResourceClass>> OpmiList)
        {
            try
            {
                Utility.ProfilerStart("DistinctOfCombination", false);
                List<List<ProdResourceClass>> tmpOpmiList = new List<List<ProdResourceClass>>();

                for (int i = 0; i < OpmiList.Count; i++)
                {
                    List<ProdResourceClass> tmpOprmiItemList = OpmiList[i];


                    for (int k = i + 1; k < OpmiList.Count; k++)
                    {
                        List<ProdResourceClass> tmpOprmiItemList2 = OpmiList[k];

                        if (tmpOprmiItemList.GroupBy(prc => prc.ProdResource.ProductionResourceInfo.Code)
                        .Select(group => new { groupName = group.Key, groupNumOfElements = group.Count() }).Intersect(

                            tmpOprmiItemList2.GroupBy(prc => prc.ProdResource.ProductionResourceInfo.Code)
                             .Select(group => new { groupName = group.Key, groupNumOfElements = group.Count() }))

                        .Count() == tmpOprmiItemList.GroupBy(prc => prc.ProdResource.ProductionResourceInfo.Code)
                        .Select(group => new { groupName = group.Key, groupNumOfElements = group.Count() }).Count()
                        )
                        {
                            tmpOpmiList.Add(tmpOprmiItemList2);
                        }
                    }
                    // Removal happens after the inner scan rather than during it. Both loops
                    // re-read OpmiList.Count, so they work on the shrunk list.
                    foreach (List<ProdResourceClass> tmpOpmi in tmpOpmiList)
                    {
                        OpmiList.Remove(tmpOpmi);
                    }
                }
            }
            finally
            {
                Utility.ProfilerStop("DistinctOfCombination");
            }
        }

        /// <summary>
        /// Operasyon - makine - kaynak eşleştirilmelerinin kartezyenlerinin bulunması ve oluşturulmasını sağlayan asıl fonksiyon
        /// </summary>
        /// <param name="pJobItem">ilgili iş</param>
        /// <param name="pOperationItem">ilgili iş</param>
        /// <param name="Machine">ilgili operasyon makinesi</param>
        /// <param name="ScheduleData">planlama datası</param>
        private List<OperationProdResourceMachineInfo> findAllProdResourceCartesians(List<List<List<ProdResourceClass>>> ListOfList, Job pJobItem, Operation pOperationItem, IMachine Machine, IScheduleData ScheduleData, DateTime StartTime, List<BaseAlgorithmException> pTmpErrorList)
        {
            // Multiplies the per-pair combination lists into full candidates. Example: pair 1
            // gives [A] and [B], pair 2 gives [C] and [D]. After pair 1 the candidates are {A} and
            // {B}; after pair 2 they are {A,C}, {A,D}, {B,C} and {B,D}. A candidate failing the
            // availability check is dropped and its error recorded. A pair with no combinations
            // empties the result, and an empty ListOfList returns an empty list.
            Utility.ProfilerStart("findAllProdResourceCartesians", false);
            try
            {
                List<OperationProdResourceMachineInfo> OprmiResult = new List<OperationProdResourceMachineInfo>();
                List<OperationProdResourceMachineInfo> tmpResult = new List<OperationProdResourceMachineInfo>();

                //(ax + by) * (DKO) = ax*(DKO) + by*(DKO)
                //ax | by | (DKO) | ...
                //each coloumn includes one '*' and algorithm must to add nulProdResource each prodres consumption plan
                //ifadenin bitiminden başlayarak Oprmi nesneler oluşturuluyor
                try
                {
                    foreach (List<List<ProdResourceClass>> list2 in ListOfList)
                    {
                        // For the first pair, the current pair's combinations start the
                        // product. Each one becomes a fresh candidate.
                        if (list2 == ListOfList[0])
                        {
                            foreach (List<ProdResourceClass> pRcItem in list2)
                            {
                                OperationProdResourceMachineInfo TmpOprmiItem = YeniOprmiOlustur(pJobItem, pOperationItem, new MachineClass(Machine, Machine.PriorityNumber), ScheduleData, StartTime, this);

                                foreach (ProdResourceClass pr in pRcItem)
                                {
                                    // Entries with the same code in one combination merge into one
                                    // item with a raised count, so [A, A] becomes A with count 2.
                                    // The entry object from the combination is the one stored in
                                    // the candidate and then updated.
                                    ProdResourceClass tmpPrClass = TmpOprmiItem.ProdResourceItems.FirstOrDefault(x => x.ProdResourceCode == pr.ProdResourceCode);
                                    if (tmpPrClass != null)
                                        tmpPrClass.SetRequiredProdResourceCount((tmpPrClass.RequiredProdResourceCount + 1),true);
                                    else
                                        TmpOprmiItem.AddToProdResourceItems(pr);

                                    // MachineItem.Priority ends as the priority of the last entry
                                    // processed. That value is the set priority number given to
                                    // PrepareCombinations, so it is the same for all entries of a
                                    // set.
                                    TmpOprmiItem.MachineItem.Priority = pr.Priority;
                                }

                                // A merged count may now exceed what the resource has available;
                                // such a candidate is not kept.
                                if(CheckAvailableProductionResourceCount(TmpOprmiItem, pTmpErrorList))
                                    OprmiResult.Add(TmpOprmiItem);
                            }
                            continue;
                        }
                        else
                        {
                            // The previous round's candidates move to tmpResult and OprmiResult is
                            // emptied. Each round then rebuilds the result as the previous
                            // candidates times this pair's combinations.
                            tmpResult.Clear();
                            foreach (OperationProdResourceMachineInfo rr in OprmiResult)
                            {
                                tmpResult.Add(rr);
                            }
                            OprmiResult.Clear();
                        }

                        foreach (OperationProdResourceMachineInfo vv in tmpResult)
                        {
                            foreach (List<ProdResourceClass> list3 in list2)
                            {
                                OperationProdResourceMachineInfo TmpOprmiItem = YeniOprmiOlustur(pJobItem, pOperationItem, new MachineClass(Machine, Machine.PriorityNumber), ScheduleData, StartTime, this);
                                // Items of the earlier candidate are copied by reference, so the
                                // new candidate starts with the same objects.
                                foreach (ProdResourceClass pr in vv.ProdResourceItems)
                                {
                                    TmpOprmiItem.AddToProdResourceItems(pr);
                                    TmpOprmiItem.MachineItem.Priority = pr.Priority;
                                }

                                foreach (ProdResourceClass pr in list3)
                                {
                                    // The items are shared with the earlier candidate and its
                                    // siblings, so a repeated code gets a new item of its own.
                                    ProdResourceClass tmpPrClass = TmpOprmiItem.ProdResourceItems.FirstOrDefault(x => x.ProdResourceCode == pr.ProdResourceCode);
                                    // Example: the earlier candidate holds A with count 1 and this
                                    // combination brings another A. The new candidate gets a fresh
                                    // A with count 2, while the earlier candidate and its other
                                    // extensions keep A with count 1.
                                    if (tmpPrClass != null)
                                        TmpOprmiItem.ProdResourceItems[TmpOprmiItem.ProdResourceItems.IndexOf(tmpPrClass)] = new ProdResourceClass(tmpPrClass.ProdResource, tmpPrClass.RequiredProdResourceCount + 1, tmpPrClass.LifetimeConsumption, tmpPrClass.Priority, tmpPrClass.SetNo, tmpPrClass.JustForSetupTime);
                                    else
                                        TmpOprmiItem.AddToProdResourceItems(pr);

                                    TmpOprmiItem.MachineItem.Priority = pr.Priority;
                                }

                                // The check runs on the merged counts, so the same resource
                                // demanded by two pairs can fail here even though each pair passed
                                // alone.
                                if (CheckAvailableProductionResourceCount(TmpOprmiItem, pTmpErrorList))
                                    OprmiResult.Add(TmpOprmiItem);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures during the product are rewrapped with the order, operation and
                    // machine codes; the outer finally still stops the profiler.
                    throw new BaseAlgorithmException(pJobItem.ProductionOrder.Number + " işemrinin " + pOperationItem.OperationItem.Code + " operasyonunun " + Machine.MachineInfo.Code + " makinesine ait kartezyenlerinin oluşturulması işleminde hata", "findAllProdResourceCartesians", ex);
                }

                return OprmiResult;
            }
            finally
            {
                Utility.ProfilerStop("findAllProdResourceCartesians");
            }
        }

        /// <summary>
        /// Stops at the first item whose required count exceeds its resource's available count,
        /// records one error for it, and returns false. Example: 2 available and A required 3 times
        /// gives false with one message.
        /// </summary>
        private bool CheckAvailableProductionResourceCount(OperationProdResourceMachineInfo newOpr, List<BaseAlgorithmException> pTmpErrorList)
        {
            bool result = true;
            foreach (ProdResourceClass prClass in newOpr.ProdResourceItems)
            {
                IProdResource tmpPr = prClass.ProdResource;
                if (tmpPr.ProductionResourceInfo.AvailableProductionResourceCount < prClass.RequiredProdResourceCount)
                {
                    result = false;

                    pTmpErrorList.Add(new BaseAlgorithmException(tmpPr.ProductionResourceInfo.Name + " kaynağının miktarı ihtiyaç miktarından azdır. Kaynak miktarı: " + tmpPr.ProductionResourceInfo.AvailableProductionResourceCount + ", İhtiyaç miktarı: " + prClass.RequiredProdResourceCount, "findAllProdResourceCartesians"));
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first scheduled candidate whose interval contains dateTime, with the start
        /// inclusive and the completion exclusive: a Compare result below 1 means StartTime &lt;=
        /// dateTime, and a result of 1 means CompletionTime &gt; dateTime. A candidate from 08:00
        /// to 10:00 is found at 08:00 and 09:59 but not at 10:00. Returns null when none matches.
        /// </summary>
        public OperationProdResourceMachineInfo GetScheduledOperationProdResourceMachineInfoAt(DateTime dateTime)
        {
            return (ScheduledOperationProdResourceMachineInfos.Where(x => DateTime.Compare(x.StartTime, dateTime) < 1 && DateTime.Compare(x.CompletionTime, dateTime) == 1)).FirstOrDefault();
        }

        /// <summary>
        /// Adds this operation's candidates for tmpMachine to the machine's candidate list. How
        /// many depends on whether the operation is fixed, whether resources are controlled, and
        /// how many resource sets apply. A null machine adds nothing.
        /// </summary>
        public void AddOperationProdResourceMachineInfoList(Job pJobItem, Operation pOperationItem, IMachine tmpMachine)
        {
            try
            {
                Utility.ProfilerStart("AddOperationProdResourceMachineInfoList", false);

                if (tmpMachine != null)
                {
                    DateTime tmpStartTime;

                    // A fixed operation starts at the time recorded for this machine's code in
                    // FixMachineStartTime; any other operation starts at the machine's current
                    // availableTime.
                    if (pOperationItem.isFixed)
                    {
                        tmpStartTime = pOperationItem.FixMachineStartTime[tmpMachine.Code];
                    }
                    else
                    {
                        tmpStartTime = availableTime;
                    }

                    // Validation runs before any candidate is built, so a misconfigured
                    // manual-assembly machine throws before the lists change.
                    ValidationForManuelAssambly(tmpMachine, pOperationItem);

                    // Resources are considered only when resource control is on and the machine is
                    // not a subcontractor. Subcontractors, and every machine when the option is
                    // off, get one resource-free candidate.
                    if (Utility.ProdResourceControl && tmpMachine.Type != TMachineType.mtSubcontractor)
                    {
                        IProdResourceSetList eprsl = GetProdResourceSetList(tmpMachine, pOperationItem.OperationItem);

                        if (eprsl != null)
                        {
                            /***********Operasyon-Makine-Kaynak aralarındaki kartezyenlerin bulunduğu fonksiyon***************/
                            if (eprsl.ProdResourceSetCount > 0)
                            {
                                // A fixed operation does not go through the cartesian step. It
                                // gets one candidate whose resources come from
                                // FixMachineProdResourceItemList for this machine, and the
                                // candidate is also recorded as fixed.
                                if (pOperationItem.isFixed)
                                {
                                    OperationProdResourceMachineInfo tmpOprmi = YeniOprmiOlustur(pJobItem, pOperationItem, new MachineClass(tmpMachine, tmpMachine.PriorityNumber), ScheduleData, pOperationItem.FixMachineStartTime[tmpMachine.Code], this);
                                    OperationProdResourceMachineInfos.Add(tmpOprmi);
                                    AddFixOperationProdResourceMachineInfoList(tmpOprmi);
                                    // Fixed entries with the same code merge into one item.
                                    // Example: two entries for A, each requiring 1, become A with
                                    // count 2. Without an entry for this machine, the candidate
                                    // keeps no resources.
                                    if (pOperationItem.FixMachineProdResourceItemList.ContainsKey(tmpMachine.Code))
                                    {
                                        foreach (ProdResourceClass pr in pOperationItem.FixMachineProdResourceItemList[tmpMachine.Code])
                                        {
                                            ProdResourceClass tmpPrClass = tmpOprmi.ProdResourceItems.FirstOrDefault(x => x.ProdResourceCode == pr.ProdResourceCode);
                                            if (tmpPrClass != null)
                                                tmpPrClass.SetRequiredProdResourceCount((tmpPrClass.RequiredProdResourceCount + pr.RequiredProdResourceCount),true);
                                            else
                                            {
                                                // Lifetime consumption and set number are looked up
                                                // in the set list only for entries added for the
                                                // first time; merged entries keep the values of the
                                                // item already present.
                                                FindLifeTimeConsumptionAndSetNo(pr, eprsl);

                                                tmpOprmi.AddToProdResourceItems(pr);
                                            }

                                            tmpOprmi.MachineItem.Priority = pr.Priority;
                                        }
                                    }
                                }
                                else
                                {
                                    // For a non-fixed operation every resource combination of
                                    // every set becomes a separate candidate, all starting at
                                    // tmpStartTime.
                                    AddToOperationProdResourceMachineInfosWithProdResources(ScheduleData, pJobItem, pOperationItem, tmpMachine, OperationProdResourceMachineInfos, tmpStartTime, eprsl);
                                }
                            }
                            else
                            {
                                // A resource set list with no sets gives one resource-free
                                // candidate, recorded as fixed when the operation is fixed.
                                OperationProdResourceMachineInfo tmpOprmi = YeniOprmiOlustur(pJobItem, pOperationItem, new MachineClass(tmpMachine, tmpMachine.PriorityNumber), ScheduleData, tmpStartTime, this);
                                OperationProdResourceMachineInfos.Add(tmpOprmi);
                                if (pOperationItem.isFixed)
                                {
                                    AddFixOperationProdResourceMachineInfoList(tmpOprmi);
                                }

                            }
                        }
                        else
                        {
                            // A null set list under resource control is treated as an error rather
                            // than as having no resources.
                            throw new BaseAlgorithmException("GetProdResourceSetList(tmpMachine, pOperationItem.OperationItem)", "AddOperationProdResourceMachineInfoList");
                        }
                    }
                    else
                    {
                        OperationProdResourceMachineInfo tmpOprmi = YeniOprmiOlustur(pJobItem, pOperationItem, new MachineClass(tmpMachine, tmpMachine.PriorityNumber), ScheduleData, tmpStartTime, this);

                        OperationProdResourceMachineInfos.Add(tmpOprmi);
                        if (pOperationItem.isFixed)
                        {
                            AddFixOperationProdResourceMachineInfoList(tmpOprmi);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is rewrapped with the machine code.
                throw new BaseAlgorithmException(tmpMachine.MachineInfo.Code + " makinesine ilişkin operasyon-makine-kaynak kartezyenlerinin oluşturulması ve  çizelgelenebilecek işler listesine eklenmesi işleminde hata", "AddOperationProdResourceMachineInfoList", ex);
            }
            finally
            {
                Utility.ProfilerStop("AddOperationProdResourceMachineInfoList");
            }
        }

        /// <summary>
        /// A manual-assembly machine needs three things: resource control switched on, a non-empty
        /// resource set list, and at least one pair that is not JustForSetupTime. Each missing
        /// requirement throws its own message. Other machine types pass without checks.
        /// </summary>
        private void ValidationForManuelAssambly(IMachine tmpMachine, Operation pOperationItem)
        {
            //Manuel Montaj için Kaynak ve Kaynak Kullanım(between Job.Operation.Machine) olmadan durma
            if (tmpMachine.Type == TMachineType.mtManuelAssembly)
            {
                if (!Utility.ProdResourceControl)
                    throw new BaseAlgorithmException(pOperationItem.OperationItem.Code + " operasyonunun çizelgelenebileceği Manuel Montaj tipi " + tmpMachine.MachineInfo.Code + " makinesinin kullanılabilmesi için Algoritma Opsiyonlarından Kaynaklar Dikkate Alınsın opsiyonu seçilmelidir", "AddOperationProdResourceMachineInfoList");

                IProdResourceSetList eprsl = GetProdResourceSetList(tmpMachine, pOperationItem.OperationItem);
                if (eprsl == null || eprsl.ProdResourceSetCount == 0)
                    throw new BaseAlgorithmException(pOperationItem.OperationItem.Code + " operasyonunun çizelgelenebileceği Manuel Montaj tipi " + tmpMachine.MachineInfo.Code + " makinesi en az bir kaynak ile eşleştirilmelidir", "AddOperationProdResourceMachineInfoList");

                bool isManuelAssemblyConditionDataExist = false;
                for (int i = 0; i < eprsl.ProdResourceSetCount; i++)
                {
                    IProdResourceSet set = eprsl.GetProdResourceSet(i);
                    if (set != null)
                    {
                        IProdResourcePairList eplpl = set.ProdResourcePairList;
                        if (eplpl != null)
                        {
                            for (int j = 0, k = eplpl.ProdResourcePairCount; j < k; j++)
                            {
                                IProdResourcePair eplp = eplpl.GetProdResourcePair(j);
                                // Pairs used only for setup time do not count; one pair covering
                                // the whole job is enough, and the search stops there.
                                if (eplp !=null && !eplp.JustForSetupTime)
                                {
                                    isManuelAssemblyConditionDataExist = true;
                                    break;
                                }
                            }
                        }
                    }
                    if(isManuelAssemblyConditionDataExist)
                        break;
                }

                if(!isManuelAssemblyConditionDataExist)
                    throw new BaseAlgorithmException(pOperationItem.OperationItem.Code + " operasyonunun çizelgelenebileceği Manuel Montaj tipi " + tmpMachine.MachineInfo.Code + " makinesi işin tamamında kullanılacak en az bir kaynak ile eşleştirilmelidir", "AddOperationProdResourceMachineInfoList");
            }
        }

        /// <summary>
        /// Copies the pair's lifetime consumption and the set's number onto pr from the first
        /// resource in the set list whose code matches. The search runs in set, pair, then resource
        /// order. With no match, pr is left unchanged.
        /// </summary>
        private void FindLifeTimeConsumptionAndSetNo(ProdResourceClass pr, IProdResourceSetList eprsl)
        {
            if (eprsl.ProdResourceSetCount > 0)
            {
                for (int i = 0; i < eprsl.ProdResourceSetCount; i++)
                {
                    IProdResourceSet set = eprsl.GetProdResourceSet(i);
                    if (set != null)
                    {
                        IProdResourcePairList eplpl = set.ProdResourcePairList;
                        if (eplpl != null)
                        {
                            for (int j = 0, k = eplpl.ProdResourcePairCount; j < k; j++)
                            {
                                IProdResourcePair eplp = eplpl.GetProdResourcePair(j);
                                if (eplp != null)
                                {
                                    IProdResourceList eprl = eplp.ProdResourceList;
                                    if (eprl != null && eprl.ProdResourceCount > 0)
                                    {
                                        for (int i1 = 0; i1 < eprl.ProdResourceCount; i1++)
                                        {
                                            if (eprl.GetProdResource(i1).ProductionResourceInfo.Code == pr.ProdResourceCode)
                                            {
                                                pr.LifetimeConsumption = eplp.LifetimeConsumption;
                                                pr.SetNo = set.SetNo;
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        public void AddFixOperationProdResourceMachineInfoList(OperationProdResourceMachineInfo pOperationProdResourceMachineInfoItem)
        {
            FixOperationProdResourceMachineInfos.Add(pOperationProdResourceMachineInfoItem);
        }

        /// <summary>
        /// Makinada schedule işleminden sonra aranılan zamana göre availableTime property userinin set edilmesi işlemi
        /// </summary>
        /// <param name="ControlTime"></param>
        internal void UpdateMachineAvailableTimeAfterSchedule(DateTime ControlTime)
        {
            // Moves availableTime to the start of the first available slot after ControlTime. If
            // no such slot exists, availableTime is left as it was and the candidates are not
            // notified. Both inner and outer failures are rewrapped, so one error can be nested
            // twice.
            try
            {
                Utility.ProfilerStart("UpdateMachineAvailableTimeAfterSchedule", false);
                IAvailableTimeList DLitem = AvailableTimeList;
                if (DLitem != null)
                {
                    IAvailableTime availableTimeItem = null;
                    try
                    {
                        // On a boiler, if an operation lies after ControlTime on this machine, the
                        // search starts instead from the start date of that operation's first
                        // schedule entry on this machine.
                        if (SampleMachine.Type == TMachineType.mtBoiler)
                        {
                            IOperation tmpOp = SampleMachine.OperationAfterTime(ControlTime);

                            if (tmpOp != null)
                            {
                                ControlTime = Utils.GetFirstScheduleInfo(tmpOp.GetMachineBasedScheduleInfoList(SampleMachine.Code), false).StartDate;
                            }
                        }

                        availableTimeItem = DLitem.GetNextAvailableTimeAfterTime(ControlTime);
                    }
                    catch (Exception ex)
                    {
                        throw new BaseAlgorithmException(SampleMachine.MachineInfo.Code + " makinesi için " + ControlTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "UpdateMachineAvailableTimeAfterSchedule", ex);
                    }

                    if (availableTimeItem != null)
                    {
                        // Only boiler machines check the found slot against jobs already planned.
                        // Other types take the slot's start directly.
                        if (SampleMachine.Type == TMachineType.mtBoiler)
                        {
                            //Burada kazanda bir farklılık var. Algoritma bitişe göre planladığı için çakışma geldiğinde çakışma önceki idi.
                            //Burada çakışma sonrası ve tekrar bizim hesapladığımız operasyon başı eski durumda kendi hesapladığımız çakışan operasyonun bitiş zamanını bulmak lazım.

                            DateTime tmpSchedulingTime = ControlTime;
                            //availableTimeItem.StartTime : çakıan işin bittiği zaman. availableTimeItem.EndTime : çakışanın bitiş zamanına kadar yeniden tanım olur.
                            //Burada ControlTime : çakışan işin bitiş zamanı

                            if (Utility.IsItInScheduledJob(SampleMachine, null, availableTimeItem.StartTime, availableTimeItem.EndTime, ref tmpSchedulingTime))
                            {// burada tmpMachine nin bitiş zamanından büyük olan ama aynı tarih olan daha önce planlanmış son bir iş arıyoruz.
                                // When the slot overlaps a job already planned on the boiler, the
                                // helper returns a later time through the ref argument and the
                                // search restarts from that time. availableTime changes only when
                                // a slot is found that neither helper reports as occupied.
                                UpdateMachineAvailableTimeAfterSchedule(tmpSchedulingTime);
                            }
                            else if (Utility.AnyScheduledJobBeetwenDatetimes(SampleMachine, null, availableTimeItem.StartTime, availableTimeItem.EndTime, ref tmpSchedulingTime))// bazı işler sıkıştırılıyor onlarda sorun yaşanıyordu
                            {
                                // The second helper covers planned jobs that lie anywhere between
                                // the slot's start and end, and restarts the search the same way.
                                UpdateMachineAvailableTimeAfterSchedule(tmpSchedulingTime);
                            }
                            else
                                availableTime = availableTimeItem.StartTime;
                        }
                        else
                            availableTime = availableTimeItem.StartTime;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgeleme sonrası makinenin uygunluk zamanının güncellenmesinde hata" , "UpdateMachineAvailableTimeAfterSchedule",ex);
            }
            finally
            {
                Utility.ProfilerStop("UpdateMachineAvailableTimeAfterSchedule");
            }
        }
        
        /// <summary>
        /// Merges pOprmi's boiler windows into the machine's list. Windows are matched only by an
        /// exactly equal start date. On a match, the operation joins that window and both windows
        /// take the later end date. Non-boiler machines are left untouched.
        /// </summary>
        public void AddBoilerStartEndDatesList(OperationProdResourceMachineInfo pOprmi)
        {
            try
            {
                Utility.ProfilerStart("AddBoilerStartEndDatesList", false);
                if (SampleMachine.Type == TMachineType.mtBoiler)// Kazanlı Makinalar
                    foreach (BoilerStartEndDate tmpMc in pOprmi.MyBoilerStartEndDateList)
                    {
                        BoilerStartEndDate tmpNode = BoilerStartEndDateList.FirstOrDefault(x => x.StartDate == tmpMc.StartDate);

                        if (tmpNode != null)
                        {
                            tmpNode.OprmiList.Add(pOprmi);

                            // Example: an existing window from 08:00 to 12:00 and a new one from
                            // 08:00 to 11:00 make the operation's own window end at 12:00. If the
                            // existing window ended at 10:00 instead, it would be extended to
                            // 11:00.
                            if (tmpNode.EndDate > tmpMc.EndDate)
                            {
                                tmpMc.EndDate = tmpNode.EndDate;
                            }
                            else if (tmpNode.EndDate < tmpMc.EndDate)
                            {
                                tmpNode.EndDate = tmpMc.EndDate;
                            }

                        }
                        else
                        {
                            // A start date not seen before creates a new window holding only this
                            // operation.
                            BoilerStartEndDateList.Add(new BoilerStartEndDate(tmpMc.StartDate, tmpMc.EndDate, pOprmi));
                        }
                    }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Kazan tipili " + SampleMachine.Description + " makinesinde planlanan son işin başlangıç - bitiş zamanlarının güncellenmesinde hata", "AddBoilerStartEndDatesList", ex);
            }
            finally
            {
                Utility.ProfilerStop("AddBoilerStartEndDatesList");
            }
        }

        /// <summary>
        /// Takes pOprmi out of every boiler window that holds it, whatever its dates, and drops a
        /// window once its Counter reaches 0. On non-boiler machines nothing happens.
        /// </summary>
        public void RemoveBoilerStartEndDatesList(OperationProdResourceMachineInfo pOprmi)
        {
            try
            {
            if (SampleMachine.Type == TMachineType.mtBoiler)// Kazanlı Makinalar
            {
                foreach (BoilerStartEndDate tmpMc in pOprmi.MyBoilerStartEndDateList)
                {
                    // ToList takes a snapshot, so windows can be removed from
                    // BoilerStartEndDateList inside the loop. After the first pass no window
                    // contains pOprmi, so later passes of the outer loop change nothing.
                    foreach (BoilerStartEndDate tmpMc2 in BoilerStartEndDateList.Where(x => x.OprmiList.Contains(pOprmi)).ToList())
                    {
                        tmpMc2.OprmiList.Remove(pOprmi);
                        // A window whose Counter is 0 after the removal is dropped, so
                        // FindNextAvailbleTimeForBoiler no longer offers it.
                        if (tmpMc2.Counter == 0)
                        {
                            BoilerStartEndDateList.Remove(tmpMc2);
                        }
                    }
                }
            }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Kazan tipili " + SampleMachine.Description + " makinesinde planlanan son işin başlangıç - bitiş zamanlarının güncellenmesinde hata", "RemoveBoilerStartEndDatesList", ex);
            }
        }
    }
}
