/*
 * Exposes only OrginalListIndex, which matches the parameter of the same name on
 * IScheduleData.AddSortScriptObject, so each entry can be traced back to the caller's list.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("2573AEDA-2C79-472B-B2B1-BE2D19CAA04D")]
    public interface ISortScriptObject
    {
        [DispId(201)]
        int OrginalListIndex { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] get; }
    }
}
