/*
 * Outcome of an operation: None, Success, Failure or Cancelled.
 */
namespace Assets.Scripts.Common
{
    public enum ResultStatus
    {
        None,
        Success,
        Failure,
        Cancelled
    }
}
