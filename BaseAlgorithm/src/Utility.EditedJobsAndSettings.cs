/*
 * Collects unscheduled operations from edited schedule data into a dictionary supplied by the
 * caller, keyed by job and grouped by production order number, and holds static settings shared by
 * the algorithm. The grouping method only adds to the dictionary and never clears it. Any
 * exception is caught and recorded in ErrorList instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BaseAlgorithm
{
    public static partial class Utility
    {
        /// <summary>
        /// Does nothing unless the schedule is marked as edited and has an edited list. It skips
        /// entries with a null job or operation, and skips operations that are already scheduled.
        /// </summary>
        private static void PrepareEditedJobDic(ScheduleDataModel.IScheduleData ScheduleData, Dictionary<ScheduleDataModel.IJob, List<KeyValuePair<ScheduleDataModel.IOperation, ScheduleDataModel.IEditedOperation>>> editedJobDic)
        {
            try
            {
                if (ScheduleData.IsEdited)
                {
                    ScheduleDataModel.IEditedOperationList editedList = ScheduleData.EditedJobOperationList;
                    if (editedList != null)
                    {
                        // The count is read once before the loop starts, so the list must not
                        // change while it is being walked.
                        for (int editedCount = editedList.EditedOperationCount, indexEditedJob = 0; indexEditedJob < editedCount; indexEditedJob++)
                        {
                            ScheduleDataModel.IEditedOperation editedOperation = editedList.GetEditedOperation(indexEditedJob);
                            if (editedOperation != null && editedOperation.Job != null && editedOperation.Operation != null)
                            {
                                ScheduleDataModel.IJob activeJob = editedOperation.Job;
                                ScheduleDataModel.IOperation operation = editedOperation.Operation;
                                if (!operation.IsScheduled)
                                {
                                    // Jobs match by production order number, not by reference. If
                                    // jobs J1 and J2 both carry order 100 and J1 was added first,
                                    // J2's operations go into J1's list and J2 never becomes a
                                    // key. The lookup scans every key in turn.
                                    var job = editedJobDic.Keys.FirstOrDefault(x => x.ProductionOrder.Number == activeJob.ProductionOrder.Number);
                                    if (job != null)
                                    {
                                        var operationList = editedJobDic[job];
                                        KeyValuePair<ScheduleDataModel.IOperation, ScheduleDataModel.IEditedOperation> newOpEditedOp = new KeyValuePair<ScheduleDataModel.IOperation, ScheduleDataModel.IEditedOperation>(operation, editedOperation);
                                        operationList.Add(newOpEditedOp);
                                    }
                                    else
                                    {
                                        var newOpEditedOp = new KeyValuePair<ScheduleDataModel.IOperation, ScheduleDataModel.IEditedOperation>(operation, editedOperation);
                                        List<KeyValuePair<ScheduleDataModel.IOperation, ScheduleDataModel.IEditedOperation>> operationList = new List<KeyValuePair<ScheduleDataModel.IOperation, ScheduleDataModel.IEditedOperation>>
                                        {
                                            newOpEditedOp
                                        };
                                        editedJobDic.Add(activeJob, operationList);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the whole loop, and pairs added before it stay in the
                // dictionary.
                ErrorList.Add(new Netsis.Schedule.BaseAlgorithmWarnings("Sabitlenmiş işlerin hazırlanması işleminde hata", "PrepareEditedJobDic", ex));
            }
        }

        /// <summary>
        /// Conversion factor between seconds and milliseconds.
        /// </summary>
        public static double MSecsPerSec = 1000;
        public static int floatingPointDecimal = 8;

        static ESetupTimePolicy tmpSetupTimePolicy = ESetupTimePolicy.H;
        public static int RangeDayCount = 365;//hesaplama için 1 seneden eski tarihlere izin verilmemektedir.

        public static int EndlessLoopDayRange = 30;

        /// <summary>
        /// These are public, mutable static fields shared by every caller of Utility, and both
        /// start as false.
        /// </summary>
        public static bool AnyCanNotProducedTogetherRule = false;
        public static bool AnyCanNotProducedConsecutiveRule = false;
        
    }
}
