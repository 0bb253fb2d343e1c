/*
 * Query options for User records, holding sort, include, filter and pagination. Create turns a
 * UserProfileQuery into one. Sort and include are mapped to User through the supplied AutoMapper
 * instance and fall back to empty options when absent. The filter goes through the explicit
 * conversion in UserQueryFilter, and pagination is passed over as is.
 */
using System;
using AutoMapper;
using CyroRex.Data.Mapping.Extensions;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.NData;

namespace CyroRex.mPOS.Core.Interfaces.Repositories.Queries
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

            ISortOptions sortOptions = query.Sort?.Map<User>(mapper) ?? new SortOptions<User>();
            IIncludeOptions includeOptions = query.Include?.Map<User>(mapper) ?? new IncludeOptions<User>();

            // The initializer replaces the fresh filter set by the constructor with the converted
            // one.
            return new UserQuery(sortOptions, includeOptions)
            {
                Filter = (UserQueryFilter)query.Filter,
                Pagination = query.Pagination
            };
        }
    }
}
