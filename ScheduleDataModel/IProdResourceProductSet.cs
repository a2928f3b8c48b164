/*
 * Holds one set of resource-to-product pairs, reached only through ProdResourceProductPairList. It
 * is the middle level between IProdResourceProductSetList and the individual pairs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("CB71E703-A6D0-4086-8B3E-EE5A4D19D1D1")]
    public interface IProdResourceProductSet
    {
        [DispId(201)]
        IProdResourceProductPairList ProdResourceProductPairList { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
