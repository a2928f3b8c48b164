using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of a product (item) of the engine.
    /// </summary>
    [ComImport, Guid("C2112E2C-C376-4E3D-9901-8553FA249164")]
    public interface IProduct
    {
        [DispId(201)]
        string Code { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
