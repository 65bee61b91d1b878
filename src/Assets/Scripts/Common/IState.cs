/*
 * Contract for a state activated with an object payload, later deactivated.
 */
namespace Assets.Scripts.Common
{
    public interface IState
    {
        void Activate(object obj);
        void Deactivate();
    }
}
