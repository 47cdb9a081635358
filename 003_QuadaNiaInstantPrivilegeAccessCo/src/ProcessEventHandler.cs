/*
 * Delegate type for callbacks that receive one SimpleProcess.
 */
namespace QuadaNia.Instant.Privilege.Access.Common
{
    public delegate void ProcessEventHandler(SimpleProcess proc);
}
