namespace Assets.Scripts.Common
{
    /// <summary>
    /// The build number that saved player data is stamped with.
    /// </summary>
    public static class BuildVersion
    {
        public const int Build = 1;
    }
}
