/*
 * Settings and flags held in static properties, so the whole process shares one copy, which starts
 * at 0, false or null until other code sets it. Newtonsoft skips static properties by default, so
 * deserializing an instance of this class fills none of them. ApiPort, NotificationsPort, Version,
 * Name and Ssl also appear in UdpResponse with the same names and types.
 */
using Newtonsoft.Json;
using System;

namespace OBDAVIO.RSAClient.Models
{
    public class JalsaliaAppSettings
    {

        /// <summary>
        /// port to request operation
        /// </summary>
        public static int ApiPort { get; set; }

        /// <summary>
        ///  port to receive events
        /// </summary>
        public static int NotificationsPort { get; set; }

        /// <summary>
        ///  port to send event
        /// </summary>
        public static string OutputEventUdp { get; set; }

        /// <summary>
        /// software version
        /// </summary>
        public static string Version { get; set; }

        /// <summary>
        /// sofware name
        /// </summary>
        public static string Name { get; set; }

        public static bool Ssl { get; set; }

        public static string address { get; set; }

        public static string ApiToken { get; set; }

        public static string PressurePlateLicensed { get; set; }
        public static string authenticated { get; set; }
        public static bool LicenseStatus { get; set; }
        public static bool IsMeasurementStarted { get; set; }
        public static bool IsMeasurementLoaded { get; set; }
        /// <summary>
        /// An integer count, not a flag, so it can hold more than one start.
        /// </summary>
        public static int LiveStreamStartedCount { get; set; }
        public static bool IsLiveStreamThreadRunning { get; set; }

        public static string MeasurementName { get; set; }
        public static bool StaticScanRotate180Degrees { get; set; }
        public static bool DynamicScanRotateToNorthOrientation { get; set; }

        public static bool LogRSAClientInfo { get; set; }
    }
}
