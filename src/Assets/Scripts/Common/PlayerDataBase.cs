/*
 * Base for saved player data: Version is stamped on each save, and OnSave/OnLoad hooks run around
 * serialization.
 */
namespace Assets.Scripts.Common
{
    public abstract class PlayerDataBase
    {
        protected PlayerDataBase()
        {
        }

        public string Version { get; set; }

        public virtual void OnSave()
        {
        }

        public virtual void OnLoad()
        {
        }
    }
}
