/*
 * Serves as the input object for the setup-time calculations on IScheduleData. A caller sets
 * CalculationPolicy and SetupTimeType and adds production resource codes one by one, then passes
 * the object to CalculateSetUpTime or CalculateSetUpTimeForNextOperation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("C333980B-5616-4E46-836D-8990CF181F40")]
    public interface ISetupTimeParams
    {
        [DispId(201)]
        TSetuptimeCalculationPolicy CalculationPolicy { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [param: In] set; }
        [DispId(202)]
        TSetupTimeType SetupTimeType { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] [param: In] set; }
        /// <summary>
        /// Only an append is exposed, with no remove or clear, so codes added accumulate on this
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        void AddProdResource([In] [MarshalAs(UnmanagedType.BStr)] string ProdResourceCode);
    }
}
