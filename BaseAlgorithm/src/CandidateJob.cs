/*
 * Wraps a candidate job, building a full Job from its inner job and copying its usable quantity.
 */
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    public class CandidateJob
    {
        public ICandidateJob CandidateJobItem;
        public Job Job;
        public double UsableQuantity;

        public CandidateJob(ICandidateJob pCandidateJobItem)
        {
            CandidateJobItem = pCandidateJobItem;
            Job = new Job(pCandidateJobItem.Job);
            UsableQuantity = pCandidateJobItem.UsableQuantity;
        }

    }
}
