/*
 * Declares a memberless interface returned by IUsedCandidateOperationList; it carries no readable
 * data.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("CDCB4851-A652-4C78-9724-B3FF084EF34C")]
    public interface IUsedCandidateOperation
    {
    }
}
