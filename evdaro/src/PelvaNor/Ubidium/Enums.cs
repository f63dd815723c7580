/*
 * Declare the protobuf enum types used by the Ubidium gRPC messages that the timing client reads,
 * such as passings and status. Each member's OriginalName attribute keeps the name written in the
 * protobuf definition, which Google.Protobuf uses in reflection and in its JSON form, while the C#
 * member name drops the type prefix. In every enum 0 is the unknown or unspecified member, which
 * is the value a field holds when the message does not set it.
 */
using System.Runtime;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PelvaNor.Ubidium
{
    /// <summary>
    /// Unspecified (0) means the field was not set, while None (1) is a separate value that the
    /// device sends on purpose.
    /// </summary>
    public enum PowerSource
    {
        [global::Google.Protobuf.Reflection.OriginalName("POWER_SOURCE_UNSPECIFIED")] Unspecified = 0,
        [global::Google.Protobuf.Reflection.OriginalName("POWER_SOURCE_NONE")] None = 1,
        [global::Google.Protobuf.Reflection.OriginalName("POWER_SOURCE_AC")] Ac = 2,
        [global::Google.Protobuf.Reflection.OriginalName("POWER_SOURCE_DC")] Dc = 3,
        [global::Google.Protobuf.Reflection.OriginalName("POWER_SOURCE_USBPD")] Usbpd = 4,
        [global::Google.Protobuf.Reflection.OriginalName("POWER_SOURCE_POE")] Poe = 5,
    }

    public enum ActiveStatus
    {
        [global::Google.Protobuf.Reflection.OriginalName("ACTIVE_STATUS_UNKNOWN")] Unknown = 0,
        [global::Google.Protobuf.Reflection.OriginalName("ACTIVE_STATUS_INITIALIZING")] Initializing = 1,
        [global::Google.Protobuf.Reflection.OriginalName("ACTIVE_STATUS_RUNNING")] Running = 2,
        [global::Google.Protobuf.Reflection.OriginalName("ACTIVE_STATUS_UPDATING")] Updating = 3,
        [global::Google.Protobuf.Reflection.OriginalName("ACTIVE_STATUS_FAILED")] Failed = 4,
    }

    /// <summary>
    /// Ok is only one of four set values, so a check for Bad alone does not catch Mute or
    /// Unavailable.
    /// </summary>
    public enum ElementStatus
    {
        [global::Google.Protobuf.Reflection.OriginalName("ELEMENT_STATUS_UNKNOWN")] Unknown = 0,
        [global::Google.Protobuf.Reflection.OriginalName("ELEMENT_STATUS_OK")] Ok = 1,
        [global::Google.Protobuf.Reflection.OriginalName("ELEMENT_STATUS_BAD")] Bad = 2,
        [global::Google.Protobuf.Reflection.OriginalName("ELEMENT_STATUS_MUTE")] Mute = 3,
        [global::Google.Protobuf.Reflection.OriginalName("ELEMENT_STATUS_UNAVAILABLE")] Unavailable = 4,
    }

    /// <summary>
    /// Idle is a third state of its own, apart from both Discharging and Charging, so "not
    /// charging" does not mean discharging.
    /// </summary>
    public enum BatteryState
    {
        [global::Google.Protobuf.Reflection.OriginalName("BATTERY_STATE_UNSPECIFIED")] Unspecified = 0,
        [global::Google.Protobuf.Reflection.OriginalName("BATTERY_STATE_DISCHARGING")] Discharging = 1,
        [global::Google.Protobuf.Reflection.OriginalName("BATTERY_STATE_CHARGING")] Charging = 2,
        [global::Google.Protobuf.Reflection.OriginalName("BATTERY_STATE_IDLE")] Idle = 3,
    }

    public enum UpdateSeverity
    {
        [global::Google.Protobuf.Reflection.OriginalName("UPDATE_SEVERITY_UNKNOWN")] Unknown = 0,
        [global::Google.Protobuf.Reflection.OriginalName("UPDATE_SEVERITY_NORMAL")] Normal = 1,
        [global::Google.Protobuf.Reflection.OriginalName("UPDATE_SEVERITY_CRITICAL")] Critical = 2,
    }

    public enum TransponderType
    {
        [global::Google.Protobuf.Reflection.OriginalName("TRANSPONDER_TYPE_UNKNOWN")] Unknown = 0,
        [global::Google.Protobuf.Reflection.OriginalName("TRANSPONDER_TYPE_BIB")] Bib = 1,
        [global::Google.Protobuf.Reflection.OriginalName("TRANSPONDER_TYPE_TRIATHLON")] Triathlon = 2,
        [global::Google.Protobuf.Reflection.OriginalName("TRANSPONDER_TYPE_HUTAG")] Hutag = 3,
        [global::Google.Protobuf.Reflection.OriginalName("TRANSPONDER_TYPE_SHOE")] Shoe = 4,
    }

    /// <summary>
    /// Auto (4) sits between Medium (3) and Maximum (5). Comparing values numerically therefore
    /// does not order power levels, because Auto is greater than Medium but is not a level.
    /// </summary>
    public enum PassivePower
    {
        [global::Google.Protobuf.Reflection.OriginalName("PASSIVE_POWER_UNKNOWN")] Unknown = 0,
        [global::Google.Protobuf.Reflection.OriginalName("PASSIVE_POWER_MINIMUM")] Minimum = 1,
        [global::Google.Protobuf.Reflection.OriginalName("PASSIVE_POWER_LOW")] Low = 2,
        [global::Google.Protobuf.Reflection.OriginalName("PASSIVE_POWER_MEDIUM")] Medium = 3,
        [global::Google.Protobuf.Reflection.OriginalName("PASSIVE_POWER_AUTO")] Auto = 4,
        [global::Google.Protobuf.Reflection.OriginalName("PASSIVE_POWER_MAXIMUM")] Maximum = 5,
    }

}
