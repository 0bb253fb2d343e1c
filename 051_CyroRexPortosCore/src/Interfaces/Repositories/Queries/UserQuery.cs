/*
 * Builds a repository-level User query from a UserProfileQuery. Sort and include options are
 * mapped through AutoMapper, while filter and pagination are carried over from the source query.
 * The constructors start with an empty UserQueryFilter.
 */
using System;
using AutoMapper;
using CyroRex.Data.Mapping.Extensions;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.Core.Interfaces.Repositories.Queries
{
    public class UserQuery : CyroRex.NData.QueryOptions<UserQueryFilter, User>
    {
        public UserQuery()
            : this(new SortOptions<User>(), new IncludeOptions<User>())
        {
        }

        public UserQuery(ISortOptions sort, IIncludeOptions include)
            : base(sort, include)
        {
            Filter = new UserQueryFilter();
        }

        public static UserQuery Create(UserProfileQuery query, IMapper mapper)
        {
            if (query is null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            if (mapper is null)
            {
                throw new ArgumentNullException(nameof(mapper));
            }

            // A missing sort or include on the source falls back to empty options, so the query
            // never holds null for either.
            var sort = (query.Sort?.Map<User>(mapper)) ?? new SortOptions<User>();
            var include = (query.Include?.Map<User>(mapper)) ?? new IncludeOptions<User>();

            // The initializer runs after the constructor, so the empty filter made there is
            // replaced by the cast of the source filter.
            return new UserQuery(sort, include) { Filter = (UserQueryFilter)query.Filter, Pagination = query.Pagination };
        }
    }
}
