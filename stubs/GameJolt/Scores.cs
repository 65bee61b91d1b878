// Stand-in for the online score service's client (GameJolt.API): a plain stand-in that keeps each
// submitted entry in memory and answers success. No server is reached.
using System;
using System.Collections.Generic;

namespace GameJolt.API
{
    public static class Scores
    {
        /// <summary>The entries submitted since the program started: value and text.</summary>
        public static readonly List<KeyValuePair<int, string>> Submitted = new List<KeyValuePair<int, string>>();

        public static void Add(int value, string text, int tableID = 0, string extraData = "", Action<bool> callback = null)
        {
            Submitted.Add(new KeyValuePair<int, string>(value, text));
            callback?.Invoke(true);
        }
    }
}
