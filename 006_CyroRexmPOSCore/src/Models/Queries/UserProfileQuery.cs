/*
 * Builds queries over UserProfile, either empty or by translating a UserQuery. Sort and include
 * options are remapped through an AutoMapper IMapper, and the filter goes through the explicit
 * UserProfileQueryFilter conversion.
 */
using System;
using AutoMapper;
using CyroRex.Data.Mapping.Extensions;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.mPOS.Core.Interfaces.Repositories.Queries;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class UserProfileQuery : CyroRex.NData.QueryOptions<UserProfileQueryFilter, UserProfile>
    {
        /// <summary>
        /// The default constructor starts with empty sort and include options.
        /// </summary>
        public UserProfileQuery() : this(new SortOptions<UserProfile>(), new IncludeOptions<UserProfile>()) { }

        public UserProfileQuery(ISortOptions sort, IIncludeOptions include) :
            base(sort, include)
        {
            // Each constructor installs a fresh filter, so Filter is set once construction ends.
            Filter = new UserProfileQueryFilter();
        }

        public static UserProfileQuery Create(UserQuery query, IMapper mapper)
        {
            // Both arguments are required; a null one throws before any mapping happens.
            if (query is null) throw new ArgumentNullException(nameof(query));
            if (mapper is null) throw new ArgumentNullException(nameof(mapper));

            // Missing sort or include options fall back to empty ones. The object initializer runs
            // after the constructor, so its Filter replaces the one the constructor made, and
            // Pagination comes from the source query.
            return new UserProfileQuery(
                query.Sort?.Map<UserProfile>(mapper) ?? new SortOptions<UserProfile>(),
                query.Include?.Map<UserProfile>(mapper) ?? new IncludeOptions<UserProfile>())
            {
                Filter = (UserProfileQueryFilter) query.Filter,
                Pagination = query.Pagination
            };
        }
    }
}
