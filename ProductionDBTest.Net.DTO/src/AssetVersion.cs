/*
 * Pairs a four-part numeric version (Major.Minor.Release.Optional) with identifying text:
 * platform, application, asset name and an optional sub-key. Equality, hashing, ordering and every
 * comparison operator look only at the four numbers, so records for different assets with the same
 * numbers are equal. ToPlatformVersionString and HydrateFromPlatformVersionString carry just the
 * numbers as a dotted string, while ToString adds the identifying text for display.
 */
using System;
using System.Linq;
using System.Text;

using Newtonsoft.Json;

namespace ProductionDBTest.Net.DTO
{
    public class AssetVersion : IComparable, ICloneable
    {
        public string Platform { get; set; }
        public string Application { get; set; }
        public string AssetName { get; set; }
        public string SubKey { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Release { get; set; }
        public int Optional { get; set; }

        public String ToPlatformVersionString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(Major);
            sb.Append(".");
            sb.Append(Minor);
            sb.Append(".");
            sb.Append(Release);
            sb.Append(".");
            sb.Append(Optional);

            return sb.ToString();
        }

        public static AssetVersion HydrateFromPlatformVersionString(String pfVersion)
        {
            String[] substrings = pfVersion.Split('.');
            var retVal = new AssetVersion();

            retVal.Major = Convert.ToInt32(substrings[0]);
            retVal.Minor = Convert.ToInt32(substrings[1]);
            retVal.Release = Convert.ToInt32(substrings[2]);
            retVal.Optional = Convert.ToInt32(substrings[3]);

            return retVal;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(Platform);
            sb.Append(" | ");
            sb.Append(Application);
            if (!string.IsNullOrEmpty(SubKey))
            {
                sb.Append("|");
                sb.Append(SubKey);
            }
            sb.Append(": ");
            sb.Append(Major);
            sb.Append(".");
            sb.Append(Minor);
            sb.Append(".");
            sb.Append(Release);
            sb.Append(".");
            sb.Append(Optional);
            sb.Append(" - ");
            sb.Append(AssetName);

            return sb.ToString();
        }

        public override bool Equals(object obj)
        {
            var version = obj as AssetVersion;
            if (version == null)
            {
                return false;
            }

            // Platform, Application, AssetName and SubKey are ignored, which matches GetHashCode
            // using only the numbers.
            return (Major == version.Major && Minor == version.Minor && Release == version.Release && Optional == version.Optional);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return Major.GetHashCode() ^ Minor.GetHashCode() ^ Release.GetHashCode() ^ Optional.GetHashCode();
            }
        }

        /// <summary>
        /// A null argument sorts below any instance. Any other non-AssetVersion argument throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            var version = obj as AssetVersion;
            if (version == null)
            {
                throw new ArgumentException("obj");
            }

            return this.CompareTo(version);
        }

        public int CompareTo(AssetVersion other)
        {
            if (ReferenceEquals(other, null))
            {
                return 1;
            }

            if (Major > other.Major)
            {
                return 1;
            }
            if (Major < other.Major)
            {
                return -1;
            }

            if (Minor > other.Minor)
            {
                return 1;
            }
            if (Minor < other.Minor)
            {
                return -1;
            }

            if (Release > other.Release)
            {
                return 1;
            }
            if (Release < other.Release)
            {
                return -1;
            }

            return Optional.CompareTo(other.Optional);
        }

        /// <summary>
        /// Null counts as the smallest value, and two nulls compare as 0. This lets &lt; and &gt;
        /// accept null operands.
        /// </summary>
        public static int Compare(AssetVersion left, AssetVersion right)
        {
            if (ReferenceEquals(left, right))
            {
                return 0;
            }
            if (ReferenceEquals(left, null))
            {
                return -1;
            }

            return left.CompareTo(right);
        }

        public static bool operator ==(AssetVersion left, AssetVersion right)
        {
            // ReferenceEquals is used here because == would call this same operator again and
            // recurse.
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }

            return left.Equals(right);
        }

        public static bool operator !=(AssetVersion left, AssetVersion right)
        {
            return !(left == right);
        }

        public static bool operator <(AssetVersion left, AssetVersion right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator >(AssetVersion left, AssetVersion right)
        {
            return Compare(left, right) > 0;
        }

        public static bool operator <=(AssetVersion left, AssetVersion right)
        {
            // This == resolves to the overload above, so a null operand is caught. Unlike < and >,
            // this operator throws on null rather than ordering it.
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }
            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            return (left < right || left == right);
        }

        public static bool operator >=(AssetVersion left, AssetVersion right)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }
            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            return (left > right || left == right);
        }

        /// <summary>
        /// The strings are immutable, so copying the references still leaves the copy independent
        /// of the original.
        /// </summary>
        public object Clone()
        {
            var temp = new AssetVersion();

            temp.Platform = this.Platform;
            temp.Application = this.Application;
            temp.AssetName = this.AssetName;
            temp.SubKey = this.SubKey;
            temp.Major = this.Major;
            temp.Minor = this.Minor;
            temp.Release = this.Release;
            temp.Optional = this.Optional;

            return temp;
        }
    }
}
