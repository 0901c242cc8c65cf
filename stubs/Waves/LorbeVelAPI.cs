// Stand-in for the native API of the Waves audio processing object (MaxxAudioAPOShell64.dll),
// which MaxxAudioTB_API.WavesAPI reaches through LorbeVelAPI. It keeps the connections it opens
// and, for each one, the parameter values and the enabled preset sub-type bits; a call on a
// handle it did not open fails, as the native call does.
using System;
using System.Collections.Generic;

namespace MaxxAudioAPOShellCS.Native
{
    public static class LorbeVelAPI
    {
        internal class Connection
        {
            public int Type;
            public string Endpoint;
            public Dictionary<uint, double> Values = new Dictionary<uint, double>();
            public uint SubTypes;
        }

        private const string DllName = "MaxxAudioAPOShell64.dll";
        private static bool loaded;
        private static long lastHandle;
        internal static readonly Dictionary<IntPtr, Connection> Connections = new Dictionary<IntPtr, Connection>();

        public static bool LoadDll(string dllName)
        {
            bool found = dllName == DllName;
            loaded |= found;
            return found;
        }

        public static IntPtr LorbeVel_Initialize(string product, int type, string endpoint)
        {
            if (!loaded)
            {
                return IntPtr.Zero;
            }
            IntPtr handle = new IntPtr(++lastHandle);
            Connections[handle] = new Connection { Type = type, Endpoint = endpoint };
            return handle;
        }

        public static bool LorbeVel_Uninitialize(IntPtr handle)
        {
            return Connections.Remove(handle);
        }

        public static bool LorbeVel_SetParameter(IntPtr handle, uint id, double value)
        {
            Connection connection;
            if (!Connections.TryGetValue(handle, out connection))
            {
                return false;
            }
            connection.Values[id] = value;
            return true;
        }

        public static bool LorbeVel_GetParameter(IntPtr handle, uint id, out double value)
        {
            value = 0;
            Connection connection;
            return Connections.TryGetValue(handle, out connection) && connection.Values.TryGetValue(id, out value);
        }

        public static bool LorbeVel_Preset_SetTypeEx(IntPtr handle, int preset, int type, uint enableMask, uint disableMask)
        {
            Connection connection;
            if (!Connections.TryGetValue(handle, out connection))
            {
                return false;
            }
            connection.SubTypes = (connection.SubTypes | enableMask) & ~disableMask;
            return true;
        }
    }
}
