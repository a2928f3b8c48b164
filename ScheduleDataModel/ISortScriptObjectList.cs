/*
 * Gives a sort script object list with ClearList to empty it, indexed reads through
 * GetSortScriptObject and a size in SortScriptCount.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("FCE78806-BBB7-481A-A709-9A70934528F2")]
    public interface ISortScriptObjectList
    {
        /// <summary>
        /// Read SortScriptCount again after clearing rather than reusing an earlier value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void ClearList();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ISortScriptObject GetSortScriptObject([In] int index);
        [DispId(203)]
        int SortScriptCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; }
    }
}
