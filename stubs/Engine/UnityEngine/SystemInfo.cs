// Stand-in for the engine's SystemInfo: what it can tell of this machine; no graphics device.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public enum GraphicsDeviceType
    {
        Null = 4
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Gives the OS architecture, such as X64, unlike Unity, which gives the machine's model
        /// name.
        /// </summary>
        public static string deviceModel { get { return RuntimeInformation.OSArchitecture.ToString(); } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.Null; } }
        public static string graphicsDeviceVendor { get { return string.Empty; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static bool graphicsMultiThreaded { get { return false; } }
        public static int maxTextureSize { get { return 16384; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// Gives the process architecture, unlike Unity, which gives the processor's name.
        /// </summary>
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int systemMemorySize
        {
            get
            {
                // MemTotal in /proc/meminfo, in kB; 0 where the machine doesn't say.
                string line = System.IO.File.Exists("/proc/meminfo") ? System.IO.File.ReadAllLines("/proc/meminfo")[0] : string.Empty;
                long kb;
                return long.TryParse(new string(Array.FindAll(line.ToCharArray(), char.IsDigit)), out kb) ? (int)(kb >> 10) : 0;
            }
        }
    }
}
