/*
 * Carries the article Id and its new values, including an optional Updated time and UpdatedBy
 * user, and yields an ArticleDto. Published is a non-nullable DateTime, so an unset value arrives
 * as its default.
 */
using QuadaNia.Portal.Shared;
using QuadaNia.Portal.Shared.Dtos;

namespace QuadaNia.Portal.Requests.Articles;

public class UpdateArticleCommand : ICommand<RequestResult<ArticleDto>>
{
    public Guid Id { get; set; }
    public ArticleType? ArticleType { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Introduction { get; set; } = string.Empty;
    public string Body { get; set; } = string.Empty;
    public DateTime? Updated { get; set; }
    public DateTime Published { get; set; }
    public DateTime? Expires { get; set; }
    public int? UpdatedBy { get; set; }
}
