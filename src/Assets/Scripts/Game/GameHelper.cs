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
        /// True unless the game runs on a mobile platform.
        /// </summary>
        public static bool IsOnDesktopPlatform()
        {
            return !UnityEngine.Application.isMobilePlatform;
        }
    }
}
