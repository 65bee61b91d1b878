/*
 * Holds game-wide constants plus sizes derived once from the main camera. The static constructor
 * measures the visible world area from Camera.main's position, orthographic size and aspect, then
 * sets popcorn, kernel and minimum pot sizes, so Camera.main must exist the first time any member
 * is read. Expression-bodied members are re-evaluated on every read.
 */
using System;
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.General
{
    static class GlobalConstants
    {
        public static string NoInternetMsg => "No Internet connection found. Please try again later.";
        public static string GenericErrorMsg => "An error occuried. Please try again later.";

        static GlobalConstants()
        {
            // Orthographic size is half the view height in world units, and width is height times
            // aspect; for example, size 5 and aspect 0.5625 give 5.625 by 10.
            Vector2 unitsSizeVector = new Vector2(Camera.main.aspect * Camera.main.orthographicSize * 2, Camera.main.orthographicSize * 2);
            Rect area = new Rect(
                Camera.main.transform.position.x - unitsSizeVector.x / 2,
                Camera.main.transform.position.y - unitsSizeVector.y / 2,
                unitsSizeVector.x,
                unitsSizeVector.y);
            
            ScreenAreaInUnits = new Bounds(area.center, area.size);
            PopcornSize = 0.528f;
            KernelSize = 0.16800001f;
            // With PopcornSize 0.528, eight popcorns make 4.224, which beats the floor of 4, so
            // MinPotHeight is 4.224.
            MinPotHeight = Math.Max(4f, PopcornSize * 8f);
        }

        public static Bounds ScreenAreaInUnits { get; private set; }
        public static float ScreenIntroDuration => 0.2f;
        
        public static float PopcornSize { get; private set; }
        public static float KernelSize { get; private set; }
        public static float MinPotHeight { get; private set; }
        public static float MinPotScale => 0.5f;

        /// <summary>
        /// Evaluated on each read, so the cap follows whatever GameHelper reports at that moment.
        /// </summary>
        public static int MaxPopcorns => GameHelper.IsOnDesktopPlatform() ? 200 : 150;

        public static string HighScoreKey => "HighScore";
        

        #region Rates
        public static string CurrencyIdentifier => "coin";
        public static int SkinUnlockCost => 100;
        public static int LevelVidRewardCoins => 10;
        public static int LevelFinishRewardCoins => 5;
        public static int InitialGiveAwayCoins => 200;
        public static int FacebookLikeCoins => 20;
        public static int StoreVidRewardCoins => 20;

        #endregion

        /// <summary>
        /// With KernelSize 0.168 this is about 0.084 units.
        /// </summary>
        public static float PotCoverMovementThreshold => KernelSize * 0.5f; 

    }
}
