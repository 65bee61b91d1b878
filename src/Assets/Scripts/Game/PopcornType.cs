namespace Assets.Scripts.Game
{
    /// <summary>
    /// Models what type of popcorn a single popcorn object is.
    /// </summary>
    public enum PopcornType
    {
        /// <summary>
        /// A regular default popcorn
        /// </summary>
        Default,

        /// <summary>
        /// A burnt kernel, will never pop
        /// </summary>
        Burnt,

        /// <summary>
        /// Like a default popcorn but twice the size (and therefore mass) of a normal kernel
        /// </summary>
        Massive
    }
}
