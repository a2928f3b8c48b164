using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of a machine's calendar: the periods in which it can work.
    /// </summary>
    [ComImport, Guid("4AD1F13C-0162-442B-90A8-5E003BA2AA67")]
    public interface IAvailableTimeList
    {
    }
}
