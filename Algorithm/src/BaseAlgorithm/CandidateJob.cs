/*
 * Wraps a candidate job interface. It builds a working Job from the candidate's IJob and copies
 * its usable quantity once, at construction.
 */
using GenelAlgoritma;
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
            this.Job = new Job(pCandidateJobItem.Job);            
            UsableQuantity = pCandidateJobItem.UsableQuantity;
        }
    }


}
