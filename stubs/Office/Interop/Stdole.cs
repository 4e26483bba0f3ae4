// Stand-in for the OLE automation types assembly (stdole): the picture interface command bars and the ribbon take.
using System.Runtime.InteropServices;

namespace stdole
{
    /// <summary>An OLE picture.</summary>
    [ComImport]
    [Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPictureDisp
    {
    }
}
