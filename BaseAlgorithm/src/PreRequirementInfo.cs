/*
 * Identifies a prerequisite as either a job-type prerequisite record or an operation of a job,
 * with the type set by whichever constructor is used.
 */
using ScheduleDataModel;

namespace BaseAlgorithm
{
    public class PreRequirementInfo
    {
        public IPreRequirement PreReq;
        public IOperation Operation;
        public IJob Job;
        public TPreReqType PreReqType;
        public PreRequirementInfo(IPreRequirement pPreReq)
        {
            PreReq = pPreReq;
            PreReqType = TPreReqType.prtJob;
        }
        public PreRequirementInfo(IOperation pOperation, IJob pJob)
        {
            this.Operation = pOperation;
            this.Job = pJob;
            PreReqType = TPreReqType.prtOperation;
        }
    }
}
