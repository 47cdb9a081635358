using MediatR;

namespace QuadaNia.Portal.Requests;

/// <summary>
/// A request that changes state; a portal sends it through IMediator.Send and gets TResponse, a
/// RequestResult, from its handler.
/// </summary>
public interface ICommand<TResponse> : IRequest<TResponse>
{
}
