/*
 * Reads and writes Windows INI values through the kernel32 private-profile functions, with string
 * wrappers that hold every setting the app keeps between runs.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

public static class IniFileIO
{
    [DllImport("KERNEL32.DLL")]
    public static extern uint GetPrivateProfileString(
        String lpAppName, String lpKeyName, String lpDefault, StringBuilder lpReturnedString,
        uint nSize, String lpFileName);

    [DllImport("KERNEL32.DLL")]
    public static extern uint WritePrivateProfileString(
        String lpAppName, String lpKeyName, String lpString, String lpFileName);

    public static String GetIniString(String iniFile, String iniSection, String iniKey, String iniDefault)
    {
        // Values longer than this 1024-character buffer come back truncated, and a missing key or
        // section yields iniDefault.
        StringBuilder sb = new StringBuilder(1024);
        GetPrivateProfileString(iniSection, iniKey, iniDefault, sb, (uint)sb.Capacity, iniFile);
        return sb.ToString();
    }
    public static void SetIniString(String iniFile, String iniSection, String iniKey, String iniValue)
    {
        // A null iniValue removes the key from the section.
        WritePrivateProfileString(iniSection, iniKey, iniValue, iniFile);
    }
}
