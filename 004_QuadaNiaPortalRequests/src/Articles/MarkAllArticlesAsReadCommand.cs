/*
 * Command carrying only a UserId, answered with a bool result.
 */
namespace QuadaNia.Portal.Requests.Articles;

public class MarkAllArticlesAsReadCommand : ICommand<RequestResult<bool>>
{
    public int UserId { get; set; }
}
