/*
 * Command holding a client status id and a DeletedBy id; its result wraps a bool.
 */
using QuadaNia.Portal.Requests;

public class DeleteClientStatusCommand : ICommand<RequestResult<bool>>
{
    public int ClientStatusId { get; set; }
    public int DeletedBy { get; set; }
}
