/*
 * Keeps one player-data object in memory and stores it as JSON under a single PlayerPrefs key. The
 * constructor loads from disk; if nothing is stored or it fails to parse, it creates a default T
 * and writes it back at once. Saving runs OnSave, stamps the build version, writes and flushes the
 * prefs, and then raises PlayerDataChanged. Loading runs OnLoad only on an object that parsed.
 */
using System;
using System.Globalization;
using UnityEngine;
using Newtonsoft.Json;

namespace Assets.Scripts.Common
{
    public class PlayerManagerBase<T> where T : PlayerDataBase, new()
    {
        #region Constructors

        protected PlayerManagerBase()
        {
            PlayerData = GetPlayerDataFromDisk();
            if (PlayerData == null)
            {
                PlayerData = new T();
                SavePlayerData();
            }
        }

        #endregion

        #region Private Fields
        private const string PlayerDataKey = "PlayerData";
        private readonly object _saveLock = new object();
        #endregion

        #region Implement Properties

        protected T PlayerData { get; set; }

        #endregion


        #region Implement Methods
        public void SavePlayerData()
        {
            SavePlayerData(PlayerData);
        }

        public void SavePlayerData(T playerData)
        {
            if (playerData == null)
                return;
            // The lock makes the hook, version stamp, write, flush and event run as one step for
            // each call, so concurrent saves cannot interleave.
            lock (_saveLock)
            {
                playerData.OnSave();
                playerData.Version = BuildVersion.Build.ToString(CultureInfo.InvariantCulture);
                PlayerPrefs.SetString(PlayerDataKey, JsonConvert.SerializeObject(playerData));
                PlayerPrefs.Save();
                if (PlayerDataChanged != null)
                    PlayerDataChanged(this, EventArgs.Empty);
            }
        }

        public T GetPlayerDataFromDisk()
        {
            if (!PlayerPrefs.HasKey(PlayerDataKey))
                return null;
            T player;
            // Unparseable JSON is treated like missing data and returns null, which makes the
            // constructor start fresh.
            try
            {
                player = JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(PlayerDataKey));
            }
            catch (Exception)
            {
                player = null;
            }
            if (player != null)
            {
                player.OnLoad();
            }
            return player;
        }

        /// <summary>
        /// Класс, содержащий данные игрока, изменился
        /// </summary>
        public event EventHandler PlayerDataChanged;

        #endregion

    }
}
