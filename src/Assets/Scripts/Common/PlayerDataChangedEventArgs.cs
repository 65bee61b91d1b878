/*
 * Carries the new and the old player data for a change notification, both fixed once the
 * constructor has set them.
 */
using System;

namespace Assets.Scripts.Common
{
    public class PlayerDataChangedEventArgs<T> : EventArgs where T : PlayerDataBase
    {
        /// <summary>
        /// Note the argument order: the new data comes first, then the old.
        /// </summary>
        public PlayerDataChangedEventArgs(T newData, T oldData)
        {
            OldData = oldData;
            NewData = newData;
        }

        public T NewData { get; private set; }
        public T OldData { get; private set; }
    }
}
