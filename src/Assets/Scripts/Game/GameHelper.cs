namespace Assets.Scripts.Game
{
    static class GameHelper
    {
        /// <summary>
        /// Always returns true as written.
        /// </summary>
        public static bool IsInternetAvailable()
        {
            return true;
        }

        /// <summary>
        /// Always returns true, so the desktop retry button is chosen whenever it starts active.
        /// </summary>
        public static bool IsOnDesktopPlatform()
        {
            return true;
        }
    }
}
