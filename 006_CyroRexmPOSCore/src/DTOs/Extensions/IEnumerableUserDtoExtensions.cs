/*
 * Looks up user profile DTOs by name, either throwing or returning null when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.DTOs.Extensions
{
    public static class IEnumerableUserDtoExtensions
    {
        public static UserProfileDto GetByUserName(this IEnumerable<UserProfileDto> self, string userName)
        {
            var userDto = self.GetByUserNameOrDefault(userName);
            // The exception message is built from a resource format with the requested name.
            if (userDto == null) throw new ArgumentException(Messages.UserWithUserNameNotFoundFormat.FormatWith(userName));

            return userDto;
        }

        public static UserProfileDto GetByUserNameOrDefault(this IEnumerable<UserProfileDto> self, string userName)
        {
            // Exact, case-sensitive match; if names repeat, the first in sequence order wins.
            return self.FirstOrDefault(f => f.Name == userName);
        }
    }
}
