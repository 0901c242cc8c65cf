/*
 * Bridges managed code and the native AccessoryManager library, which defines, sends and reports
 * on accessory commands. Text commands enter through sendCommand(String[]), which asks the library
 * for the command's parameter types via getCommandFormat, parses each argument to the matching
 * .NET type, and passes the boxed values to Send_Command to be packed into InpFmt records. Native
 * admin, status, response and push events arrive at static forwarders that call handlers held in
 * static fields; responses are first decoded from RespFmt records into name/value tuples.
 * initCallbacks must run before the library raises any event, because each forwarder invokes its
 * handler directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows;

namespace Accessory_XFace
{
    class AccessoryXFace
    {
        //External interface with the AccessoryManager DLL
        [DllImport("AccessoryManager.dll", EntryPoint = "init_Callbacks")]
        static extern void init_Callbacks(MgrAdminDelegate adm, MgrStatusDelegate stat, MgrResponseDelegate resp, MgrPushDelegate push);
        [DllImport("AccessoryManager.dll", EntryPoint = "sendCommand", CallingConvention = CallingConvention.Cdecl)]
        static extern void sendCommand(Op action, string command, int count, InpFmt[] o);
        [DllImport("AccessoryManager.dll", EntryPoint = "csDefine", CallingConvention = CallingConvention.Cdecl)]
        static extern void csDefine(string str, byte group, byte id, CommandType type,
                                        int sil, ParamType[] si, int sol, string[] ss, ParamType[] so,
                                        int gil, ParamType[] gi, int gol, string[] gs, ParamType[] go,
                                        byte module);
        [DllImport("AccessoryManager.dll", EntryPoint = "csGetSupportedCommands")]
        static extern IntPtr csGetSupportedCommands(string bank = "AppBank");
        [DllImport("AccessoryManager.dll", EntryPoint = "csGetCmdFormats")]
        static extern IntPtr csGetCmdFormats(int act, string command);
        /// <summary>
        /// The handlers are static because the forwarders the library calls are static, so a second
        /// instance calling initCallbacks replaces the handlers for every instance.
        /// </summary>
        private static OnAdminEvent upAdminEvent;
        private static OnStatusEvent upStatusEvent;
        private static ResponseCallback upResp;
        /// <summary>
        /// Swaps only the managed response handler; the native registration made in initCallbacks
        /// stays as it was.
        /// </summary>
        public void setResponseCallback(ResponseCallback callback)
        {
            upResp = callback;
        }
        private static PushCallback upPushEvent;

        public delegate void OnAdminEvent(AdminEvent e);
        public delegate void OnStatusEvent(StatusEvent c, String str);
        public delegate void PushCallback(Op act, String command, int count, IntPtr v, Status stat);
        public delegate void ResponseCallback(String command, Tuple<string, object>[] values, Status stat);

        public void initCallbacks(OnAdminEvent admEvt, OnStatusEvent statusEvt, ResponseCallback respCallback, PushCallback pushEvt)
        {
            upAdminEvent = admEvt;
            upStatusEvent = statusEvt;
            upResp = respCallback;
            upPushEvent = pushEvt;
            // delAdm, delStat, delResp and delPush are built by field initializers before any
            // constructor runs, and keeping them in instance fields keeps the delegate objects
            // referenced while this instance lives, so the garbage collector does not reclaim them
            // while native code may still call them.
            init_Callbacks(delAdm, delStat, delResp, delPush);
        }

        /// <summary>
        /// Each format tuple holds the input types in Item1 and, in Item2, an array of names paired
        /// with the output types.
        /// </summary>
        public void define(string str, byte group, byte id, CommandType type, Tuple<ParamType[], Tuple<string[], ParamType[]>> setFormat, Tuple<ParamType[], Tuple<string[], ParamType[]>> getFormat, byte module)
        {
            var si = setFormat.Item1;
            var ss = setFormat.Item2.Item1;
            var so = setFormat.Item2.Item2;
            var gi = getFormat.Item1;
            var gs = getFormat.Item2.Item1;
            var go = getFormat.Item2.Item2;

            // Counts are taken from the type arrays; the name arrays ss and gs are passed without
            // a count of their own.
            csDefine(str, group, id, type, si.Length, si, so.Length, ss, so, gi.Length, gi, go.Length, gs, go, module);
        }

        /// <summary>
        /// Packs boxed values into InpFmt records: small integers and booleans are carried directly
        /// in the value pointer field, while floats, doubles and byte arrays are copied to
        /// unmanaged memory whose address goes in that field.
        /// </summary>
        public void Send_Command(Op action, string command, object[] values = null)
        {
            //Convert object type into a structured type that can be sent to the C Dll
            bool isSupported = true;
            // A null values array sends the command with zero parameters.
            int valCount = values == null ? 0 : values.Length;
            InpFmt[] formats = new InpFmt[valCount];
            for (int i = 0; i < valCount; i++)
            {
                // Dispatches on the runtime type name, so types such as Int64 or String reach the
                // default branch.
                var typeName = values[i].GetType().Name;
                switch (typeName)
                {
                    // A Boolean travels as a 4-byte UInt32, with true stored as 1 and false as 0.
                    case "Boolean": formats[i] = new InpFmt { id = ParamType.UInt32, size = sizeof(Int32), value = (bool)values[i] ? new IntPtr(1) : new IntPtr(0) }; break;
                    case "Byte": formats[i] = new InpFmt { id = ParamType.UInt8, size = sizeof(Byte), value = new IntPtr((byte)values[i]) }; break;
                    case "UInt16": formats[i] = new InpFmt { id = ParamType.UInt16, size = sizeof(UInt16), value = new IntPtr((UInt16)values[i]) }; break;
                    // IntPtr(long) throws on a 32-bit process when the value exceeds
                    // Int32.MaxValue, so there the bits are reinterpreted as int first: 0xFFFFFFFF
                    // becomes -1, keeping the bit pattern.
                    case "UInt32": formats[i] = new InpFmt { id = ParamType.UInt32, size = sizeof(UInt32), value = IntPtr.Size == 4 ? new IntPtr(unchecked((int)(UInt32)values[i])) : new IntPtr((UInt32)values[i]) }; break;
                    case "SByte": formats[i] = new InpFmt { id = ParamType.Int8, size = sizeof(SByte), value = new IntPtr((SByte)values[i]) }; break;
                    case "Int16": formats[i] = new InpFmt { id = ParamType.Int16, size = sizeof(Int16), value = new IntPtr((Int16)values[i]) }; break;
                    case "Int32": formats[i] = new InpFmt { id = ParamType.Int32, size = sizeof(Int32), value = new IntPtr((Int32)values[i]) }; break;
                    case "Single":
                        {
                            // The float's four bytes are copied into unmanaged memory, and the
                            // library receives their address rather than the value itself.
                            Byte[] floatToBytes = BitConverter.GetBytes((float)values[i]);
                            IntPtr ptr = Marshal.AllocHGlobal(floatToBytes.Length);
                            Marshal.Copy(floatToBytes, 0, ptr, floatToBytes.Length);
                            formats[i] = new InpFmt { id = ParamType.Float, size = sizeof(float), value = ptr };
                            break;
                        }
                    case "Double":
                        {
                            Byte[] doubleToBytes = BitConverter.GetBytes((double)values[i]);
                            IntPtr ptr = Marshal.AllocHGlobal(doubleToBytes.Length);
                            Marshal.Copy(doubleToBytes, 0, ptr, doubleToBytes.Length);
                            formats[i] = new InpFmt { id = ParamType.Double, size = sizeof(double), value = ptr };
                            break;
                        }
                    case "Byte[]":
                        {
                            // The whole array is copied and its length becomes the record size, so
                            // a 5-byte array yields size 5.
                            Byte[] insert = (Byte[])values[i];
                            IntPtr ptr = Marshal.AllocHGlobal(insert.Length);
                            Marshal.Copy(insert, 0, ptr, insert.Length);
                            formats[i] = new InpFmt { id = ParamType.Data, size = insert.Length, value = ptr };
                        }
                        break;
                    // One unsupported value anywhere in the array stops the whole command: the
                    // guard below then skips sendCommand entirely.
                    default: isSupported = false; break;
                }
            }
            if (isSupported)
            {
                sendCommand(action, command, formats.Length, formats);
            }
        }

        /// <summary>
        /// Splits off a 0x prefix (any case) and picks hex parsing: "0x1F" gives ("1F", HexNumber),
        /// which parses to 31, while "31" gives ("31", Integer).
        /// </summary>
        private Tuple<string, NumberStyles> getNumberFormat(String s)
        {
            var tmp = s.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase) ? s.Substring(2) : s;
            var fmt = s.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase) ? NumberStyles.HexNumber : NumberStyles.Integer;
            return Tuple.Create(tmp, fmt);
        }

        /// <summary>
        /// Returns "" on success or an error text; args[0] is "set" or "get", args[1] the command
        /// name, and the remaining entries are the values.
        /// </summary>
        public String sendCommand(String[] args)
        {
            bool res = true;

            //First arg set or get or command withou any values
            if ((args[0] != "set" && args[0] != "get") || args.Length < 2)
            {
                return "Invalid Command";
            }

            // Any input other than "set" that passed the check above is "get".
            Op action = args[0] == "set" ? Op.Set : Op.Get;
            //Now we can find out what the command format looks like
            var cmdFmt = getCommandFormat(action, args[1]);

            // One value per format entry; if fewer arguments are supplied than the format needs,
            // an error text is returned.
            object[] values = new object[cmdFmt.Length];
            // outI walks the command's parameter types while inI walks the text arguments,
            // starting after the operation and command name.
            int outI = 0;
            for (int inI = 2; outI < cmdFmt.Length; outI++, inI++)
            {
                // Fewer arguments than the format needs is rejected before anything is sent; extra
                // arguments are ignored.
                if (inI >= args.Length)
                {
                    return "Invalid Command";
                }
                // Integer parses use this hex/decimal split, but the Float and Double cases parse
                // the raw text and so accept no 0x prefix.
                var nfmt = getNumberFormat(args[inI]);
                switch (cmdFmt[outI])
                {
                    // Only the exact lowercase "true" gives 1; any other text gives 0. The UInt32
                    // box is then sent by Send_Command as a 4-byte UInt32.
                    case ParamType.Bool: values[outI] = args[inI] == "true" ? (UInt32)1 : (UInt32)0; break;
                    // For example, "0x10" against a UInt8 parameter stores byte 16, and "300"
                    // fails because it exceeds 255.
                    case ParamType.UInt8: byte uint8Value = 0; if (res = byte.TryParse(nfmt.Item1, nfmt.Item2, CultureInfo.CurrentCulture, out uint8Value)) { values[outI] = uint8Value; } break;
                    case ParamType.UInt16: UInt16 uint16Value = 0; if (res = UInt16.TryParse(nfmt.Item1, nfmt.Item2, CultureInfo.CurrentCulture, out uint16Value)) { values[outI] = uint16Value; } break;
                    case ParamType.UInt32: UInt32 uint32Value = 0; if (res = UInt32.TryParse(nfmt.Item1, nfmt.Item2, CultureInfo.CurrentCulture, out uint32Value)) { values[outI] = uint32Value; } break;
                    // Int8 is parsed as a signed byte, so it accepts -128 to 127.
                    case ParamType.Int8: sbyte int8Value = 0; if (res = sbyte.TryParse(nfmt.Item1, nfmt.Item2, CultureInfo.CurrentCulture, out int8Value)) { values[outI] = int8Value; } break;
                    case ParamType.Int16: short int16Value = 0; if (res = Int16.TryParse(nfmt.Item1, nfmt.Item2, CultureInfo.CurrentCulture, out int16Value)) { values[outI] = int16Value; } break;
                    case ParamType.Int32: int int32Value = 0; if (res = Int32.TryParse(nfmt.Item1, nfmt.Item2, CultureInfo.CurrentCulture, out int32Value)) { values[outI] = int32Value; } break;
                    case ParamType.Float: float floatValue = 0; if (res = float.TryParse(args[inI], out floatValue)) { values[outI] = floatValue; } break;
                    case ParamType.Double: double doubleValue = 0; if (res = double.TryParse(args[inI], out doubleValue)) { values[outI] = doubleValue; } break;
                    case ParamType.Data:
                        {
                            byte v = 0;
                            // A Data parameter consumes every argument from index 2 onward as
                            // bytes, so {"set","cmd","1","0xFF"} yields {1, 255}.
                            Byte[] bytesOut = new byte[args.Length - 2];
                            for (int i = 0, j = 2; i < bytesOut.Length; i++)
                            {
                                var nfmt2 = getNumberFormat(args[j]);
                                if (res = byte.TryParse(nfmt2.Item1, nfmt2.Item2, CultureInfo.CurrentCulture, out v))
                                {
                                    bytesOut[i] = v;
                                }
                                else
                                {
                                    res = false;
                                    break;
                                }
                                j++;
                            }
                            // The byte array is stored in the first slot, whatever position the
                            // Data entry has in the format.
                            values[0] = bytesOut;
                            break;
                        }
                    // Parameter types without a parser here are reported as a conversion error.
                    default: res = false; break;
                }
                // The first argument that fails to parse ends the call, and nothing is sent.
                if (res == false)
                {
                    return "Input Type Conversion Error";
                }
            }
            // Conversion runs to completion before anything is sent, so the library never receives
            // a partly converted command.
            Send_Command(action, args[1], values);
            return "";
        }

        /// <summary>
        /// Each forwarder calls its static handler directly, so an event arriving before
        /// initCallbacks has stored a handler raises NullReferenceException.
        /// </summary>
        private MgrAdminDelegate delAdm = new MgrAdminDelegate(onAdmin_Event);
        public static void onAdmin_Event(AdminEvent evt)
        {
            upAdminEvent(evt);
        }

        private MgrStatusDelegate delStat = new MgrStatusDelegate(onStatus_Event);
        public static void onStatus_Event(StatusEvent evt, String str)
        {
            upStatusEvent(evt, str);
        }

        MgrResponseDelegate delResp = new MgrResponseDelegate(_onResponse_Event);
        private MgrPushDelegate delPush = new MgrPushDelegate(onPush_Event);
        public static void onPush_Event(Op act, string command, int count, IntPtr v, Status stat)
        {
            upPushEvent(act, command, count, v, stat);
        }

        /// <summary>
        /// Decodes count RespFmt records laid out back to back at v into name/value tuples, then
        /// hands them to the response handler with the command name and status.
        /// </summary>
        public static void _onResponse_Event(string command, int count, IntPtr v, Status stat)
        {//reading data off the pointer
            RespFmt[] outp = new RespFmt[count];
            var lst = new List<Tuple<string, object>>();

            Console.WriteLine("Received onResponse_event");
            // The pointer advances by the marshalled size of one RespFmt record, so record i is
            // read at v + i × that size.
            for (int i = 0; i < count; v += Marshal.SizeOf(outp[0]), i++)//since we know the number of elements of data on the pointer, we can read the data off that one by one up to the number of elements we mentioned.
            {
                outp[i] = (RespFmt)Marshal.PtrToStructure(v, typeof(RespFmt));
                switch (outp[i].id)
                {
                    // Fixed-size byte blocks Byte2 through Byte32 and Byte96 are skipped, so they
                    // never appear in the tuples passed on.
                    case ParamType.Byte2:
                        continue;

                    case ParamType.Byte4:
                        continue;

                    case ParamType.Byte8:
                        continue;

                    case ParamType.Byte16: continue;
                    case ParamType.Byte32: continue;
                    case ParamType.Byte96: continue;
                    case ParamType.Bool:
                        {
                            // Scalar values are read through the record's value pointer, not from
                            // the record itself.
                            bool temp = (bool)Marshal.PtrToStructure(outp[i].value, typeof(bool));
                            lst.Add(Tuple.Create(outp[i].name, (Object)temp));

                            Console.Write(outp[i].name + " : ");
                            Console.WriteLine(temp);

                            continue;
                        }
                    case ParamType.Byte:
                    case ParamType.UInt8:
                        {
                            byte temp = (byte)Marshal.PtrToStructure(outp[i].value, typeof(byte));
                            lst.Add(Tuple.Create(outp[i].name, (Object)temp));

                            Console.Write(outp[i].name + " : ");
                            Console.WriteLine(temp);

                            continue;
                        }
                    case ParamType.UInt16:
                        {
                            // The 16-bit value is widened to uint, so the tuple carries a uint
                            // rather than a UInt16.
                            uint temp = (UInt16)Marshal.PtrToStructure(outp[i].value, typeof(UInt16));
                            lst.Add(Tuple.Create(outp[i].name, (Object)temp));

                            Console.Write(outp[i].name + " : ");
                            Console.WriteLine(temp);

                            continue;
                        }
                    case ParamType.UInt32:
                        {
                            uint temp = (UInt32)Marshal.PtrToStructure(outp[i].value, typeof(UInt32));
                            lst.Add(Tuple.Create(outp[i].name, (Object)temp));

                            Console.Write(outp[i].name + " : ");
                            Console.WriteLine(temp);

                            continue;
                        }
                    case ParamType.Byte64:
                    case ParamType.Byte128:
                    // Byte64, Byte128 and String records are read as raw bytes and turned into
                    // text.
                    case ParamType.String://handling this as Byte[]
                        IntPtr temp1 = (IntPtr)Marshal.PtrToStructure(outp[i].value, typeof(IntPtr));
                        var size = outp[i].size;
                        var data = new byte[size];
                        // Exactly size bytes are copied from the value pointer; the text ends at
                        // the first zero byte among them.
                        Marshal.Copy(outp[i].value, data, 0, size);
                        Console.Write(outp[i].name + " : ");
                        Console.WriteLine(BitConverter.ToString(data));
                        int length = 0;
                        // Finds the first zero byte: data {0x41, 0x42, 0x00, 0x43} gives length 2
                        // and the text "AB".
                        for (length = 0; length < data.Length && data[length] != 0; length++) ;
                        // Encoding.Default decodes the bytes with the platform's default code
                        // page.
                        var str = Encoding.Default.GetString(data, 0, length);
                        lst.Add(Tuple.Create(outp[i].name, (Object)str));
                        Console.WriteLine(str);
                        continue;
                    // Data records and unknown types are skipped as well, so the handler may
                    // receive fewer tuples than count.
                    case ParamType.Data: continue;
                    default: continue;
                }
            }
            // The handler is called even when every record was skipped, with an empty array.
            upResp(command, lst.ToArray(), stat);
            return;
        }
        /// <summary>
        /// Decodes the same record layout in the same way as _onResponse_Event, as an instance
        /// method.
        /// </summary>
        public void onResponse_Event(string command, int count, IntPtr v, Status stat)
        {//reading data off the pointer
            RespFmt[] outp = new RespFmt[count];
            var lst = new List<Tuple<string, object>>();

            Console.WriteLine("Received onResponse_event");
            for (int i = 0; i < count; v += Marshal.SizeOf(outp[0]), i++)//since we know the number of elements of data on the pointer, we can read the data off that one by one up to the number of elements we mentioned.
            {
                outp[i] = (RespFmt)Marshal.PtrToStructure(v, typeof(RespFmt));
                switch (outp[i].id)
                {
                    case ParamType.Byte2:
                        continue;

                    case ParamType.Byte4:
                        continue;

                    case ParamType.Byte8:
                        continue;

                    case ParamType.Byte16: continue;
                    case ParamType.Byte32: continue;
                    case ParamType.Byte96: continue;
                    case ParamType.Bool:
                        {
                            bool temp = (bool)Marshal.PtrToStructure(outp[i].value, typeof(bool));
                            lst.Add(Tuple.Create(outp[i].name, (Object)temp));

                            Console.Write(outp[i].name + " : ");
                            Console.WriteLine(temp);

                            continue;
                        }
                    case ParamType.Byte:
                    case ParamType.UInt8:
                        {
                            byte temp = (byte)Marshal.PtrToStructure(outp[i].value, typeof(byte));
                            lst.Add(Tuple.Create(outp[i].name, (Object)temp));

                            Console.Write(outp[i].name + " : ");
                            Console.WriteLine(temp);

                            continue;
                        }
                    case ParamType.UInt16:
                        {
                            uint temp = (UInt16)Marshal.PtrToStructure(outp[i].value, typeof(UInt16));
                            lst.Add(Tuple.Create(outp[i].name, (Object)temp));

                            Console.Write(outp[i].name + " : ");
                            Console.WriteLine(temp);

                            continue;
                        }
                    case ParamType.UInt32:
                        {
                            uint temp = (UInt32)Marshal.PtrToStructure(outp[i].value, typeof(UInt32));
                            lst.Add(Tuple.Create(outp[i].name, (Object)temp));

                            Console.Write(outp[i].name + " : ");
                            Console.WriteLine(temp);

                            continue;
                        }
                    case ParamType.Byte64:
                    case ParamType.Byte128:
                    case ParamType.String://handling this as Byte[]
                        IntPtr temp1 = (IntPtr)Marshal.PtrToStructure(outp[i].value, typeof(IntPtr));
                        var size = outp[i].size;
                        var data = new byte[size];
                        Marshal.Copy(outp[i].value, data, 0, size);
                        Console.Write(outp[i].name + " : ");
                        Console.WriteLine(BitConverter.ToString(data));
                        int length = 0;
                        for (length = 0; length < data.Length && data[length] != 0; length++) ;
                        var str = Encoding.Default.GetString(data, 0, length);
                        lst.Add(Tuple.Create(outp[i].name, (Object)str));
                        Console.WriteLine(str);
                        continue;
                    case ParamType.Data: continue;
                    default: continue;
                }
            }
            upResp(command, lst.ToArray(), stat);
            return;
        }

        //Utility to list major commands
        public String[] getSupportedCommands(string bank = "AppBank")
        {
            // An empty bank name falls back to the same default as the parameter.
            if (bank == "")
                bank = "AppBank";

            // The library returns a DATA_FORMAT whose ptr points to count consecutive pointers to
            // ANSI strings.
            var dataFormat = (DATA_FORMAT)Marshal.PtrToStructure(csGetSupportedCommands(bank), typeof(DATA_FORMAT));
            var cmds = new string[dataFormat.count];
            IntPtr ptr = dataFormat.ptr;
            for (int i = 0; i < dataFormat.count; i++)
            {
                // Each entry is a pointer to a string, so the pointer is read first and the text
                // is read from where it points, stepping IntPtr.Size bytes per entry.
                var ptr1 = (IntPtr)Marshal.PtrToStructure(ptr, typeof(IntPtr));
                cmds[i] = Marshal.PtrToStringAnsi(ptr1);
                ptr = ptr + IntPtr.Size;
            }
            return cmds;
        }
        public ParamType[] getCommandFormat(Op act, string cmd)
        {
            // The library encodes Set as 0 and every other operation as 1.
            var dataFormat = (DATA_FORMAT)Marshal.PtrToStructure(csGetCmdFormats(act == Op.Set ? 0 : 1, cmd), typeof(DATA_FORMAT));
            var cmds = new ParamType[dataFormat.count];
            IntPtr ptr = dataFormat.ptr;
            for (int i = 0; i < dataFormat.count; i++)
            {
                // Each parameter type is stored as a 4-byte int, which is why the pointer steps by
                // 4.
                cmds[i] = (ParamType)Marshal.PtrToStructure(ptr, typeof(int));
                ptr = ptr + 4;
            }
            return cmds;
        }
    }

}
