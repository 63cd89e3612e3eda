using SystemInfo;

namespace Hardware
{
    /// <summary>
    /// This machine's identity for a key licence: the processor id WMI reports.
    /// </summary>
    public static class MachineKey
    {
        public static string GetKey()
        {
            return WmiQuery.GetCpuID();
        }
    }
}
