/*
 * Declares a memberless interface; entries of IUsedCandidateJobList come back in this form and
 * expose no data.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("0B9F2A9A-8504-4EDE-95F1-5B6AE526DF9F")]
    public interface IUsedCandidateJob
    {
    }
}
