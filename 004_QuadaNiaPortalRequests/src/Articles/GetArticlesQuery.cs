/*
 * Query that returns a list of ArticleDto for the given UserId and IsRead flag.
 */
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Portal.Requests.Articles;

public class GetArticlesQuery : IQuery<RequestResult<List<ArticleDto>>>
{
    public int UserId  { get; set; }

    public bool IsRead { get; set; }
}
