namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies that a property is required when serializing and deserializing.
    /// </summary>
    public enum Required
    {
        /// <summary>
        /// A property is not required and default value handling is used.
        /// </summary>
        Default = 0,

        /// <summary>
        /// A property is not required.
        /// The default value for the type must be defined.
        /// </summary>
        AllowNull = 1,

        /// <summary>
        /// A property is required to be present.
        /// Its value can be null only if it is a value type.
        /// </summary>
        Always = 2
    }
}
