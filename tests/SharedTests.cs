/*
 * Tests the message box dialog and the saved player data. Show opens a dialog through
 * MessageBoxLauncher.Instance, steps one frame so it appears, and returns the last MessageBox
 * found. The tests take that box to be the one just opened. Coins and CoinsManager form a minimal
 * PlayerDataBase and PlayerManagerBase pair that counts its saves and records whether OnLoad ran.
 * Both player-data tests clear PlayerPrefs first, so every manager starts from a known store.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.General;
using Assets.Scripts.ScreenManagers;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The message box and the saved player data.</summary>
    public class SharedTests
    {
        private static MessageBox Show(MessageBoxButtons buttons, List<DialogResult> answers)
        {
            // answers.Add is the callback, so each answer appends one DialogResult.
            MessageBoxLauncher.Instance.Show("Quit the game?", buttons, answers.Add);
            World.Step();
            MessageBox[] boxes = UnityEngine.Object.FindObjectsOfType<MessageBox>();
            // With two dialogs open, the last one found is treated as the upper dialog.
            return boxes[boxes.Length - 1];
        }

        [Fact]
        public void EachButtonAnswersOnceAndClosesTheDialog()
        {
            World.Launch();
            var answers = new List<DialogResult>();

            MessageBox yesNo = Show(MessageBoxButtons.YesNo, answers);
            Assert.Equal("Quit the game?", yesNo.text.text);
            Assert.Equal("No", World.Label(yesNo.leftButton));
            Assert.Equal("Yes", World.Label(yesNo.rightButton));
            // The right button, Yes, answers Positive. The == null check uses Unity's equality,
            // which is true once the dialog's object is destroyed.
            World.Click("rightButton");
            Assert.Equal(new[] { DialogResult.Positive }, answers);
            Assert.True(yesNo == null);

            MessageBox okCancel = Show(MessageBoxButtons.OKCancel, answers);
            Assert.Equal("Cancel", World.Label(okCancel.leftButton));
            Assert.Equal("Ok", World.Label(okCancel.rightButton));
            // In OKCancel the left button, Cancel, answers Negative.
            World.Click("leftButton");
            Assert.Equal(new[] { DialogResult.Positive, DialogResult.Negative }, answers);
            Assert.True(okCancel == null);

            MessageBox ok = Show(MessageBoxButtons.OK, answers);
            // An OK dialog hides the left button and keeps only the right one.
            Assert.False(ok.leftButton.gameObject.activeSelf);
            Assert.Equal("Ok", World.Label(ok.rightButton));
            World.NoErrors();
        }

        [Fact]
        public void EscapeAnswersTheTopDialogOnlyAndTheMainPanelGetsItBack()
        {
            World.Launch();
            GameObject mainPanel = World.Find<MainScreenManager>().gameObject;
            var lower = new List<DialogResult>();
            var upper = new List<DialogResult>();
            MessageBox first = Show(MessageBoxButtons.YesNo, lower);
            Show(MessageBoxButtons.YesNo, upper);

            // Escape answers only the upper dialog, with Negative, and back-button focus moves to
            // the lower one. A second Escape answers the lower dialog and hands focus back to the
            // main panel.
            Engine.KeyUp(KeyCode.Escape);
            World.Step();
            Assert.Equal(new[] { DialogResult.Negative }, upper);
            Assert.Empty(lower);
            Assert.Same(first.gameObject, BackButtonReceiver.ActiveReceiver);

            Engine.KeyUp(KeyCode.Escape);
            World.Step();
            Assert.Equal(new[] { DialogResult.Negative }, lower);
            Assert.Single(upper);
            Assert.Same(mainPanel, BackButtonReceiver.ActiveReceiver);
            World.NoErrors();
        }

        private class Coins : PlayerDataBase
        {
            public int Count { get; set; }
            public int Saves { get; set; }

            /// <summary>
            /// Kept out of the saved JSON, so it only shows whether OnLoad ran on this instance.
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public bool Loaded { get; private set; }

            public override void OnSave()
            {
                // Saves is serialized, so the count is carried into the next load.
                Saves++;
            }

            public override void OnLoad()
            {
                Loaded = true;
            }
        }

        private class CoinsManager : PlayerManagerBase<Coins>
        {
            public Coins Data => PlayerData;
        }

        [Fact]
        public void PlayerDataRoundTripsAsJsonStampedWithTheBuild()
        {
            PlayerPrefs.DeleteAll();
            var manager = new CoinsManager();
            // Missing data starts fresh and is saved at once.
            Assert.True(PlayerPrefs.HasKey("PlayerData"));
            Assert.False(manager.Data.Loaded);
            int changes = 0;
            manager.PlayerDataChanged += (sender, args) => changes++;

            manager.Data.Count = 40;
            manager.SavePlayerData();
            manager.SavePlayerData();

            // Each SavePlayerData call raises PlayerDataChanged once.
            Assert.Equal(2, changes);
            Assert.Contains("\"Count\":40", PlayerPrefs.GetString("PlayerData"));
            Coins loaded = new CoinsManager().Data;
            Assert.True(loaded.Loaded);
            Assert.Equal(40, loaded.Count);
            // The count of 3 is one save at fresh creation plus two explicit saves. The stored
            // Version equals BuildVersion.Build.
            Assert.Equal(3, loaded.Saves);
            Assert.Equal(BuildVersion.Build.ToString(), loaded.Version);
        }

        [Fact]
        public void CorruptPlayerDataStartsFreshAndIsSavedAtOnce()
        {
            PlayerPrefs.DeleteAll();
            // The JSON is cut short and has a string where an int is expected.
            PlayerPrefs.SetString("PlayerData", "{\"Count\": \"many\"");

            var manager = new CoinsManager();

            Assert.Equal(0, manager.Data.Count);
            Assert.False(manager.Data.Loaded);
            // A second manager loads the fresh data saved at construction, which has exactly one
            // save recorded.
            Assert.Equal(1, new CoinsManager().Data.Saves);
        }
    }
}
