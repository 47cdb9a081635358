/*
 * Requests deletion of one article and records the deleting user's id.
 */
namespace QuadaNia.Portal.Requests.Articles;

public class DeleteArticleCommand : ICommand<RequestResult<bool>>
{
    public Guid ArticleId { get; set; }
    public int DeletedBy { get; set; }
}
