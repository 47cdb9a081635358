/*
 * Command pairing one article id with a user id, answered with a bool.
 */
namespace QuadaNia.Portal.Requests.Articles;

public class MarkArticleAsReadCommand : ICommand<RequestResult<bool>>
{
    public Guid ArticleId { get; set; }
    public int UserId { get; set; }
}
