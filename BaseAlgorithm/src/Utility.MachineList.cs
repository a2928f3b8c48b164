/*
 * Builds the per-machine lists of operation-machine-resource entries (oprmi) that the scheduler
 * works on, checks whether their prerequisites are met, and removes entries again when building or
 * checking fails. PrepareMachineList walks every job and its unscheduled operations, and
 * CreateOrFindMachineAndPrepareOprmiList adds entries to a Machine found by code or newly created,
 * either in the returned list or in flow-shop lists kept in InlineMachineDic. It then gives each
 * operation a due date, spreading the job's spare time forward or walking back from the delivery
 * date. Failures are logged in ErrorList as warnings and the affected entries are removed through
 * the RemoveOprmiItems helpers, so one bad job or operation does not stop the whole run.
 * isPreRequirementDoneControl runs later over a list of entries and reuses results between entries
 * that share a machine, operation and resource set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Netsis.Schedule;
using System.Windows.Forms;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    public static partial class Utility
    {
        #region Tekrar kullanılan ortak fonksiyonlar
        /// <summary>
        /// Checks prerequisites for each entry that has not yet passed, or for every entry when
        /// controlAgain is true, and sets its earliest start time. An entry that throws a
        /// BaseAlgorithmWarnings takes every entry of the same production order and operation code
        /// out of the input list and its machine, and then the whole pass starts over.
        /// </summary>
        public static void isPreRequirementDoneControl(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfos, bool controlAgain = false)
        {
            try
            {
                ProfilerStart("isPreRequirementDoneControl", false);
                // Stays false while a pass ends in a warning, so the while loop repeats the pass
                // over the now smaller list until one finishes without a warning.
                bool controlDone = false;
                while (!controlDone)
                {
                    try
                    {
                        // Rebuilt on each pass, so after a restart no result from the pass that
                        // failed is reused.
                        List<OperationProdResourceMachineInfo> controlledOprmiList = new List<OperationProdResourceMachineInfo>();
                        foreach (OperationProdResourceMachineInfo oprmi in OperationProdResourceMachineInfos)
                        {

                            // On a restart, entries that already passed are skipped unless
                            // controlAgain is set, in which case every remaining entry is checked
                            // again.
                            if (!(oprmi.isPreRequirementDone) || controlAgain)
                            {
                                // A sibling is an entry already fully checked in this pass with
                                // the same machine, the same operation item and the same resources
                                // in the same order. Only entries added in the else branch below
                                // can be found here.
                                OperationProdResourceMachineInfo sibling = controlledOprmiList.FirstOrDefault(x => x.AvailableMachine == oprmi.AvailableMachine && x.OperationItem == oprmi.OperationItem && x.ProdResourceItems.SequenceEqual(oprmi.ProdResourceItems));
                                // When automatic lot-size control is not allowed by
                                // LotValuePolicy, the sibling's result is copied instead of
                                // running the costly check again.
                                if (sibling != null && !Utils.canLotSizeControlAuto(LotValuePolicy))
                                {
                                    //sibling var ise ve çoklu otomatik kontrol null ise sibling ın statüsünü alabilirsin
                                    oprmi.isPreRequirementDone = sibling.isPreRequirementDone;
                                    oprmi.MinStartTimeForPreRequirements.UpdateValue(sibling.MinStartTimeForPreRequirements.value, false);
                                    if (Utils.canLotSizeControlAuto(LotValuePolicy))
                                    {
                                        oprmi.MinStartTimeForAutoStart.UpdateValue(sibling.MinStartTimeForAutoStart.value, false);
                                    }

                                }
                                else
                                {
                                    // The first entry of each machine, operation and resource
                                    // group runs the full check and becomes the template that
                                    // later siblings copy from.
                                    oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(true, false);
                                    controlledOprmiList.Add(oprmi);
                                }

                            }

                        }
                        controlDone = true;
                    }
                    catch (BaseAlgorithmWarnings e)
                    {

                        // The matching entries are removed after the foreach has ended, so the
                        // enumeration is not disturbed. ToList takes a snapshot because the same
                        // list is changed inside the loop.
                        foreach (OperationProdResourceMachineInfo removeOprmi in OperationProdResourceMachineInfos.Where(x =>  x.Job.ProductionOrder.Number == e.ProdOrdeNumber && x.Operation.Code == e.OperationCode).ToList())
                        {
                            removeOprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(removeOprmi);
                            removeOprmi.AvailableMachine.OperationProdResourceMachineInfos.Remove(removeOprmi);
                            OperationProdResourceMachineInfos.Remove(removeOprmi);
                        }
                        // The warning is kept in ErrorList and the loop continues, since
                        // controlDone is still false.
                        ErrorList.Add(e);
                    }
                    catch (Exception ex)
                    {
                        // Any other error ends the method and is wrapped with the method name.
                        throw new BaseAlgorithmException("İşlerin ön ihtiyaçlarının karşılanıp karşılanmadığının kontrolu ve en erken başlayabileceği zamanın belirlenmesi işleminde hata", "isPreRequirementDoneControl", ex);
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including the rethrow above, so each ProfilerStart has
                // a matching stop.
                ProfilerStop("isPreRequirementDoneControl");
            }
        }

        /// <summary>
        /// Returns the machines for work centers that are not flow-shop, plus first and
        /// start-code-0 flow-shop machines. Machines that follow a non-zero flow-shop start code go
        /// only into lists inside InlineMachineDic. Jobs that fail as a whole are removed from
        /// JobList before the method returns.
        /// </summary>
        public static List<Machine> PrepareMachineList(IScheduleData ScheduleData, Dictionary<string,Job> JobList, Dictionary<string,List<Machine>> InlineMachineDic)
        {
            try
            {
                ProfilerStart("PrepareMachineList", true);
                OperationProdResourceMachineInfo availableOprmi;
                List<Machine> MachineList = new List<Machine>();
                List<Job> RemoveJobList = new List<Job>();
                // The loop goes by index over JobList.Values. Failed jobs are only collected here
                // and removed after the loop, so the collection does not change while the loop
                // reads it.
                for (int i = 0; i < JobList.Values.Count; i++)
                {
                    Job job = JobList.Values.ElementAt(i);
                    if (job != null)
                    {
                        try
                        {
                            List<Operation> OperationList = job.OperationList;
                            // successorsDuration sums the run times of operations that follow the
                            // job's last listed operation. operationDuration sums the first
                            // sibling run time of each unscheduled operation, plus
                            // successorsDuration.
                            double successorsDuration = 0;
                            double operationDuration = 0;
                            // Starts at midnight of the schedule start date and is moved forward
                            // to the latest completion time of any operation that is already
                            // scheduled.
                            DateTime scheduleTime = ScheduleData.StartDate.Date;

                            Operation operation = null;
                            for (int j = 0; j < OperationList.Count; j++)
                            {
                                operation = OperationList[j];
                                if (operation != null)
                                {
                                    try
                                    {
                                        // Entries are built only for unscheduled operations.
                                        // Scheduled ones just push scheduleTime forward in the
                                        // else branch.
                                        if (!operation.OperationItem.IsScheduled)
                                        {
                                            IMachineList macList = operation.OperationItem.MachineList;
                                            if (macList != null)
                                            {
                                                for (int k = 0; k < macList.MachineCount; k++)
                                                {
                                                    IMachine machine = macList.GetMachine(k);
                                                    if (machine != null)
                                                    {
                                                        try
                                                        {
                                                            // A fixed operation accepts only the machines in
                                                            // FixMachineCodeList. A free operation accepts every
                                                            // machine in its machine list.
                                                            if (!operation.isFixed || (operation.isFixed && operation.FixMachineCodeList.Contains(machine.Code)))
                                                            {
                                                                //Ic istasyonlarda calisan icin ayrica oprmi olusturulmuyor
                                                                IWorkCenter wc = machine.WorkCenter;
                                                                if (wc != null)
                                                                {
                                                                    if (wc.FlowShopWorkCenter)
                                                                    {
                                                                        // The first machine of a flow-shop work center goes
                                                                        // into MachineList and registers an empty list under
                                                                        // its own code, once.
                                                                        if (Utils.IsFirstMachineOfWorkCenter(machine, wc))
                                                                        {
                                                                            CreateOrFindMachineAndPrepareOprmiList(ScheduleData, MachineList, machine, job, operation);

                                                                            if (!InlineMachineDic.ContainsKey(machine.Code))
                                                                            {
                                                                                //cok direk makinesiyse bir kerelik listeye ekleniyor.
                                                                                InlineMachineDic.Add(machine.Code, new List<Machine>());
                                                                            }
                                                                        }
                                                                        else if(wc.FlowShopStartMachineCode == 0)
                                                                        { //birden fazla kez calisma-bacaya gitme islemi varsa o durumda tekrar bir ekleme islemi gerceklesmesin diye
                                                                            // Machines with start code 0 go into MachineList.
                                                                            // Their Machine objects are also kept in the
                                                                            // InlineMachineDic list keyed "I##" plus the
                                                                            // work-center code.
                                                                            CreateOrFindMachineAndPrepareOprmiList(ScheduleData, MachineList, machine, job, operation);

                                                                            if (InlineMachineDic.ContainsKey("I##" + wc.Code))
                                                                            {
                                                                                // Any earlier entry for this machine code is dropped
                                                                                // from the inline list, and the current Machine from
                                                                                // MachineList is appended. This keeps at most one
                                                                                // copy per code when the same machine is reached
                                                                                // again.
                                                                                List<Machine> muMacList = MachineList.Where(x => x.code == machine.Code).ToList();
                                                                                List<Machine> inlineMacList = InlineMachineDic["I##" + wc.Code].Where(x => x.code != machine.Code).ToList();
                                                                                inlineMacList.AddRange(muMacList);
                                                                                InlineMachineDic["I##" + wc.Code] = inlineMacList;
                                                                            }
                                                                            else
                                                                            {
                                                                                List<Machine> muMacList = MachineList.Where(x => x.code == machine.Code).ToList();
                                                                                InlineMachineDic.Add("I##" + wc.Code, muMacList);
                                                                            }

                                                                        }
                                                                        else
                                                                        {
                                                                            // Machines that follow a non-zero start code are
                                                                            // kept in a separate list keyed by that code as a
                                                                            // string. If the key equals a code registered by a
                                                                            // first machine above, this reuses that list. These
                                                                            // machines never enter MachineList.
                                                                            var intStartMacCode = wc.FlowShopStartMachineCode;
                                                                            var strStartMacCode = intStartMacCode.ToString();
                                                                            if (InlineMachineDic.ContainsKey(strStartMacCode))
                                                                            {
                                                                                var colMachine = InlineMachineDic[strStartMacCode];
                                                                                CreateOrFindMachineAndPrepareOprmiList(ScheduleData, colMachine, machine, job, operation);
                                                                            }
                                                                            else
                                                                            {
                                                                                //Cok direk calisan her bant icin ayri machine listesi olutulmasi gerekmekte
                                                                                var colMachine = new List<Machine>();

                                                                                CreateOrFindMachineAndPrepareOprmiList(ScheduleData, colMachine, machine, job, operation);

                                                                                InlineMachineDic.Add(strStartMacCode, colMachine);
                                                                            }
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // For a work center that is not flow-shop, entries
                                                                        // go straight into the shared MachineList.
                                                                        CreateOrFindMachineAndPrepareOprmiList(ScheduleData, MachineList, machine, job, operation);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Thrown inside the per-machine try, so the catch
                                                                    // below cleans up this machine's entries for this
                                                                    // operation and goes on with the next machine.
                                                                    throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin istasyon bilgisine erişimde hata", "PrepareMachineList");
                                                                }

                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            //En üstteki catch'te bu operationı unutucağından sonsuz döngüye giriyordu
                                                            Utility.RemoveOprmiItemsFromMachine(MachineList, machine.Code, operation);
                                                            // The warning carries the order number and operation
                                                            // code, so the error can be traced to this order and
                                                            // operation.
                                                            ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, operation.OperationItem.Code, job.ProductionOrder.Number + " numaralı işemrinin " + operation.OperationItem.Code + " kodlu operasyonuyla ilgili operasyon-makine-kaynak kartezyenlerinin oluşturulması ve  yapılabileceği makinelerin çizelgeleyebileği işler listesine eklenmesi işleminde hata", "PrepareMachineList", ex));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // This throw sits outside the per-machine try, so
                                                        // the operation-level catch removes this operation's
                                                        // entries from every machine in MachineList.
                                                        throw new BaseAlgorithmException("macList.GetMachine(" + k.ToString() + ") nesnesine erişilemiyor", "PrepareMachineList");
                                                    }
                                                }
                                                // The first sibling's run time stands for the whole
                                                // operation, even if other machines in
                                                // siblingOprmiList have other run times.
                                                availableOprmi = operation.siblingOprmiList.FirstOrDefault();
                                                if (availableOprmi != null)
                                                {
                                                    operationDuration += availableOprmi.RunTimeAsMilliSecond;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // scheduleTime becomes the later of itself and this
                                            // completion time. For example, midnight of day 0 and
                                            // a completion at 15:00 on day 1 give day 1 at 15:00.
                                            DateTime tarih = operation.OperationItem.CompletionTime;
                                            if(DateTime.Compare(scheduleTime,tarih) == -1 ) {
                                                scheduleTime = tarih;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Only this operation is dropped. The job's remaining
                                        // operations are still processed.
                                        RemoveOprmiItemsFromOperationOnMachines(MachineList, operation);
                                        ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, operation.OperationItem.Code, job.ProductionOrder.Number + " numaralı işemrinin " + operation.OperationItem.Code + " kodlu operasyonuyla ilgili çizelgelenebileceği makinelerin testipi işleminde hata", "PrepareMachineList", ex));
                                    }
                                }
                            }

                            //Son operasyon üzerinden sonraki operasyonların süresi
                            if(operation != null) {
                                // operation still holds the last element of OperationList here.
                                // Successors are found through GetNextOperation, not through the
                                // job's list.
                                IOperation nextOperation = operation.OperationItem.GetNextOperation();
                                while(nextOperation != null) {
                                    IMachine nMac = nextOperation.MachineList.GetMachine(0); //tek makine/makine grubu varmis gibi ilk makinenin suresini veriyorum.
                                    if(nMac!=null) {
                                        successorsDuration += Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(job.JobItem, nextOperation, nMac, job.Product, nextOperation.OperationQuantity); //ileride durum olusabilir o yüzden metodu kullanalım.
                                    }

                                    nextOperation = nextOperation.GetNextOperation();
                                    
                                }
                                // Successor time is counted in the total, but successors get no
                                // due date of their own below.
                                operationDuration += successorsDuration;                                
                            }

                            DateTime deliveryDate = job.JobItem.ProductionOrder.Clc_DeliveryDate;
                            deliveryDate = deliveryDate.Date;
                            // The window runs from scheduleTime to midnight after the delivery
                            // day. For example, a start at midnight of day 0 and delivery on day 2
                            // give 72 h; with 24 h of work the spare time is 48 h.
                            double spareTime = (deliveryDate.AddDays(1) - scheduleTime).TotalMilliseconds - operationDuration;
                            if (spareTime > 0)
                            {
                                DateTime availableStart = scheduleTime;
                                foreach (Operation dueOperation in job.OperationList)
                                {
                                    availableOprmi = dueOperation.siblingOprmiList.FirstOrDefault();
                                    if (availableOprmi != null)
                                    {
                                        if (operationDuration > 0)
                                        {
                                            // Each operation takes its run time times (1 + spare /
                                            // operationDuration). For example, two 12 h operations
                                            // with 24 h total and 48 h spare each take 36 h. From
                                            // day 0 midnight, the first ends on day 1 at 12:00 and
                                            // its due date is day 1; the second ends on day 3 at
                                            // 00:00 and its due date is day 3.
                                            availableStart = availableStart.AddMilliseconds((availableOprmi.RunTimeAsMilliSecond + (spareTime / operationDuration * availableOprmi.RunTimeAsMilliSecond)));
                                        }
                                        foreach (OperationProdResourceMachineInfo siblingOprmi in dueOperation.siblingOprmiList)
                                        {
                                            // The due date is stored through every sibling entry,
                                            // so every entry of this operation gets the same date.
                                            siblingOprmi.OperationItem.OperationalDueDate = availableStart.Date;
                                        }

                                    }
                                }

                            }
                            else
                            {
                                // With no spare time, due dates are set backwards from the
                                // delivery date instead of forwards from the start.
                                scheduleTime = job.ProductionOrder.Clc_DeliveryDate;
                                scheduleTime = scheduleTime.Date;
                                DateTime availableEnd = scheduleTime.AddDays(1);
                                // The window's end is first moved back by the run time of the
                                // successor operations, so they keep room before the end.
                                availableEnd = availableEnd.AddMilliseconds(-1 * successorsDuration);
                                // Goes from the last operation to the first. Each operation's due
                                // date is the end left over by the operation after it.
                                for (int i2 = job.OperationList.Count - 1; i2 >= 0; i2--)
                                {
                                    Operation dueOperation = job.OperationList.ElementAt(i2);
                                    availableOprmi = dueOperation.siblingOprmiList.FirstOrDefault();
                                    if (availableOprmi != null)
                                    {
                                        foreach (OperationProdResourceMachineInfo siblingOprmi in dueOperation.siblingOprmiList)
                                        {
                                            siblingOprmi.OperationItem.OperationalDueDate = availableEnd.Date;
                                        }
                                        // The next earlier operation's end is this one's start,
                                        // cut back to midnight. For example, an end at day 6 00:00
                                        // and a 10 h run give day 5 at 14:00, so the earlier
                                        // operation's due date is day 5.
                                        scheduleTime = availableEnd.AddMilliseconds(-1 * availableOprmi.RunTimeAsMilliSecond);
                                        availableEnd = scheduleTime.Date;

                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The whole job is given up. Its entries are removed from every
                            // machine in MachineList, and the job is taken out of JobList after
                            // the loop.
                            RemoveJobList.Add(job);
                            RemoveOprmiItemsFromJobOnMachines(MachineList, job);
                            ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, job.ProductionOrder.Number + " numaralı işemri ve operasyonlarıyla ilgili operasyon-makine-kaynak kartezyenlerinin oluşturulması ve  yapılabileceği makinelerin çizelgeleyebileği işler listesine eklenmesi işleminde hata", "PrepareMachineList", ex));
                        }
                    }

                }

                // Removal by GetListKey happens only after every job has been processed, so the
                // index-based loop above stays valid.
                foreach (Job rJob in RemoveJobList)
                {
                    JobList.Remove(rJob.GetListKey());
                }

                return MachineList;

            }
            catch (Exception ex)
            {
                // Errors raised outside the per-job try end the method and are wrapped with the
                // method name.
                throw new BaseAlgorithmException("Makine ve bu makineler üzerinde çizelgelenebilecek iş listelerinin oluşturulması işleminde hata", "PrepareMachineList", ex);
            }
            finally
            {
                ProfilerStop("PrepareMachineList");
            }
        }
        /// <summary>
        /// Fonksiyonun gereksinimi, öncelikle makineleri listede bulurken Code değerleri üzerinden bulmak zorundayız. Lakin bu bize m:n ilişkili Makine-Kaynak ilişkisini vermiyor,
        /// ikinci adım olarak da ilişki olmadan sadece Makine'de kaynakToplamAdeti kadar üretim yapabild,inden dolayı bu ayrımı da yapmak gerekti
        /// </summary>
        /// <param name="ScheduleData"></param>
        /// <param name="MachineList"></param>
        /// <param name="machine"></param>
        /// <param name="job"></param>
        /// <param name="operation"></param>
        private static void CreateOrFindMachineAndPrepareOprmiList(IScheduleData ScheduleData, List<Machine> MachineList, IMachine machine, Job job, Operation operation)
        {
            try
            {
                ProfilerStart("CreateOrFindMachineAndPrepareOprmiList", false);
                // Machines are matched by code only, so every operation that can run on a machine
                // adds its entries to the same Machine object in the given list.
                Machine muMachine = MachineList.FirstOrDefault(p => p.code == machine.Code);
                if (muMachine == null)
                {
                    Machine newMachine = YeniMachineOlustur(ScheduleData, machine);
                    newMachine.AddOperationProdResourceMachineInfoList(job, operation, machine);
                    MachineList.Add(newMachine);
                    // A newly created machine has its full entry list copied into the operation's
                    // siblings.
                    operation.siblingOprmiList.AddRange(newMachine.OperationProdResourceMachineInfos.ToList());
                }
                else
                {
                    muMachine.AddOperationProdResourceMachineInfoList(job, operation, machine);
                    // On an existing machine, only the entries whose OperationItem equals this
                    // operation are appended, so entries of other operations are not added.
                    operation.siblingOprmiList.AddRange(muMachine.OperationProdResourceMachineInfos.Where(x => x.OperationItem == operation).ToList());

                }

            }
            catch (Exception ex)
            {

                throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesine ilişkin operasyon-makine-kaynak kartezyenlerinin oluşturulması,  çizelgelenebilecek işler listesine eklenmesi ve operasyonun tüm kartezyenlerinin tek listeye eklenmesi işleminde hata", "CreateOrFindMachineAndPrepareOprmiList", ex);
            }
            finally
            {
                ProfilerStop("CreateOrFindMachineAndPrepareOprmiList");
            }
        }

        /// <summary>
        /// Removes the entries of every operation of the job from each machine in the given list.
        /// Lists held only in InlineMachineDic are not touched.
        /// </summary>
        public static void RemoveOprmiItemsFromJobOnMachines(List<Machine> MachineList, Job job)
        {
            foreach (Machine machine in MachineList)
            {
                foreach (Operation operation in job.OperationList)
                {
                    RemoveOprmiItemsFromMachine(MachineList, machine.code, operation);
                }
            }
        }

        /// <summary>
        /// Removes one operation's entries from every machine in the given list, one machine code
        /// at a time.
        /// </summary>
        public static void RemoveOprmiItemsFromOperationOnMachines(List<Machine> MachineList, Operation operation)
        {
            foreach (Machine machine in MachineList)
            {

                RemoveOprmiItemsFromMachine(MachineList, machine.code, operation);

            }
        }

        /// <summary>
        /// Uses the first machine with the given code. If none matches, nothing is removed.
        /// </summary>
        public static void RemoveOprmiItemsFromMachine(List<Machine> MachineList, string machineCode, Operation operation)
        {
            Machine muMachine = MachineList.FirstOrDefault(x => x.code == machineCode);
            if (muMachine != null)
            {
                // ToList takes a snapshot before entries are removed from the same collection.
                // Entries are matched by their operation.
                foreach (OperationProdResourceMachineInfo oprmi in muMachine.OperationProdResourceMachineInfos.Where(x => (x.OperationItem == operation)).ToList())
                {
                    // An entry can sit in the fixed, general and scheduled lists at once, so it is
                    // removed from all three.
                    muMachine.FixOperationProdResourceMachineInfos.Remove(oprmi);
                    muMachine.OperationProdResourceMachineInfos.Remove(oprmi);
                    muMachine.ScheduledOperationProdResourceMachineInfos.Remove(oprmi);
                }
            }
        }

        /// <summary>
        /// The single place where new Machine objects are built from schedule data and a machine,
        /// used when a code is not found in a list.
        /// </summary>
        public static Machine YeniMachineOlustur(IScheduleData ScheduleData, IMachine machine)
        {
            return new Machine(ScheduleData, machine);
        }
        #endregion
    }
}
