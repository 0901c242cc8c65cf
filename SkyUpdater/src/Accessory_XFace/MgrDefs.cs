/*
 * Declares the manager's callback signatures for command responses, pushed values, admin events
 * and status events.
 */
using System;

namespace Accessory_XFace
{
	internal delegate void MgrResponseDelegate (string command, int count, IntPtr v, Status stat);
	internal delegate void MgrPushDelegate (Op act, string command, int count, IntPtr v, Status stat);
	internal delegate void MgrAdminDelegate (AdminEvent evt);
	internal delegate void MgrStatusDelegate (StatusEvent evt, string str);
}
