/*
 * Splits an operation's remaining quantity across its alternative machines and schedules each
 * share, and builds the job dictionary that scheduling starts from.
 * SplittingToAllAlternativeScheduling orders machines by when they become free and uses
 * SumAvailableMillisecondsUntil to size what each can make before the latest one is free. It
 * shares out the rest by production rate, with optional lot rounding, and recurses on the chosen
 * entries while quantity remains. The caller's usedOprmiList is read and extended across all
 * recursion levels. PrepareJobItemList builds Job objects, then pre-requirement tables, then
 * top-product links, dropping any job whose step fails and logging it to ErrorList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Netsis.Schedule;
using ScheduleDataModel;
using System.Windows.Forms;
using System.Linq.Expressions;
namespace BaseAlgorithm
 {
	public static partial class Utility
	{
		/// <summary>
		/// Returns the quantity scheduled by this call plus any recursive calls, or 0 when the
		/// dictionary is empty; any failure is rethrown wrapped in a BaseAlgorithmException. Each
		/// list in pMachineAndOprmiListDic must be non-empty, since its first entry stands for the
		/// machine.
		/// </summary>
		public static double SplittingToAllAlternativeScheduling(Dictionary<string, Job> JobList, Dictionary<string, List<OperationProdResourceMachineInfo>> pMachineAndOprmiListDic, List<OperationProdResourceMachineInfo> usedOprmiList, double remainingQuantity, bool isFixedJobScheduling, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, bool forScheduledandNotFinished)
		{
			try
			{
				double totalScheduled = 0;
				if (pMachineAndOprmiListDic.Count > 0)
				{
					double totalRate = 0;
					double remaining = remainingQuantity;
					double carryOver = 0;
					// The latest machine start becomes the cutoff: earlier machines are credited
					// with what they can make before this time.
					DateTime maxAvailableTime = pMachineAndOprmiListDic.Max((KeyValuePair<string, List<OperationProdResourceMachineInfo>> x) => x.Value.First().AvailableMachine.availableTime);
					Dictionary<List<OperationProdResourceMachineInfo>, double> machineCapacityDic = new Dictionary<List<OperationProdResourceMachineInfo>, double>();
					double totalCapacity = 0;
					// The capacity loop walks the rebuilt dictionary by index, so it relies on
					// enumeration following this earliest-first order.
					pMachineAndOprmiListDic = pMachineAndOprmiListDic.OrderBy((KeyValuePair<string, List<OperationProdResourceMachineInfo>> x) => x.Value.First().AvailableMachine.availableTime).ToDictionary((KeyValuePair<string, List<OperationProdResourceMachineInfo>> x) => x.Key, (KeyValuePair<string, List<OperationProdResourceMachineInfo>> x) => x.Value);
					for (int i = 0; i < pMachineAndOprmiListDic.Count; i++)
					{
						KeyValuePair<string, List<OperationProdResourceMachineInfo>> machineEntry = pMachineAndOprmiListDic.ElementAt(i);
						OperationProdResourceMachineInfo firstOprmi = machineEntry.Value.First();
						// A run time of zero would make the rate infinite, so it is rejected below
						// rather than divided by.
						double runTimeMs = Utils.ConvertTimeToMilliSecond(firstOprmi.MachineItem.Machine.RunTime, firstOprmi.MachineItem.Machine.RunTimeUnit);
						double rate = 0;
						if (runTimeMs > 0)
						{
							// Rate is quantity per millisecond; for example, 60 units per 1-minute
							// run gives 60 / 60000 = 0.001.
							rate = Utils.ConvertQuUnitToQuUnit1(firstOprmi.Job.Product, firstOprmi.MachineItem.Machine.ProductionQuantity, firstOprmi.MachineItem.Machine.ProductionQuantityUnit) / runTimeMs;
						}
						else
						{
							throw new BaseAlgorithmException("İşin işlem süresi 0 olarak hesaplanmıştır", "SplittingToAllAlternativeScheduling");
						}
						IAvailableTime availableTime = null;
						try
						{
							availableTime = firstOprmi.MachineItem.AvailableTimeList.GetNextAvailableTimeAfterTime(firstOprmi.MinStartTime);
						}
						catch (Exception e)
						{
							throw new BaseAlgorithmException(firstOprmi.MachineItem.Machine.MachineInfo.Code + " makinesi için " + firstOprmi.MinStartTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "SplittingToAllAlternativeScheduling", e);
						}
						if (availableTime != null)
						{
							// For example, a window from 08:00 to 10:00 with a 09:00 cutoff gives
							// 3,600,000 ms × 0.001 = 3600 units.
							double capacity = SumAvailableMillisecondsUntil(maxAvailableTime, firstOprmi.MachineItem.AvailableTimeList, availableTime) * rate;
							totalCapacity += capacity;
							machineCapacityDic.Add(machineEntry.Value, capacity);
							// Machines are added only until earlier ones can cover the whole
							// quantity; later machines take no part in this call or its recursion.
							if (Utils.CompareValue(totalCapacity, remainingQuantity) > -1)
							{
								break;
							}
						}
					}
					// Holds one chosen entry per machine, keyed by machine code, and is the input
					// of the recursive call, so later rounds only revisit these machines.
					Dictionary<string, List<OperationProdResourceMachineInfo>> nextMachineAndOprmiListDic = new Dictionary<string, List<OperationProdResourceMachineInfo>>();
					foreach (KeyValuePair<List<OperationProdResourceMachineInfo>, double> item in machineCapacityDic)
					{
						OperationProdResourceMachineInfo itemOprmi = item.Key.First();
						// Needs no zero check: every machine in machineCapacityDic already passed
						// the run-time check above.
						totalRate += Utils.ConvertQuUnitToQuUnit1(itemOprmi.Job.Product, itemOprmi.MachineItem.Machine.ProductionQuantity, itemOprmi.MachineItem.Machine.ProductionQuantityUnit) / Utils.ConvertTimeToMilliSecond(itemOprmi.MachineItem.Machine.RunTime, itemOprmi.MachineItem.Machine.RunTimeUnit);
					}
					double extraTime = 0;
					if (totalRate > 0)
					{
						// Time all chosen machines must keep running after the cutoff. For
						// example, 1000 needed, 400 capacity and a summed rate of 0.002 give
						// 300,000 ms. It is negative when capacity exceeds the need, which shrinks
						// every share.
						extraTime = (remainingQuantity - totalCapacity) / totalRate;
					}
					// UsedOpmiListHasAny gives 0 for machines already used and 1 otherwise, so the
					// ascending sort puts used machines first.
					machineCapacityDic = machineCapacityDic.OrderBy((KeyValuePair<List<OperationProdResourceMachineInfo>, double> x) => UsedOpmiListHasAny(x.Key.First(), usedOprmiList)).ToDictionary((KeyValuePair<List<OperationProdResourceMachineInfo>, double> x) => x.Key, (KeyValuePair<List<OperationProdResourceMachineInfo>, double> x) => x.Value);
					for (int j = 0; j < machineCapacityDic.Count; j++)
					{
						KeyValuePair<List<OperationProdResourceMachineInfo>, double> capacityEntry = machineCapacityDic.ElementAt(j);
						// Picks the entry whose production resources best match this machine's
						// started-and-unfinished record; the stable sorts break ties by earliest
						// MinStartTime.
						OperationProdResourceMachineInfo oprmi = capacityEntry.Key.OrderBy((OperationProdResourceMachineInfo x) => x.MinStartTime).OrderByDescending((OperationProdResourceMachineInfo x) => ProductionResourceControl(x, x.OperationItem.UakInfoList.Where((StartedAndNotFinishedUakRecord z) => z.UakMachineCode == x.MachineItem.Machine.Code).Select((StartedAndNotFinishedUakRecord z) => z.UakProdResourceUsageCodeList).FirstOrDefault())).First();
						List<OperationProdResourceMachineInfo> singleList = new List<OperationProdResourceMachineInfo>();
						singleList.Add(oprmi);
						nextMachineAndOprmiListDic.Add(oprmi.MachineItem.Machine.Code, singleList);
						// Without a lot policy, or when what is left fits in one lot, the else
						// branch gives the whole remaining quantity to the first machine reached.
						if (LotValuePolicy != ELotValuePolicy.lvDisable && Utils.CompareValue(remaining, oprmi.QuantityToNextOperation) == 1)
						{
							// The share is capacity before the cutoff plus this machine's rate
							// times extraTime. Summed over all machines this equals
							// remainingQuantity before rounding, since totalCapacity + extraTime ×
							// totalRate = remainingQuantity.
							oprmi.ProductionOperationQuantity = capacityEntry.Value + extraTime * Utils.ConvertQuUnitToQuUnit1(oprmi.Job.Product, oprmi.MachineItem.Machine.ProductionQuantity, oprmi.MachineItem.Machine.ProductionQuantityUnit) / Utils.ConvertTimeToMilliSecond(oprmi.MachineItem.Machine.RunTime, oprmi.MachineItem.Machine.RunTimeUnit);
							// Adds the quantity cut from the previous machine when its share was
							// rounded down.
							oprmi.ProductionOperationQuantity += carryOver;
							carryOver = 0;
							// The last machine always takes whatever is left, so no quantity is
							// lost to rounding.
							if (Utils.CompareValue(oprmi.ProductionOperationQuantity, remaining) == 1 || j == machineCapacityDic.Count - 1)
							{
								oprmi.ProductionOperationQuantity = remaining;
							}
							else
							{
								// For example, with lot 100, a share of 470 leaves 70, which is
								// over half a lot, so it rounds up to 500. A share of 430 leaves
								// 30, so it rounds down to 400 and carries 30 forward.
								double remainder = oprmi.ProductionOperationQuantity % oprmi.QuantityToNextOperation;
								if (Utils.CompareValue(remainder, 0) == 1)
								{
									if (Utils.CompareValue(remainder, oprmi.QuantityToNextOperation / 2) == 1)
									{
										double addition = Math.Min(remaining, oprmi.QuantityToNextOperation - remainder);
										oprmi.ProductionOperationQuantity += addition;
										if (Utils.CompareValue(oprmi.ProductionOperationQuantity, remaining) == 1 || j == machineCapacityDic.Count - 1)
										{
											oprmi.ProductionOperationQuantity = remaining;
										}
									}
									else
									{
										// The amount cut off moves to carryOver and is added to
										// the next machine's share.
										double reduced = Math.Min(remaining, oprmi.ProductionOperationQuantity - remainder);
										carryOver = oprmi.ProductionOperationQuantity - reduced;
										oprmi.ProductionOperationQuantity = reduced;
										if (j == machineCapacityDic.Count - 1)
										{
											oprmi.ProductionOperationQuantity = remaining;
										}
									}
								}
							}
						}
						else
						{
							oprmi.ProductionOperationQuantity = remaining;
						}
						// A negative extraTime can push a share to zero or below; such machines
						// are skipped.
						if (Utils.CompareValue(oprmi.ProductionOperationQuantity, 0) != 1)
						{
							continue;
						}
						bool hasUakRecord = forScheduledandNotFinished && oprmi.OperationItem.UakInfoList.Any((StartedAndNotFinishedUakRecord x) => x.UakMachineCode == oprmi.MachineItem.Machine.Code);
						// For entries already used, or holding a started-and-unfinished record on
						// this machine, the setup-time control state is cached before preparation
						// and restored after it.
						if (usedOprmiList.Contains(oprmi) | hasUakRecord)
						{
							CacheSetuptimeControl();
						}
						oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes();
						oprmi.PrepareProperties();
						if (usedOprmiList.Contains(oprmi) | hasUakRecord)
						{
							ResetSetuptimeControlFromCache();
						}
						// When this machine is not yet used, the share is merged into the first
						// used entry that completes by the time this one would start. That entry
						// is unscheduled, its quantity is returned to remaining, and it is
						// re-prepared to carry both amounts.
						if (!usedOprmiList.Any((OperationProdResourceMachineInfo x) => x.MachineItem == oprmi.MachineItem))
						{
							OperationProdResourceMachineInfo earlierOprmi = usedOprmiList.FirstOrDefault((OperationProdResourceMachineInfo x) => x.CompletionTime <= oprmi.StartTimeWithOutSetupTime);
							if (earlierOprmi != null)
							{
								double scheduledQuantity = earlierOprmi.ScheduledQuantity;
								earlierOprmi.UnSchedule(true);
								earlierOprmi.AfterUnSchedule(MachineList);
								remaining += scheduledQuantity;
								earlierOprmi.ProductionOperationQuantity = scheduledQuantity + oprmi.ProductionOperationQuantity;
								// Re-prepares the dropped entry against its scheduled available
								// times before control switches to the merged entry.
								oprmi.PrepareProperties(useScheduledAvailableTimes: true);
								oprmi = earlierOprmi;
								hasUakRecord = forScheduledandNotFinished && oprmi.OperationItem.UakInfoList.Any((StartedAndNotFinishedUakRecord x) => x.UakMachineCode == oprmi.MachineItem.Machine.Code);
								if (hasUakRecord)
								{
									CacheSetuptimeControl();
								}
								oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes();
								oprmi.PrepareProperties();
								if (hasUakRecord)
								{
									ResetSetuptimeControlFromCache();
								}
							}
						}
						else
						{
							// The machine is already used: if its next free window after the last
							// scheduled item starts before this entry would, the existing entry is
							// unscheduled and enlarged instead.
							OperationProdResourceMachineInfo sameMachineOprmi = usedOprmiList.FirstOrDefault((OperationProdResourceMachineInfo x) => x.MachineItem == oprmi.MachineItem);
							IAvailableTime nextAvailableTime = (sameMachineOprmi != null) ? sameMachineOprmi.MachineItem.AvailableTimeList.GetNextAvailableTimeAfterTime(sameMachineOprmi.ScheduledAvailableTimeItems.Last().EndTime) : null;
							if (nextAvailableTime != null && nextAvailableTime.StartTime.CompareTo(oprmi.StartTime) < 0)
							{
								double sameMachineScheduledQuantity = sameMachineOprmi.ScheduledQuantity;
								sameMachineOprmi.UnSchedule(true);
								sameMachineOprmi.AfterUnSchedule(MachineList);
								remaining += sameMachineScheduledQuantity;
								sameMachineOprmi.ProductionOperationQuantity = sameMachineScheduledQuantity + oprmi.ProductionOperationQuantity;
								oprmi.PrepareProperties(useScheduledAvailableTimes: true);
								oprmi = sameMachineOprmi;
								hasUakRecord = forScheduledandNotFinished && oprmi.OperationItem.UakInfoList.Any((StartedAndNotFinishedUakRecord x) => x.UakMachineCode == oprmi.MachineItem.Machine.Code);
								if (hasUakRecord)
								{
									CacheSetuptimeControl();
								}
								oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes();
								oprmi.PrepareProperties();
								if (hasUakRecord)
								{
									ResetSetuptimeControlFromCache();
								}
							}
						}
						List<OperationProdResourceMachineInfo> scheduleList;
						if (isFixedJobScheduling)
						{
							scheduleList = new List<OperationProdResourceMachineInfo>();
							scheduleList.Add(oprmi);
						}
						else
						{
							// In non-fixed scheduling, other job operations that must be produced
							// simultaneously are scheduled together with this entry.
							scheduleList = oprmi.PrepareSimmultaneouslyProductJobOperationList(oprmi.AvailableMachine.OperationProdResourceMachineInfos);
						}
						oprmi.AvailableMachine.ScheduleOperationProdResourceMachineInfoItem(scheduleList);
						AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, oprmi.AvailableMachine, scheduleList, forScheduledandNotFinished, isFixedJobScheduling);
						if (isFixedJobScheduling)
						{
							// In fixed scheduling the entry is taken off the machine's fixed list
							// once placed, so it is not scheduled again.
							oprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(oprmi);
						}
						// Merged entries subtract their combined quantity here, offsetting the
						// amount added back to remaining when they were unscheduled.
						remaining -= oprmi.ProductionOperationQuantity;
						if (!usedOprmiList.Contains(oprmi))
						{
							usedOprmiList.Add(oprmi);
						}
						if (Utils.CompareValue(remaining, 0.0) == 0)
						{
							break;
						}
					}
					// Net quantity placed: for example, 1000 requested with 250 left gives 750.
					totalScheduled = remainingQuantity - remaining;
					if (Utils.CompareValue(remaining, 0.0) == 1)
					{
						// Leftover quantity, such as from skipped shares, is retried on the same
						// chosen entries with the reduced amount.
						totalScheduled += SplittingToAllAlternativeScheduling(JobList, nextMachineAndOprmiListDic, usedOprmiList, remaining, isFixedJobScheduling, MachineList, PassiveMachineAndNewAvailabledatetimeDic, forScheduledandNotFinished);
					}
				}
				return totalScheduled;
			}
			catch (Exception ex)
			{
				// Names the production order and operation from the first entry when one exists,
				// otherwise a generic message.
				if (pMachineAndOprmiListDic.Count > 0 && pMachineAndOprmiListDic.First().Value.Count > 0)
				{
					OperationProdResourceMachineInfo failedOprmi = pMachineAndOprmiListDic.Values.First().First();
					throw new BaseAlgorithmException("Çizelgelenecek olarak seçilen " + failedOprmi.Job.ProductionOrder.Number + " işemri numaralı işin " + failedOprmi.Operation.Code + " kodlu operasyonunun tamamına dağıt opsiyonu ile yapılabileceği alternatif makinelerine çizelgelenmesi sırasında hata", "SplittingToAllAlternativeScheduling", ex);
				}
				throw new BaseAlgorithmException("Çizelgelenecek olarak seçilen işin tamamına dağıt opsiyonu ile yapılabileceği alternatif makinelerine çizelgelenmesi sırasında hata", "SplittingToAllAlternativeScheduling", ex);
			}
		}

		/// <summary>
		/// Returns a sort key rather than a boolean: 0 when a used entry shares the machine, 1 when
		/// none does.
		/// </summary>
		private static int UsedOpmiListHasAny(OperationProdResourceMachineInfo OperationProdResourceMachineInfo, List<OperationProdResourceMachineInfo> usedOprmiList)
		{
			if (!usedOprmiList.Any((OperationProdResourceMachineInfo x) => x.MachineItem == OperationProdResourceMachineInfo.MachineItem))
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Sums free milliseconds from pAvt up to the cutoff, one window per recursion. For
		/// example, windows 08–10 and 11–13 with a 12:00 cutoff give 2 h + 1 h. A window starting
		/// at or after the cutoff adds nothing.
		/// </summary>
		private static double SumAvailableMillisecondsUntil(DateTime pMaxStartDateofAlternativeMachines, IAvailableTimeList pAvailableTimeList, IAvailableTime pAvt)
		{
			double totalMilliseconds = 0;
			if (pAvt.EndTime >= pMaxStartDateofAlternativeMachines)
			{
				if (pAvt.StartTime < pMaxStartDateofAlternativeMachines)
				{
					totalMilliseconds += (pMaxStartDateofAlternativeMachines - pAvt.StartTime).TotalMilliseconds;
				}
				return totalMilliseconds;
			}
			totalMilliseconds += (pAvt.EndTime - pAvt.StartTime).TotalMilliseconds;
			try
			{
				pAvt = pAvailableTimeList.GetNextAvailableTimeAfterTime(pAvt.EndTime);
			}
			catch (Exception e)
			{
				throw new BaseAlgorithmException("Makine için " + pAvt.EndTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "SumAvailableMillisecondsUntil", e);
			}
			if (pAvt != null)
			{
				// Recursion ends when a window reaches the cutoff or no later window exists.
				totalMilliseconds += SumAvailableMillisecondsUntil(pMaxStartDateofAlternativeMachines, pAvailableTimeList, pAvt);
			}
			return totalMilliseconds;
		}

		/// <summary>
		/// Counts how many resource usage codes from a started-and-unfinished record this entry's
		/// production resources also contain; a null list counts 0, and a repeated code counts each
		/// time.
		/// </summary>
		private static int ProductionResourceControl(OperationProdResourceMachineInfo oprmi, List<string> iProdResourceUsageCodeList)
		{
			int matchCount = 0;
			if (iProdResourceUsageCodeList != null)
			{
				foreach (string pruCode in iProdResourceUsageCodeList)
				{
					if (oprmi.ProdResourceItems.Exists((ProdResourceClass x) => x.ProdResourceCode == pruCode))
					{
						matchCount++;
					}
				}
			}
			return matchCount;
		}

		/// <summary>
		/// Order matters: pre-requirement tables need the complete job dictionary, and top-product
		/// links are made only among jobs that survived. Profiling is stopped even on failure.
		/// </summary>
		public static Dictionary<string, Job> PrepareJobItemList(this IScheduleData ScheduleData)
		{
			Dictionary<string, Job> dictionary = new Dictionary<string, Job>();
			try
			{
				ProfilerStart("PrepareJobItemList", true);
				Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>> editedJobDic = new Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>>();
				// Collects edited operations per job so that PrepareJobList can apply them as each
				// Job is built.
				PrepareEditedJobDic(ScheduleData, editedJobDic);
				PrepareJobList(ScheduleData, dictionary, editedJobDic);
				PrepareJobsPreRequirementList(dictionary);
				PrepareJobsTopProductJob(dictionary);
				return dictionary;
			}
			catch (Exception e)
			{
				throw new BaseAlgorithmException("Çizelgelenecek iş ve operasyonlar ile işlerin ön ihtiyaç listelerinin hazırlanması işleminde hata", "PrepareJobItemList", e);
			}
			finally
			{
				ProfilerStop("PrepareJobItemList");
			}
		}

		/// <summary>
		/// Links every job whose top item's production order matches this job's production order
		/// back to this job, comparing every pair of jobs.
		/// </summary>
		private static void PrepareJobsTopProductJob(Dictionary<string, Job> JobList)
		{
			List<Job> failedJobs = new List<Job>();
			foreach (Job tmpJob in JobList.Values)
			{
				try
				{
					foreach (Job item in (from x in JobList.Values
						where x.JobItem.Top != null && x.JobItem.Top.ProductionOrder == tmpJob.ProductionOrder
						select x).ToList())
					{
						item.TopProductJob = tmpJob;
					}
				}
				catch (Exception e)
				{
					failedJobs.Add(tmpJob);
					ErrorList.Add(new BaseAlgorithmWarnings(tmpJob.ProductionOrder.Number, tmpJob.ProductionOrder.Number + " işemri numralı işin tepemamulune ait işemrini bulma işleminde hata alındığından çizelgelenecek işler listesinden çıkarıldı", "PrepareJobsTopProductJob", e));
				}
			}
			// Failed jobs are removed after the loop, since removing from a dictionary while
			// enumerating its Values would throw.
			foreach (Job failedJob in failedJobs)
			{
				JobList.Remove(failedJob.GetListKey());
			}
		}

		/// <summary>
		/// Each job is handled independently; one failure drops only that job and logs a warning.
		/// </summary>
		private static void PrepareJobsPreRequirementList(Dictionary<string, Job> JobList)
		{
			List<Job> failedJobs = new List<Job>();
			foreach (Job job in JobList.Values)
			{
				try
				{
					job.PreparePreRequirementList();
					job.ArrangePreReqHashTables();
				}
				catch (Exception e)
				{
					failedJobs.Add(job);
					ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, job.ProductionOrder.Number + " işemri numralı iş ile ilgili ön ihtiyaç nesnelerinin oluşturulması işleminde hata alındığından çizelgelenecek işler listesinden çıkarıldı", "PrepareJobsPreRequirementList", e));
				}
			}
			foreach (Job failedJob in failedJobs)
			{
				JobList.Remove(failedJob.GetListKey());
			}
		}

		/// <summary>
		/// Builds one Job per index of ScheduleData.JobList, keyed by GetListKey, and applies
		/// edited operations relative to the schedule start date.
		/// </summary>
		private static void PrepareJobList(IScheduleData ScheduleData, Dictionary<string, Job> JobList, Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>> editedJobDic)
		{
			try
			{
				IJobList jobList = ScheduleData.JobList;
				if (jobList != null)
				{
					Job job = null;
					int jobCount = jobList.JobCount;
					for (int i = 0; i < jobCount; i++)
					{
						try
						{
							// Reset each pass so the catch block never acts on the previous
							// index's job.
							job = null;
							IJob jobInterface = jobList.GetJob(i);
							if (jobInterface != null)
							{
								job = new Job(jobInterface);
								JobList.Add(job.GetListKey(), job);
								job.FixEditedJobOperations(editedJobDic, ScheduleData.StartDate);
								continue;
							}
							// A null job is reported through the same catch as other failures,
							// with the index in the message.
							throw new BaseAlgorithmException("JobListInterface.GetJob(" + i.ToString() + ") nesnesine erişilemiyor", "PrepareJobList", new NullReferenceException("IJob"));
						}
						catch (Exception e)
						{
							// If a Job was built and its key is in the dictionary, the entry under
							// that key is removed and logged by production order number; otherwise
							// only the index is logged.
							if (job != null && JobList.ContainsKey(job.GetListKey()))
							{
								JobList.Remove(job.GetListKey());
								ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, job.ProductionOrder.Number + " işemri numralı işe ait Job nesnesi oluşturma işleminde hata alındığından çizelgelenecek işler listesinden çıkarıldı", "PrepareJobList", e));
								continue;
							}
							ErrorList.Add(new BaseAlgorithmWarnings("Job nesnesi oluşturma işleminde hata ( JobListInterface.GetJob(" + i.ToString() + "))", "PrepareJobList", e));
						}
					}
				}
				else
				{
					// A missing job list fails the whole preparation, unlike per-job failures,
					// which only log a warning.
					throw new BaseAlgorithmException("ScheduleData.JobList nesnesine erişilemiyor", "PrepareJobList", new NullReferenceException("ScheduleData.JobList"));
				}
			}
			catch (Exception ex)
			{
				throw new BaseAlgorithmException("Çizelgelenecek iş ve operasyonların hazırlanması işleminde hata", "PrepareJobList", ex);
			}
		}
	}
}
