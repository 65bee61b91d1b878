/*
 * Plain data holder for a push notification: the channel and recipient lists start empty, and the
 * text fields start null.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Common
{
    public class PushParams
    {
        public List<string> Channels = new List<string>();
        public List<string> FacebookRecipients = new List<string>();
        public string Alert;
        public string Title;
        public string Badge;
        public string Sound;
    }
}
