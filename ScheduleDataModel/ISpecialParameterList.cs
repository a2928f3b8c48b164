/*
 * Offers lookup only, with no count or indexer, so a special parameter can be reached only by its
 * GroupCode and KeyCode pair.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("D5BC5337-FAF4-42BD-AA2E-E56A71CFA1D9")]
    public interface ISpecialParameterList
    {
        /// <summary>
        /// An unknown pair may come back as a null reference or as a thrown failure HRESULT,
        /// depending on the engine.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ISpecialParameter GetSpecialParameterByGroupAndKeyCode([In] [MarshalAs(UnmanagedType.BStr)] string GroupCode, [In] [MarshalAs(UnmanagedType.BStr)] string KeyCode);
    }
}
