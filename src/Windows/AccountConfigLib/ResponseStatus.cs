/*
 * Two-valued response result: Success is 0, Failure is 1.
 */
namespace AccountConfigLib
{
    public enum ResponseStatusEnum
    {
        Success,
        Failure
    };
}
