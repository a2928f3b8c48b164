/*
 * Places one operation on its machine and returns the time slots it would take, by one of three
 * paths: a subcontractor path that takes slice lengths from departure logistics, a manual-assembly
 * path that first picks the machine's ProcessorCount and resource counts, and a boiler path that
 * re-plans when the following operation's setup grows. Each path splits the operation quantity
 * into slices, sized by prerequisite candidates when candidateUsage is true and otherwise by the
 * whole quantity. Each slice is fitted into windows shared by the machine and its production
 * resources. FindUsedCandidateJobUsages and AddCandidateJobUsageToListAndFindMainAvtItem record
 * which candidate covers a slice on that slice's first slot and link the other slots to it. The
 * subcontractor and boiler paths clear their temporary Used and UsedQuantity marks before
 * returning, so usage is kept only in the slots' usedCandidates lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Netsis.Schedule;
using ScheduleDataModel;

namespace BaseAlgorithm
{
	public partial class OperationProdResourceMachineInfo
	{
		#region FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor
		/// <summary>
		/// Starts at the machine's first window after MinStartTime and places the quantity slice by
		/// slice. dtFirst is passed by reference into the intersect calls and is then moved to the
		/// next machine window for the following slice. Throws when the machine has no
		/// available-time list, no window, or no window shared with its resources.
		/// </summary>
		List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
		{
			try
			{
				IMachine machine = this.MachineItem.Machine;
				IJob job = this.Job.JobItem;
				IOperation opr = this.Operation;
				IProduct product = this.Job.Product;

				DateTime dtFirst = MinStartTime;

				//Operasyonun hareket için müsait olduğu en erken zamanı bulalım
				List<AvailableTimeClass> AvailableTimeItems = new List<AvailableTimeClass>();
				List<CandidateUsageClass> UsedCandidateJobList = new List<CandidateUsageClass>();
				// Filled by GetProducibleQuantityOfLotValuesAndPrepareDic with the candidates each
				// prerequisite draws from; it stays empty when candidateUsage is false.
				Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqNearestCanjobUsageItemListDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();

				IAvailableTimeList availableTimes = machine.AvailableTimes;
				if (availableTimes != null)
				{
					IAvailableTime newAvailableTime = null;
					try
					{
						newAvailableTime = availableTimes.GetNextAvailableTimeAfterTime(dtFirst);
					}
					catch (Exception ex)
					{
						throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesi için " + dtFirst.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex);
					}

					if (newAvailableTime != null)
					{
						dtFirst = newAvailableTime.StartTime;

						// Remaining quantity; the loop ends when Utils.CompareValue reports it
						// equal to zero.
						double pOprQuantityLeft = this.ProductionOperationQuantity;

						while (Utils.CompareValue(pOprQuantityLeft, 0) != 0)
						{
							double procQuantity = 0;

							// The slice is either the candidate-limited quantity or the whole
							// operation quantity, then clamped to what is left: with 40 left and
							// lots allowing 100 the slice is 40, and with lots allowing 25 it is
							// 25 and the loop runs again.
							if (candidateUsage)
							{
								//Adayların kullanılabilecekleri miktarları buluyorum
								procQuantity = GetProducibleQuantityOfLotValuesAndPrepareDic(opr, machine, preReqCandidaJobUsageDic_, ref dtFirst, preReqNearestCanjobUsageItemListDic);
							}
							else
							{
								procQuantity = ProductionOperationQuantity;
							}

							//Hesapladığım yerleştirilebilir miktar değeri planlamak istediğimden fazla mı?
							procQuantity = pOprQuantityLeft < procQuantity ? pOprQuantityLeft : procQuantity;

							List<AvailableTimeClass> availableTimeList;

							// With infinite capacity and zero run time, the duration comes from
							// the next departure logistic and not from run time. If no logistic is
							// found, BaseAlgorithmException is thrown.
							if ((machine.InfinityCapacity) && (machine.RunTime == 0))
							{
								//Başlangıç zamanı ve gidiş lojistiği bulunuyor
								ISubcontractorLogisticList tmpSLL = Utility.NextDepartureSubContractorLogisticAfterTime(this.MachineItem.Machine, dtFirst).ReverseSubcontractorLogisticList;
								// Only the first entry of the reverse list is used; the date it
								// gives after dtFirst becomes the slice's fixed end, so the slot
								// length does not depend on the quantity.
								if (tmpSLL.SubcontractorLogisticCount > 0)
								{
									DateTime dtEndTime = Utility.GetDateFromSubContractorLogisticAfterTime(tmpSLL.GetSubcontractorLogistic(0), dtFirst);
									availableTimeList = IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithEndTime(ref dtFirst, dtEndTime, procQuantity, TScheduleInfoType.sitSchedule);

									//Aktif operasyonunkine ihtiyaç duyacağı ön ihtiyaçların tüketimlerini hesapla ve aday ön ihtiyaç sınıflarına işle
									if (availableTimeList != null)
									{
										// Charges this slice's quantity to the nearest candidates
										// and records it on the new slots; this runs only after
										// the intersection returned slots.
										FindUsedCandidateJobUsages(opr, preReqNearestCanjobUsageItemListDic, procQuantity, UsedCandidateJobList, availableTimeList);

										pOprQuantityLeft -= procQuantity;

										AvailableTimeItems.AddRange(availableTimeList);
										try
										{
											// This lookup runs after every slice, the last one
											// included, and a missing window raises the exception
											// below.
											newAvailableTime = availableTimes.GetNextAvailableTimeAfterTime(dtFirst);
										}
										catch (Exception ex)
										{
											throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesi için " + dtFirst.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex);
										}

										if (newAvailableTime != null)
										{
											dtFirst = newAvailableTime.StartTime;
										}
										else
										{
											throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
										}
									}
									else
									{
										throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
									}
								}
								else
								{
									throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
								}
							}
							else
							{
								// Slice run time in milliseconds; a zero result takes the else
								// branch, which deducts the slice without creating slots.
								double dbNeededDur = Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(job, opr, machine, product, procQuantity);

								//10 Nisan 2012 tarih itibariyle planlanacak miktar 0 olarak çıkabiliyor. BU sebepten dolayı 
								//bir hata yaptıracağı için miktarı artakalanlar toplamına atıyorum ve çıkıyorum
								if (Utils.CompareValue(dbNeededDur, 0) == 1)
								{
									availableTimeList = IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithRunTime(dbNeededDur, procQuantity, ref dtFirst, TScheduleInfoType.sitSchedule);

									//Aktif operasyonunkine ihtiyaç duyacağı ön ihtiyaçların tüketimlerini hesapla ve aday ön ihtiyaç sınıflarına işle
									if (availableTimeList != null)
									{
										FindUsedCandidateJobUsages(opr, preReqNearestCanjobUsageItemListDic, procQuantity, UsedCandidateJobList, availableTimeList);

										pOprQuantityLeft -= procQuantity;

										AvailableTimeItems.AddRange(availableTimeList);
										try
										{
											newAvailableTime = availableTimes.GetNextAvailableTimeAfterTime(dtFirst);
										}
										catch (Exception ex)
										{
											throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesi için " + dtFirst.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex);
										}

										if (newAvailableTime != null)
										{
											dtFirst = newAvailableTime.StartTime;
										}
										else
										{
											throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
										}
									}
									else
									{
										throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
									}
								}
								else
								{
									// A slice with no run time counts as produced, gets no slot,
									// and leaves dtFirst where it was.
									pOprQuantityLeft -= procQuantity;
								}
							}
						}

						//Sonuç olarak aktif operasyonda Aday ön ihtiyaç denilen kullanılan ön ihtiyaçların kullanılan bandajlarını silmeye yarayan değerleri sıfırlıyorum
						foreach (CandidateUsageClass tmpItem in UsedCandidateJobList)
						{
							// Fully consumed candidates lose their marks; this placement's usage
							// stays recorded in the slots' usedCandidates lists.
							tmpItem.Used = false;
							tmpItem.UsedQuantity = 0;
						}
						foreach (KeyValuePair<PreRequirementInfo, List<CandidateUsageClass>> keys in preReqNearestCanjobUsageItemListDic)
						{
							foreach (CandidateUsageClass tmpItem2 in keys.Value)
							{
								// Partially consumed candidates never had Used set, so a positive
								// UsedQuantity is what identifies them here.
								if (!tmpItem2.Used && tmpItem2.UsedQuantity > 0)
								{
									tmpItem2.Used = false;
									tmpItem2.UsedQuantity = 0;
								}
							}
						}

						return AvailableTimeItems;
					}
					// Reached when the machine has no window after MinStartTime.
					throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
				}
				// Reached when the machine has no available-time list at all.
				throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin uygun zamanlar listesinin bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
			}
			catch (Exception ex)
			{
				// Every exception from the body is rewrapped here, including the
				// BaseAlgorithmExceptions thrown above; the message only shows whether candidate
				// selection was part of the work.
				if (candidateUsage)
					throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex);
				else
					throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex);

			}
		}
		#endregion

		#region FindCandidateJobUsageAndAvailableTimesForManuelAssembly
		/// <summary>
		/// Starts the manual-assembly search with no floor on the processor count and no earlier
		/// slots, so the inner method always runs a slot search on this first call.
		/// </summary>
		List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForManuelAssembly(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
		{
			try
			{
				return FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner(candidateUsage, preReqCandidaJobUsageDic_,
					0, null);
			}
			catch (Exception ex)
			{
				if (candidateUsage)
					throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForManuelAssembly", ex);
				else
					throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForManuelAssembly", ex);
			}
		}

		/// <summary>
		/// Picks the machine's ProcessorCount and scales resource needs by it, then places the
		/// operation with the single-machine search. If the last slot ends after the delivery
		/// limit, the method moves the start later and calls itself, passing the count it used and
		/// the slots it found. pOldMachineProcessorCount acts as a floor, so a lower new count is
		/// not applied to the machine.
		/// </summary>
		List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_, 
			double pOldMachineProcessorCount, List<AvailableTimeClass> pAvtList)
		{
			try
			{
				bool needFindAvt = false;

				if (!this.ManuelAssemblyProcessorCountFixed)
				{
					double dbMaxProcessorCountOfMachine = 1;
					double nMachProcessorCount = 1;

					// The capacity share available at MinStartTime caps the count:
					// MaxProdResourceCount 10 at 75 percent gives floor(7.5) = 7. Without a common
					// window the cap stays at 1.
					AvailableTimeClass avcTmp = IntersectAvailableTimeOfMachineAndProdResources(this.MinStartTime, TScheduleInfoType.sitSchedule);

				
					if (avcTmp != null)
					{
						dbMaxProcessorCountOfMachine = Math.Max(1, Math.Floor(MachineItem.Machine.MaxProdResourceCount * (avcTmp.Percentage / 100)));
					}

					// The delivery limit is the start of the day after the delivery date, so the
					// whole delivery day counts. A start that is already past the limit asks for
					// the machine maximum.
					if (this.MinStartTime > this.Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1))
					{
						nMachProcessorCount = this.MachineItem.Machine.MaxProdResourceCount;
					}
					else
					{
						// Otherwise the demand is the processor time needed over the working time
						// left, rounded up. For example, 10 hours of run time at ProcessorCount 2
						// against 6 working hours gives ceil(20 / 6) = 4, which is then capped at
						// MaxProdResourceCount. With zero working time the demand stays at 1.
						double tmpTotalWorkingTime = this.MachineItem.GetTotalWorkingTimeBetweenDates(this.MinStartTime, this.Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1));
						if (tmpTotalWorkingTime > 0)
						{
							nMachProcessorCount = Math.Ceiling(this.RunTimeAsMilliSecond * this.MachineItem.Machine.ProcessorCount / tmpTotalWorkingTime);
						}

						nMachProcessorCount = Math.Min(this.MachineItem.Machine.MaxProdResourceCount, nMachProcessorCount);
					}

					// The count is the smaller of the cap and the demand, raised to
					// MinProdResourceCount when it falls below it; that raise can lift it above
					// the cap.
					dbMaxProcessorCountOfMachine = Math.Min(dbMaxProcessorCountOfMachine, nMachProcessorCount);
					dbMaxProcessorCountOfMachine = Math.Max(dbMaxProcessorCountOfMachine, MachineItem.Machine.MinProdResourceCount);

					foreach (ProdResourceClass item in this.ProdResourceItems)
					{
						if (!item.JustForSetupTime)
						{
							// The per-item count is reset to its base value first, because it is
							// multiplied by the worker count below. Without the reset, repeated
							// recursion would compound the multiplication.
							item.ResetRequiredProdResourceCount();

							// Units of this resource available from MinStartTime to the delivery
							// limit, or to the schedule end when the start is already past the
							// limit.
							double nManRsrc = 0;
							if (this.MinStartTime > this.Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1))
							{
								nManRsrc = item.ProdResource.HowManyAvailableBetween(MinStartTime, this.ScheduleData.EndDate);
							}
							else
							{
								nManRsrc = item.ProdResource.HowManyAvailableBetween(MinStartTime, this.Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1));
							}

							// When the resource cannot cover its per-processor need times the
							// count, the count drops to what it can cover. For example, need 2, 9
							// available and a count of 5 gives 10 > 9, so the count becomes
							// floor(9 / 2) = 4. Later resources are checked against the reduced
							// count.
							if ((item.RequiredProdResourceCount * dbMaxProcessorCountOfMachine) > nManRsrc)
							{
								double tmpRsrc = Math.Floor(nManRsrc / item.RequiredProdResourceCount);
								if (tmpRsrc < MachineItem.Machine.MinProdResourceCount)
								{
									throw new BaseAlgorithmException(MachineItem.Machine.MachineInfo.Code + " makinesinin tanımlamada belirtilen Min. Çalışabilecek Kaynak Miktarı(" + MachineItem.Machine.MinProdResourceCount.ToString() + ") " + item.ProdResource.ProductionResourceInfo.Name + " kaynağının " + this.MinStartTime.ToString() +  " anındaki toplam miktarından("+tmpRsrc.ToString()+")  fazladır", "FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner");
								}

								dbMaxProcessorCountOfMachine = Math.Max(1, tmpRsrc);
							}
						}
					}

					// The count never shrinks across recursive calls. A lower new count only
					// scales resource needs by the previous count and leaves ProcessorCount as the
					// earlier pass set it.
					if (dbMaxProcessorCountOfMachine >= pOldMachineProcessorCount)
					{
						//Makinenin değerini atıyorum
						MachineItem.Machine.ProcessorCount = dbMaxProcessorCountOfMachine;
						ManuelAssemblyProcessorCount = dbMaxProcessorCountOfMachine;

						//Bulunan minimum değerlere göre ihtiyaç duacayı kaynak miktarlarını yeniden yazalım
						foreach (var c in ProdResourceItems)
						{
							if (!c.JustForSetupTime)
							{
								c.SetRequiredProdResourceCount(c.RequiredProdResourceCount * dbMaxProcessorCountOfMachine, false);
							}
						}

						CalculateRunTimeAsMilliSecond();

						// A new search is needed only when the count grew; an equal count reuses
						// the slots passed in.
						if (dbMaxProcessorCountOfMachine > pOldMachineProcessorCount)
							needFindAvt = true;
					}
					else
					{
						foreach (var c in ProdResourceItems)
						{
							if (!c.JustForSetupTime)
							{
								c.SetRequiredProdResourceCount(c.RequiredProdResourceCount * pOldMachineProcessorCount, false);
							}
						}
					}

					// Locks the count so that a later call for this operation takes the else
					// branch and reapplies ManuelAssemblyProcessorCount.
					ManuelAssemblyProcessorCountFixed = true;
				}
				else
				{
					//Zaten müsait zaman bulunmuşsa ve ManuelAssemblyProcessorCountFixed true ise makine kaynak miktarını hesaplananla
					//değiştir ve yeniden uygun zaman ara
					MachineItem.Machine.ProcessorCount = ManuelAssemblyProcessorCount;
					needFindAvt = true;
				}

				List<AvailableTimeClass> retAvt = null;

				// Searches when there are no earlier slots or the count changed; otherwise the
				// earlier slots are returned unchanged.
				if (((pAvtList == null) || (pAvtList != null && pAvtList.Count == 0)) | needFindAvt)
				{
					retAvt = FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic_);
				}
				else
				{
					return pAvtList;
				}
				
				if (retAvt != null && retAvt.Count > 0)
				{
					// When the slots end after the delivery limit, compressing them yields a
					// candidate start. The method recurses only if that start is later than
					// MinStartTime, which ends the recursion otherwise.
					if (retAvt.Last().EndTime > this.Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1))
					{
						DateTime tmpNewMinStartTime = CompressAvailableTimeAndFindNewStartTime(retAvt);

						
						if (tmpNewMinStartTime > this.MinStartTime)
						{
							// Raises the prerequisite start floor and unlocks the count, so the
							// recursive call recomputes it with the current ProcessorCount as its
							// floor and retAvt as its fallback result.
							this.MinStartTimeForPreRequirements.UpdateValue(tmpNewMinStartTime, false);
							ManuelAssemblyProcessorCountFixed = false;
							return FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner(candidateUsage, preReqCandidaJobUsageDic_, MachineItem.Machine.ProcessorCount, retAvt);
						}
						else
						{
							return retAvt;
						}
					}
					else
					{
						return retAvt;
					}
				}
				else
				{
					return retAvt;
				}
			}
			catch (Exception ex)
			{
				if (candidateUsage)
					throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner", ex);
				else
					throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner", ex);
			}
		}
		#endregion

		#region FindCandidateJobUsageAndAvailableTimesForBoilerMachine
		/// <summary>
		/// Fits slices one after another and asks for setup time only on the first accepted slice;
		/// a cancelled slice restarts the whole quantity. After a full pass, the setup of the
		/// operation already following on the machine is recomputed as if it followed this one. If
		/// that setup grows, the pass is discarded and repeated, and dtFirst is not reset, so the
		/// repeat starts where the cursor stopped.
		/// </summary>
		List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForBoilerMachine(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
		{
			try
			{
				double setupTimeTmp_next_op,oldSetupTimeTmp_next_op;
				IOperation activeJobOperation = this.Operation;
				IMachine machine = this.MachineItem.Machine;
				DateTime dtFirst = this.MinStartTime;

				List<AvailableTimeClass> avtListTmp = new List<AvailableTimeClass>();
				List<CandidateUsageClass> usedCandidateJobTmpList = new List<CandidateUsageClass>();
				// The candidate chosen for each prerequisite by GetProducibleQuantityOfLotValues;
				// entries with nothing left are pruned before each slice.
				Dictionary<PreRequirementInfo, CandidateUsageClass> preReqCandJobUsageDicTmp = new Dictionary<PreRequirementInfo, CandidateUsageClass>();
				bool cancelThis = false;
				bool addSetupTime = true;

				bool needCalculateAgain;

				do
				{
					needCalculateAgain = false;
					addSetupTime = true;
					double procQuantity_left = this.ProductionOperationQuantity;

					Dictionary<PreRequirementInfo, List<CandidateUsageClass>> candJobUsageCopy = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();

					// Each attempt works on a fresh copy of the candidate dictionary, so entries
					// removed in the loop below do not leak into a retry.
					ClonePreReqCadideJobUsageDic(candJobUsageCopy, preReqCandidaJobUsageDic_);
					while (Utils.CompareValue(procQuantity_left, 0) != 0)
					{
						// A false result ends slicing for this pass; the call can also set
						// needCalculateAgain, which repeats the outer loop.
						if (!CalculateSetupTimeAndFindAvailableTimes(avtListTmp, machine, ref dtFirst, ref addSetupTime, ref cancelThis, ref needCalculateAgain))
						{
							break;
						}

						// A removal shifts later entries down under ElementAt, so i-- revisits the
						// same index.
						for (int i = 0; i < preReqCandJobUsageDicTmp.Count; i++)
						{
							KeyValuePair<PreRequirementInfo, CandidateUsageClass> tmpKey = preReqCandJobUsageDicTmp.ElementAt(i);
							if (Utils.CompareValue(tmpKey.Value.RemainingQuantity, 0) == 0)
							{
								preReqCandJobUsageDicTmp.Remove(tmpKey.Key);
								i--;
							}
						}

						//Adayların kullanılabilecekleri miktarları buluyorum
						double procQuantity = 0;

						if (candidateUsage)
						{
							procQuantity = GetProducibleQuantityOfLotValues(activeJobOperation, candJobUsageCopy, ref dtFirst, preReqCandJobUsageDicTmp);
						}
						else
						{
							procQuantity = ProductionOperationQuantity;
						}

						//Hesapladığım yerleştirilebilir miktar değeri planlamak istediğimden fazla mı?
						procQuantity = Math.Min(procQuantity_left, procQuantity);
						// A duration of zero within the epsilon is lifted just above the epsilon
						// when there is quantity to place, so the slot still has a length; with
						// nothing to place, the exception below is raised.
						double tmpDur = CalculateRunTimeAsMilliSecond(1);
						if (Utils.CompareValue(tmpDur, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
						{
							if (Utils.CompareValue(procQuantity, 0) == 1)
							{
								tmpDur = Utils.cnsCompareMillisecondsEpsilonValue + 1;
							}
							else
								throw new BaseAlgorithmException("İş için planlanması gereken " + procQuantity_left.ToString()+ " adet miktar olduğu halde " + procQuantity + " adetlik iş parçacığının işlem süresi 0 olarak hesaplanmıştır", 
									"FindCandidateJobUsageAndAvailableTimesForBoilerMachine");
						}

						cancelThis = false;
						// Cleared first so that only this call decides whether the current slice
						// is cancelled.
						List<AvailableTimeClass> availableTimeList = FindIntersectAvailableTimesOfRuntime(tmpDur, procQuantity, ref dtFirst, addSetupTime, ref cancelThis, TScheduleInfoType.sitSchedule, false);

						if (!cancelThis)
						{
							if (addSetupTime) addSetupTime = false;

							procQuantity_left -= procQuantity;
							avtListTmp.AddRange(availableTimeList);

							//Bir sonraki zamanı güncelliyoruz
							AvailableTimeClass tmp = IntersectAvailableTimeOfMachineAndProdResources(dtFirst, TScheduleInfoType.sitSchedule);
							if (tmp != null)
							{
								dtFirst = tmp.StartTime;

								//Aktif operasyonun Aday ön ihtiyaçlarını kullanılan miktarları artıriyoruz
								//Eğer Aday Ön İhtiyaç Kullanılacak İse buraya giriyor
								foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> tmpItem in preReqCandJobUsageDicTmp)
								{
									double usedQuantity = 0;
									// Each candidate is charged in proportion to the slice. For
									// example, 50 units left that cover 25 operation units, with a
									// slice of 10, charges 50 * 10 / 25 = 20. A candidate that
									// covers nothing is charged 0.
									double candQuantityForNow = HowManyCanProduced(activeJobOperation, tmpItem.Key, tmpItem.Value.RemainingQuantity);
									if (Utils.CompareValue(candQuantityForNow, 0) == 1)
									{
										usedQuantity = tmpItem.Value.RemainingQuantity * procQuantity / candQuantityForNow;
									}

									tmpItem.Value.UsedQuantity += usedQuantity;

									// A used-up candidate is dropped from this pass's copy so
									// later slices cannot pick it, and it is listed for the final
									// reset.
									if (Utils.CompareValue(tmpItem.Value.RemainingQuantity, 0) == 0)
									{
										if (candJobUsageCopy.Keys.Contains(tmpItem.Key))
										{
											candJobUsageCopy[tmpItem.Key].Remove(tmpItem.Value);
										}
										tmpItem.Value.Used = true;
										usedCandidateJobTmpList.Add(tmpItem.Value);
									}

									//Her bir aday ön ihtiyaç kayıtından hangi iş parçacıklarında kullanıldığının işlenmesi
									CandidateUsageClass cjuTmp = tmpItem.Value;

									// Usage is written on the slice's first slot only, and the
									// other slots point to that slot through mainAvtItem.
									for (int nnt = 0; nnt < availableTimeList.Count; nnt++)
									{
										AvailableTimeClass tt = availableTimeList.ElementAt(nnt);
										if (nnt == 0)
										{
											switch (cjuTmp.CandidateType)
											{
												case TCandidateType.ctJob:
													Utility.AddCandidateJobUsageToList(cjuTmp.CandidateJob, cjuTmp.CandidateJobOperation, cjuTmp.MachineCode, cjuTmp.UsingProcessorCount,
														cjuTmp.StartDate, cjuTmp.EndDate, usedQuantity, tt.usedCandidates, cjuTmp.StartDateOrg, cjuTmp.EndDateOrg);
													break;
												case TCandidateType.ctInventoryOnHand:
													Utility.AddCandidateJobUsageToList(cjuTmp.UsedProduct, cjuTmp.StartDate, cjuTmp.EndDate,
														usedQuantity, tt.usedCandidates, cjuTmp.ReservedInventoryUsage);
													break;
												case TCandidateType.ctDocument:
													Utility.AddCandidateJobUsageToList(cjuTmp.CandidateDocument, cjuTmp.StartDate, cjuTmp.EndDate,
														usedQuantity, tt.usedCandidates);
													break;
											}

											tt.mainAvtItem = tt;
										}
										else
										{
											tt.mainAvtItem = availableTimeList.ElementAt(0);
										}
									}
								}
							}
							else
							{
								throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForBoilerMachine");
							}
						}
						else
						{
							// A cancelled slice discards everything placed in this pass and
							// restarts the full quantity from the current dtFirst.
							procQuantity_left = ProductionOperationQuantity;

							ResetCandidateJobUsageAndClearAvailableTimeItems(avtListTmp, usedCandidateJobTmpList, preReqCandJobUsageDicTmp, ref addSetupTime, candJobUsageCopy, preReqCandidaJobUsageDic_);
						}
					}

					setupTimeTmp_next_op = 0;
					oldSetupTimeTmp_next_op = 0;

					// Compares the following operation's stored setup, converted from seconds,
					// with the attached setup it would need after this operation's last slot.
					if (!needCalculateAgain && avtListTmp.Count > 0)
					{
						IOperation nextOpr = machine.OperationAfterTime(avtListTmp.Last().EndTime);
						if (nextOpr != null)
						{
							oldSetupTimeTmp_next_op = Utils.ConvertTimeToMilliSecond(nextOpr.SetupTimeAsSecond, TTimeUnit.tuSecond);
							setupTimeTmp_next_op = CalculateSetupTimeAsMilliSeconds(true, TSetupTimeType.sttAttached, avtListTmp.Last().EndTime);
						}
						// Stored even when null, so it reflects the follower found by the final
						// pass.
						this.nextOperationOnMachine = nextOpr;

						if (setupTimeTmp_next_op > oldSetupTimeTmp_next_op)
						{
							needCalculateAgain = true;
							
							ResetCandidateJobUsageAndClearAvailableTimeItems(avtListTmp, usedCandidateJobTmpList, preReqCandJobUsageDicTmp, ref addSetupTime, candJobUsageCopy, preReqCandidaJobUsageDic_);
						}
					}
					
				}
				while (needCalculateAgain);

				// Both values come from the final pass and stay 0 when no slots were placed or no
				// operation follows.
				this.setupTimeForNextOperationAsMilliSecond = setupTimeTmp_next_op;
				this.oldSetupTimeForNextOperationAsMilliSecond = oldSetupTimeTmp_next_op;

				//Sonuç olarak aktif operasyonda Aday ön ihtiyaç denilen kullanılan ön ihtiyaçların kullanılan bandajlarını silmeye yarayan değerleri sıfırlıyorum
				foreach (CandidateUsageClass tmpItem in usedCandidateJobTmpList)
				{
					tmpItem.Used = false;
					tmpItem.UsedQuantity = 0;
				}
				foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> keys in preReqCandJobUsageDicTmp)
				{
					CandidateUsageClass cujTmp = keys.Value;
					if (!cujTmp.Used && Utils.CompareValue(cujTmp.UsedQuantity, 0) == 1)
					{
						cujTmp.Used = false;
						cujTmp.UsedQuantity = 0;
					}
				}

				IJobScheduleInfoList tmpSchedInfoLst = this.Operation.ScheduleInfoList;

				// Walking backwards keeps the indices of unvisited entries valid while every
				// schedule info of this operation on this machine is removed.
				for (int i = tmpSchedInfoLst.JobScheduleInfoCount - 1; i >= 0; i--)
				{
					if (tmpSchedInfoLst.GetScheduleInfo(i).MachineCode == machine.Code)
					{
						this.Operation.ScheduleInfoList.RemoveScheduleInfoAt(i);
					}
				}

				return avtListTmp;
			}
			catch (Exception ex)
			{
				if (candidateUsage)
					throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForBoilerMachine", ex);
				else
					throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForBoilerMachine", ex);
			}
		}
		#endregion

		#region FindUsedCandidateJobUsages
		/// <summary>
		/// Charges one slice to each prerequisite's candidates, working from the end of each list.
		/// Candidates are taken whole while their total coverage stays below the slice. The walk
		/// stops after either one more whole candidate that reaches the slice exactly, or a
		/// proportional part of one that overshoots it. Only candidates taken whole are marked Used
		/// and added to UsedCandidateJobList.
		/// </summary>
		private void FindUsedCandidateJobUsages(IOperation activeJobOperation, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqNearestCanjobUsageItemListDic, double ProducibleQuantity, List<CandidateUsageClass> UsedCandidateJobList, List<AvailableTimeClass> AvailableTimeItemsTmp)
		{
			try
			{
				foreach (KeyValuePair<PreRequirementInfo, List<CandidateUsageClass>> tmpDic in preReqNearestCanjobUsageItemListDic)
				{
					double CanActQuantity = 0;
					double usedQuantity = 0;

					List<CandidateUsageClass> tmpcjuTmpList = tmpDic.Value;

					for (int i = tmpcjuTmpList.Count - 1; i >= 0; i--)
					{
						usedQuantity = 0;
						CandidateUsageClass tmpcjuTmp = tmpcjuTmpList[i];

						// The operation quantity that this candidate's remaining amount can cover.
						double candQuantityForNow = HowManyCanProduced(activeJobOperation, tmpDic.Key, tmpcjuTmp.RemainingQuantity);

						if (Utils.CompareValue(CanActQuantity + candQuantityForNow, ProducibleQuantity) == 0)
						{
							//Bu durum ilgili aday ön ihtiyaçtan kullanılacak tamam
							usedQuantity = tmpcjuTmp.RemainingQuantity;
							tmpcjuTmp.UsedQuantity += tmpcjuTmp.RemainingQuantity;
							tmpcjuTmp.Used = true;

							AddCandidateJobUsageToListAndFindMainAvtItem(AvailableTimeItemsTmp, tmpcjuTmp, usedQuantity);
							UsedCandidateJobList.Add(tmpcjuTmp);
							break;
						}
						else if (Utils.CompareValue(CanActQuantity + candQuantityForNow, ProducibleQuantity) == 1)
						{
							//Burada durum kısmi olarak aday ön ihtiyaçtan kullanılıyor

							if (Utils.CompareValue(candQuantityForNow, 0) != 1)
							{
								break;
							}
							
							// For example, with a slice of 30 and earlier candidates covering 20,
							// a candidate with 50 left that covers 25 overshoots (45 > 30), so 50
							// * (30 - 20) / 25 = 20 is charged.
							usedQuantity = tmpcjuTmp.RemainingQuantity * (ProducibleQuantity - CanActQuantity) / candQuantityForNow;

							tmpcjuTmp.UsedQuantity += usedQuantity;

							AddCandidateJobUsageToListAndFindMainAvtItem(AvailableTimeItemsTmp, tmpcjuTmp, usedQuantity);
							break;
						}
						else
						{
							// Coverage is still short of the slice, so this candidate is taken
							// whole and the walk goes on to the next one.
							usedQuantity = tmpcjuTmp.RemainingQuantity;
							CanActQuantity += candQuantityForNow;
							tmpcjuTmp.UsedQuantity += tmpcjuTmp.RemainingQuantity;
							tmpcjuTmp.Used = true;

							UsedCandidateJobList.Add(tmpcjuTmp);

							AddCandidateJobUsageToListAndFindMainAvtItem(AvailableTimeItemsTmp, tmpcjuTmp, usedQuantity);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new BaseAlgorithmException("Çizelgelenecek operasyon ile ilgili ön ihtiyaçları karşılamak için aday işlerin hangi iş parçacıklarının kullanılacağının belirlenmesi işleminde hata", "FindUsedCandidateJobUsages", ex);
			}

		}

		/// <summary>
		/// Records the usage on the first slot only, with the overload chosen by candidate type,
		/// and points every slot's mainAvtItem at that first slot; an empty slot list records
		/// nothing.
		/// </summary>
		private void AddCandidateJobUsageToListAndFindMainAvtItem(List<AvailableTimeClass> AvailableTimeItemsTmp, CandidateUsageClass cjuTmp, double tmpUsedQ)
		{
			for (int nnt = 0; nnt < AvailableTimeItemsTmp.Count; nnt++)
			{
				AvailableTimeClass tt = AvailableTimeItemsTmp.ElementAt(nnt);
				if (nnt == 0)
				{
					switch (cjuTmp.CandidateType)
					{
						case TCandidateType.ctJob:
							Utility.AddCandidateJobUsageToList(cjuTmp.CandidateJob, cjuTmp.CandidateJobOperation, cjuTmp.MachineCode, cjuTmp.UsingProcessorCount,
								cjuTmp.StartDate, cjuTmp.EndDate, tmpUsedQ, tt.usedCandidates, cjuTmp.StartDateOrg, cjuTmp.EndDateOrg);
							break;
						case TCandidateType.ctInventoryOnHand:
							Utility.AddCandidateJobUsageToList(cjuTmp.UsedProduct, cjuTmp.StartDate, cjuTmp.EndDate,
								tmpUsedQ, tt.usedCandidates, cjuTmp.ReservedInventoryUsage);
							break;
						case TCandidateType.ctDocument:
							Utility.AddCandidateJobUsageToList(cjuTmp.CandidateDocument, cjuTmp.StartDate, cjuTmp.EndDate,
								tmpUsedQ, tt.usedCandidates);
							break;
					}

					tt.mainAvtItem = tt;
				}
				else
				{
					tt.mainAvtItem = AvailableTimeItemsTmp.ElementAt(0);
				}
			}
		}
		#endregion
	}
}
