/*
 * Declares an empty class with no members.
 */
namespace Assets.Scripts.General
{
    class PopcornEmitter
    {
    }
}
