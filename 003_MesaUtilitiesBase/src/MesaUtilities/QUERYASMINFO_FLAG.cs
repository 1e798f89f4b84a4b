/*
 * Flag values passed to the assembly cache's QueryAssemblyInfo call.
 */
namespace MesaUtilities
{
    public enum QUERYASMINFO_FLAG
    {
        QUERYASMINFO_FLAG_VALIDATE = 0x00000001,
        QUERYASMINFO_FLAG_GETSIZE = 0x00000002
    }
}
