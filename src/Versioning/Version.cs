/*
 * Represents a major.minor.build version that is parsed from a text resource, printed in plain or
 * zero-padded form, and compared through one packed integer. Load reads the resource and falls
 * back to 0.0.0 when the file is missing or unparsable. Each Increase method loads the version,
 * bumps one part, resets the lower parts and hands the result to Save.
 */
using System;
using System.Text.RegularExpressions;

using UnityEngine;
using DorlaRia;

namespace Versioning
{
    public struct Version
    {
        public const string VERSION_FILE_NAME = "Configs/Version";
        public const string VERSION_FILE_NAME_RESOURCES = "Assets/Resources/" + VERSION_FILE_NAME + ".txt";
        /// <summary>
        /// Minor gets 2 decimal digits and build gets 3, and with 1 for major this gives ALL_DIGITS
        /// = 6. The packing shifts come from these widths, and ToPaddedString pads to them.
        /// </summary>
        private const int BUILD_DIGITS = 3;
        private const int MINOR_DIGITS = 2;
        private const int MINIMUM_MAJOR_DIGITS = 1;
        private const int ALL_DIGITS = BUILD_DIGITS + MINOR_DIGITS + MINIMUM_MAJOR_DIGITS;

        /// <summary>
        /// Matches only three dot-separated runs of decimal digits spanning the whole string, such
        /// as "1.4.12". Leading or trailing spaces make the match fail.
        /// </summary>
        public static Regex rexVersionNumber = new Regex(@"^(?<major>[0-9]"
            + @"+)\.(?<minor>[0-9]"
            + @"+)\.(?<build>[0-9]"
            + @"+)$");

        public readonly int Major;
        public readonly int Minor;
        public readonly int Build;

        /// <summary>
        /// Packs the version as major × 100000 + minor × 1000 + build, so 2.5.17 gives 205017.
        /// Ordering stays correct only while minor is below 100 and build is below 1000.
        /// </summary>
        public int AsNumber
        {
            get { return GetVersionAsNumber(Major, Minor, Build); }
        }

        public Version(int major, int minor, int build)
        {
            this.Major = major;
            this.Minor = minor;
            this.Build = build;
        }

        public override string ToString()
        {
            return $"{Major}.{Minor}.{Build}";
        }

        public string ToMajorMinorString()
        {
            return $"{Major}.{Minor}";
        }

        /// <summary>
        /// Pads minor to 2 digits and build to 3, so 1.4.7 becomes "1.04.007".
        /// </summary>
        public string ToPaddedString()
        {
            return String.Format("{0}.{1:D" + MINOR_DIGITS + "}.{2:D" + BUILD_DIGITS + "}", Major, Minor, Build);
        }

        /// <summary>
        /// Compares the packed numbers, so 1.9.0 (109000) is lower than 1.10.0 (110000).
        /// </summary>
        public bool IsLowerThan(Version other)
        {
            return AsNumber < other.AsNumber;
        }

        public static int GetVersionAsNumber(int major, int minor, int build)
        {
            return (major * ShiftBy(ALL_DIGITS - MINIMUM_MAJOR_DIGITS))
                + (minor * ShiftBy(ALL_DIGITS - MINIMUM_MAJOR_DIGITS - MINOR_DIGITS))
                + (build);
        }

        /// <summary>
        /// Mathf.Pow works in float, and the exponents used here (5 and 3) give exact powers that
        /// survive the cast to int.
        /// </summary>
        private static int ShiftBy(int e)
        {
            return (int)Mathf.Pow(10, e);
        }

        private static void UpdateDeviceBundleVersionInEditor(Version version) {
        }

        /// <summary>
        /// A missing resource leaves versionAsset null, so reading text throws
        /// NullReferenceException. That exception and the ArgumentException from a failed parse
        /// both log a warning and return the default 0.0.0. Any other exception is rethrown.
        /// </summary>
        public static Version Load() {
            TextAsset versionAsset = Resources.Load<TextAsset>(VERSION_FILE_NAME);

            try {
                Version loadedVersion = GetVersionFromString(versionAsset.text);
                UpdateDeviceBundleVersionInEditor(loadedVersion);
                return loadedVersion;
            }
            catch (Exception e) {
                if(e is ArgumentException || e is NullReferenceException) {
                    JPDebug.LogWarning("Version", e.Message);
                    return new Version();
                }
                throw;
            }
        }

        public static void Save(Version version)
        {
        }

        /// <summary>
        /// Int32.Parse can still throw OverflowException for a part too long for an int, such as
        /// "99999999999". That is not an ArgumentException, so Load rethrows it.
        /// </summary>
        public static Version GetVersionFromString(String versionString)
        {
            Match m = rexVersionNumber.Match(versionString);

            if (m.Success)
            {
                int major = Int32.Parse(m.Groups["major"].Value);
                int minor = Int32.Parse(m.Groups["minor"].Value);
                int build = Int32.Parse(m.Groups["build"].Value);
                return new Version(major, minor, build);
            }
            
            throw new ArgumentException("Version: Could not be parsed: " + versionString);
        }

        /// <summary>
        /// Resets minor and build, so 1.4.12 becomes 2.0.0.
        /// </summary>
        public static void IncreaseMajorNumber()
        {
            var version = Load();
            Version newVersion = new Version(version.Major + 1, 0, 0);
            Save(newVersion);
        }

        /// <summary>
        /// Resets build, so 1.4.12 becomes 1.5.0.
        /// </summary>
        public static void IncreaseMinorNumber()
        {
            var version = Load();
            Version newVersion = new Version(version.Major, version.Minor + 1, 0);
            Save(newVersion);
        }

        /// <summary>
        /// Changes only the build part, so 1.4.12 becomes 1.4.13.
        /// </summary>
        public static void IncreaseBuildNumber()
        {
            var version = Load();
            Version newVersion = new Version(version.Major, version.Minor, version.Build + 1);
            Save(newVersion);
        }
    }
}
