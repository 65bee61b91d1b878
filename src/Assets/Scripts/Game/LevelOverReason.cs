/*
 * Reasons a level can end, with None as no reason.
 */
namespace Assets.Scripts.Game
{
    internal enum LevelOverReason
    {
        None,
        InsuffiecentPopcorn,
        PopcornOverflow,
        Retry,
        Timeout
    }
}
