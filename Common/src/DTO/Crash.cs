using System;
using System.Collections.Generic;

namespace Common.DTO
{
    /// <summary>
    /// An unhandled error of the app, sent to the server with the app version and the application
    /// ids of the connected devices.
    /// </summary>
    public class Crash
    {
        public VersionInfo AppVersion { get; set; }
        public string Exception { get; set; }
        public IEnumerable<int> DeviceApplicationIds { get; set; }
        public string Note { get; set; }

        public Crash(VersionInfo appVersion, Exception exception, IEnumerable<int> deviceApplicationIds, string note)
        {
            AppVersion = appVersion;
            Exception = exception.ToString();
            DeviceApplicationIds = deviceApplicationIds;
            Note = note;
        }
    }
}
