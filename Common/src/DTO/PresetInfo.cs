/*
 * Holds a preset's display name, storage name, index and read-only flag.
 */
using System;

namespace Common.DTO
{
    public class PresetInfo
    {
        public string DisplayName { get; set; }
        public string StorageName { get; set; }
        public int Index { set; get; }
        public bool IsReadOnly { set; get; }
    }
}
