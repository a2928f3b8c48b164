using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of an operation of a job.
    /// </summary>
    [ComImport, Guid("1120D68D-968E-4E2F-919A-C39400158E6A")]
    public interface IOperation
    {
    }
}
