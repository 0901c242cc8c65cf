/*
 * Reads single values from keys under HKEY_LOCAL_MACHINE, such as the paths built by
 * APORegistryPath, and returns them as a string, a string array or an int. Each reader opens the
 * key read-only with OpenSubKey. It returns its default when the path or entry name is null or
 * empty, when the key is absent, or when any exception is thrown, so registry errors never reach
 * callers.
 */
using System.Text;
using Microsoft.Win32;

namespace PeldaNo.Utilities
{
    static class RegistryKeyHelper
    {
        internal static string GetStringValueFromBinary(string strRegPath, string strEntry, string strDefaultValue = "")
        {
            string strRetValue = strDefaultValue;

            if (!string.IsNullOrEmpty(strRegPath) && !string.IsNullOrEmpty(strEntry))
            {
                try
                {
                    RegistryKey regActive = Registry.LocalMachine.OpenSubKey(strRegPath);

                    if (regActive != null)
                    {
                        // If the entry is missing, GetValue returns the string default, the byte[]
                        // cast throws, and the catch leaves strRetValue at the default; stored
                        // bytes are decoded as UTF-8.
                        byte[] arRegValue = (byte[])regActive.GetValue(strEntry, strDefaultValue);

                        if (null != arRegValue)
                            strRetValue = Encoding.UTF8.GetString(arRegValue);
                    }
                }
                catch
                {
                }
            }

            return strRetValue;
        }

        internal static string GetStringValue(string strRegPath, string strEntry, string strDefaultValue = "")
        {
            string strRetValue = strDefaultValue;

            if (!string.IsNullOrEmpty(strRegPath) && !string.IsNullOrEmpty(strEntry))
            {
                try
                {
                    RegistryKey regActive = Registry.LocalMachine.OpenSubKey(strRegPath);

                    if (regActive != null)
                        strRetValue = regActive.GetValue(strEntry, strDefaultValue).ToString();
                }
                catch
                {
                }
            }

            return strRetValue;
        }

        internal static string[] GetMultiStringValue(string strRegPath, string strEntry)
        {
            // The fallback is an empty array, not null; a value that is not a string array fails
            // the cast and also ends with this array.
            string[] arRetValue = new string[0];
            if (!string.IsNullOrEmpty(strRegPath) && !string.IsNullOrEmpty(strEntry))
            {
                try
                {
                    RegistryKey regActive = Registry.LocalMachine.OpenSubKey(strRegPath);

                    if (regActive != null)
                    {
                        object RegValue = regActive.GetValue(strEntry);

                        if (null != RegValue)
                            arRetValue = (string[])RegValue;
                    }
                }
                catch
                {
                }
            }

            return arRetValue;
        }

        internal static int GetIntegerValue(string strRegPath, string strEntry, int nDefaultValue = 0)
        {
            int nRetValue = nDefaultValue;

            if (!string.IsNullOrEmpty(strRegPath) && !string.IsNullOrEmpty(strEntry))
            {
                try
                {
                    RegistryKey regActive = Registry.LocalMachine.OpenSubKey(strRegPath);

                    if (regActive != null)
                        nRetValue = (int)regActive.GetValue(strEntry, nDefaultValue);
                }
                catch
                {
                }
            }

            return nRetValue;
        }
    }
}
