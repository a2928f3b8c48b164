/*
 * Gives a read-only view of one resource pairing: a list of production resources, an integer
 * RequiredProdResourceCount, a double LifetimeConsumption and a JustForSetupTime flag.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("DD5D1A34-CBF5-412D-B5E8-5E3B7E80BBEA")]
    public interface IProdResourcePair
    {
        [DispId(201)]
        IProdResourceList ProdResourceList { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(202)]
        int RequiredProdResourceCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [DispId(203)]
        double LifetimeConsumption { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; }
        /// <summary>
        /// No MarshalAs is given, so in COM interop this bool is marshalled as the default
        /// VARIANT_BOOL.
        /// </summary>
        [DispId(204)]
        bool JustForSetupTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; }
    }
}
