/*
 * A contract for fetching a held exception, where null means none.
 */
using System;
namespace QuadaNia.Portal.Requests.Interfaces;
public interface IExceptionStore
{
    Exception? ConsumeError();
}
