using MediatR;

namespace QuadaNia.Portal.Requests;

/// <summary>
/// A request that only reads; a portal sends it through IMediator.Send and gets TResponse, a
/// RequestResult, from its handler.
/// </summary>
public interface IQuery<TResponse> : IRequest<TResponse>
{
}
