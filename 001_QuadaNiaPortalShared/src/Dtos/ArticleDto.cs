/*
 * Carries one article with its type, publishing dates and text; its strings start empty rather
 * than null, while ArticleType, Expires and Updated stay null until set.
 */
using System;

namespace QuadaNia.Portal.Shared.Dtos
{
    public class ArticleDto : MayFail
    {
        public Guid Id { get; set; }

        public string Title { get; set; } = string.Empty;

        public ArticleType? ArticleType { get; set; }

        public DateTime Created { get; set; }

        public DateTime Published { get; set; }

        public DateTime? Expires { get; set; }

        public string Introduction { get; set; } = string.Empty;

        public string Body { get; set; } = string.Empty;

        public DateTime? Updated { get; set; }

        /// <summary>
        /// UpdatedBy and DeletedBy are plain ints, so an unset value reads as 0.
        /// </summary>
        public int UpdatedBy { get; set; }

        public int DeletedBy { get; set; }
    }
}
