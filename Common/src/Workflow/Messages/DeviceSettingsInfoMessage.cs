/*
 * Carries five byte-sized device readings and three flags through the workflow as a
 * WorkflowMessage.
 */
namespace Common.Workflow.Messages
{
    public class DeviceSettingsInfoMessage : WorkflowMessage
    {
        public byte BatteryLevel { get; set; }
        public byte JackAttached { get; set; }
        public byte ConnectionState { get; set; }
        public byte MicMonitorVolume { get; set; }
        public byte TonesVolume { get; set; }
        public bool ClosingApp { get; set; }
        public bool ShouldRefresh { get; set; }
        public bool ShouldStartBgThread { get; set; }

        /// <summary>
        /// Copies all eight properties into a new instance. All of them are value types, so
        /// changing the clone leaves this message unchanged. A property added to the class is lost
        /// in clones unless it is also copied here.
        /// </summary>
        protected override WorkflowMessage OnClone()
        {
            return new DeviceSettingsInfoMessage()
            {
                BatteryLevel = BatteryLevel,
                JackAttached = JackAttached,
                ConnectionState = ConnectionState,
                MicMonitorVolume = MicMonitorVolume,
                TonesVolume = TonesVolume,
                ClosingApp = ClosingApp,
                ShouldRefresh = ShouldRefresh,
                ShouldStartBgThread = ShouldStartBgThread
            };
        }
    }
}
