/*
 * Looks up user profiles by an exact, case-sensitive name match. The OrDefault form returns the
 * first match or null, and GetByUserName turns a null result into an ArgumentException with a
 * formatted message.
 */
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.DTOs.Extensions
{
    public static class IEnumerableUserDtoExtensions
    {
        public static UserProfileDto GetByUserName(this IEnumerable<UserProfileDto> self, string userName)
        {
            var userDto = self.GetByUserNameOrDefault(userName);
            if (userDto == null)
                throw new ArgumentException(Messages.UserWithUserNameNotFoundFormat.FormatWith(userName));

            return userDto;
        }

        public static UserProfileDto GetByUserNameOrDefault(this IEnumerable<UserProfileDto> self, string userName)
        {
            // When names are duplicated, the first profile in sequence order wins; a null self
            // throws from FirstOrDefault.
            return self.FirstOrDefault(f => f.Name == userName);
        }
    }
}
