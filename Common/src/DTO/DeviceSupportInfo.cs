using System.Collections.Generic;

namespace Common.DTO
{
    /// <summary>
    /// A product's support links, e.g. its driver per architecture.
    /// </summary>
    public class DeviceSupportInfo
    {
        public IEnumerable<DeviceUri> SupportUris { get; set; }
    }
}
