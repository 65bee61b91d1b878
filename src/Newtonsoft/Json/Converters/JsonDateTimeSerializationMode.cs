namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// Specifies how <see cref="DateTime"/> and <see cref="DateTimeOffset"/> objects are serialized when writing JSON.
    /// </summary>
    public enum JsonDateTimeSerializationMode
    {
        /// <summary>
        /// Specifies that the JSON string should be serialized with <see cref="DateTime.ToLocalTime()"/> or <see cref="DateTimeOffset.ToLocalTime()"/>.
        /// </summary>
        Local,

        /// <summary>
        /// Specifies that the JSON string should be serialized with <see cref="DateTime.ToUniversalTime()"/> or <see cref="DateTimeOffset.ToUniversalTime()"/>.
        /// </summary>
        Utc,

        /// <summary>
        /// Specifies that the JSON string should be serialized as-is. No special conversion is made while serializing.
        /// </summary>
        Unspecified,

        /// <summary>
        /// Specifies that the JSON string should be serialized in UTC format for UTC dates and will include the timezone offset for all other dates.
        /// </summary>
        RoundtripKind
    }
}
