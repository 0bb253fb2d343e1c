/*
 * Query options for article categories: the parameterless constructor passes new default sort and
 * include options to the other constructor, and every instance starts with a new category filter.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;

namespace CyroRex.Portos.Core.Models.Queries;

public class ArticleCategoryQuery : CyroRex.NData.QueryOptions<ArticleCategoryQueryFilter, ArticleCategory>
{
    public ArticleCategoryQuery() : this(new SortOptions<ArticleCategory>(), new IncludeOptions<ArticleCategory>())
    {
    }

    public ArticleCategoryQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
    {
        Filter = new ArticleCategoryQueryFilter();
    }
}
