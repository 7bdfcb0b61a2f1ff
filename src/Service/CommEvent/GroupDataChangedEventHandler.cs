/*
 * Defines a parameterless, void-returning delegate type, so subscribers receive no details about
 * the change.
 */
namespace VALREVEX.Service.CommEvent
{
    public delegate void GroupDataChangedEventHandler();
}
