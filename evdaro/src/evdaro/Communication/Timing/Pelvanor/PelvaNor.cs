namespace evdaro.Communication.Timing.Pelvanor
{
    /// <summary>
    /// The channel names that the gRPC timing device's passings and markers get. Inside this namespace
    /// the name PelvaNor means this class, so the generated protobuf code is reached as
    /// global::PelvaNor.Ubidium.
    /// </summary>
    public static class PelvaNor
    {
        /// <summary>
        /// An active passing's channel: the default channel of the settings when one is set, else
        /// the device's channel and loop, e.g. "2.1".
        /// </summary>
        public static string GetPassingsChannel(string channel, string loopId, string defaultChannel)
        {
            return string.IsNullOrEmpty(defaultChannel) ? channel + "." + loopId : defaultChannel;
        }

        /// <summary>
        /// A marker's channel: the default channel of the settings when one is set, else "M" and the
        /// device's channel and loop, e.g. "M2.1", so mappings can tell markers from passings.
        /// </summary>
        public static string GetMarkerChannel(string channel, string loopId, string defaultChannel)
        {
            return string.IsNullOrEmpty(defaultChannel) ? "M" + GetPassingsChannel(channel, loopId, defaultChannel) : defaultChannel;
        }
    }
}
