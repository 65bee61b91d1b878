namespace Assets.Scripts.General
{
    /// <summary>
    /// The buttons shown on a message box
    /// </summary>
    public enum MessageBoxButtons
    {
        /// <summary>
        /// A single OK button
        /// </summary>
        OK,

        /// <summary>
        /// OK and Cancel buttons
        /// </summary>
        OKCancel,

        /// <summary>
        /// Yes and No buttons
        /// </summary>
        YesNo
    }
}
