using System;
using Common;
namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// Encapsulates all of the information needed to 
    /// register an operation to a device on a fixed
    /// interval.
    /// </summary>
    public class ScheduledDeviceOperationMessage
    {
        public const string KEY_ADD_OP = "SDO_ADD_OPP";
        /// <summary>
        /// The device that will be receiving the operationn.
        /// </summary>
        /// <value>The device.</value>
        public CommonDevice Device { get; protected set; }

        /// <summary>
        /// The operation that will be performed.
        /// </summary>
        /// <value>The operation.</value>
        public Action<CommonDevice, object> Operation { get; protected set; }

        /// <summary>
        /// Additional data that may be required for
        /// processing of an operation
        /// </summary>
        /// <value>The data.</value>
        public object Data { get; protected set; }


        /// <summary>
        /// The interval in seconds.
        /// </summary>
        /// <value>The interval in seconds.</value>
        public int IntervalInSeconds { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:BravoLio.Bridge.Model.ScheduledDeviceOperationMessage"/> class.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="operation">Operation.</param>
        /// <param name="intervalInSeconds">Interval in seconds.</param>
        /// <param name="data">Data.</param>
        public ScheduledDeviceOperationMessage(CommonDevice device, Action<CommonDevice, object> operation, int intervalInSeconds, object data = null)
        {
            // No argument is checked, so a null device or operation is stored as given.
            Device = device;
            Operation = operation;
            Data = data;
            // The chain multiplies this by 1000, so 5 here means 5000 ms, which is five timer
            // ticks.
            IntervalInSeconds = intervalInSeconds;
        }
    }
}
