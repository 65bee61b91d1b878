namespace Assets.Scripts.General
{
    /// <summary>
    /// Encapsulates the response of a <see cref="MessageBox"/>
    /// </summary>
    public enum DialogResult
    {
        /// <summary>
        /// The Yes or OK response
        /// </summary>
        Positive,

        /// <summary>
        /// The No or Cancel response.
        /// </summary>
        Negative
    }
}
