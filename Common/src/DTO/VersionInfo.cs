using System;

namespace Common.DTO
{
    /// <summary>
    /// A four-part version (major.minor.release.optional), ordered part by part.
    /// </summary>
    public class VersionInfo : IComparable<VersionInfo>, IComparable
    {
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
        public int ReleaseVersion { get; set; }
        public int OptionalVersion { get; set; }

        public int CompareTo(VersionInfo other)
        {
            // Any instance is greater than null.
            if (other == null) return 1;
            int c = MajorVersion.CompareTo(other.MajorVersion);
            if (c == 0) c = MinorVersion.CompareTo(other.MinorVersion);
            if (c == 0) c = ReleaseVersion.CompareTo(other.ReleaseVersion);
            if (c == 0) c = OptionalVersion.CompareTo(other.OptionalVersion);
            return c;
        }

        public int CompareTo(object obj)
        {
            // An object that is not a VersionInfo becomes null through as, so it compares as
            // smaller instead of throwing.
            return CompareTo(obj as VersionInfo);
        }

        private static int Compare(VersionInfo a, VersionInfo b)
        {
            if (a == null) return b == null ? 0 : -1;
            return a.CompareTo(b);
        }

        public static bool operator <(VersionInfo a, VersionInfo b) { return Compare(a, b) < 0; }
        public static bool operator >(VersionInfo a, VersionInfo b) { return Compare(a, b) > 0; }
        public static bool operator <=(VersionInfo a, VersionInfo b) { return Compare(a, b) <= 0; }
        public static bool operator >=(VersionInfo a, VersionInfo b) { return Compare(a, b) >= 0; }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3}", MajorVersion, MinorVersion, ReleaseVersion, OptionalVersion);
        }
    }
}
