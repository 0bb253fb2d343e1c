/*
 * Maps a user's profile context, with their rights and one optional device, between DTO and model.
 * ToModel fills the internal UserProfileContextData and builds UserProfileContext from it, with
 * the device going through UserProfileContextDeviceDto; Create goes the other way, listing the
 * rights and converting the device when present.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    /// <summary>
    /// Internal data holder satisfying IUserProfileContext, filled by ToModel and passed to the
    /// model constructor.
    /// </summary>
    internal class UserProfileContextData : IUserProfileContext
    {
        internal UserProfileContextData()
        {
        }

        public string Id { get; set; }
        public bool IsVirtual { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string FeatureName { get; set; }

        public IUserProfileContextDevice Device { get; set; }
        public IReadOnlyUserRights Rights { get; set; }

        /// <summary>
        /// The interface's Rights forwards to the settable property of the same name, so both read
        /// the same object.
        /// </summary>
        IReadOnlyUserRights IUserProfileContext.Rights => Rights;
    }

    public sealed class UserProfileContextDto
    {
        public string Id { get; set; }
        public bool IsVirtual { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string FeatureName { get; set; }
        public System.Collections.Generic.List<string>? Rights { get; set; }
        public UserProfileContextDeviceDto? Device { get; set; }

        /// <summary>
        /// A null Rights list becomes an empty ReadOnlyUserRights, so the model always has a rights
        /// object; the cast gives both sides of ?? a common type.
        /// </summary>
        public UserProfileContext ToModel()
        {
            UserProfileContextDevice? device = Device?.ToModel();
            var rights = new ReadOnlyUserRights((IEnumerable<string>?)Rights ?? Enumerable.Empty<string>());

            var modelData = new UserProfileContextData
            {
                Id = Id,
                IsVirtual = IsVirtual,
                UserName = UserName,
                FeatureName = FeatureName,
                Name = Name,
                Rights = rights,
                Device = device,
            };

            var model = new UserProfileContext(modelData);

            return model;
        }
        /// <summary>
        /// A null context throws; a null Rights gives a null list, and a null Device stays null
        /// through IfNotNull.
        /// </summary>
        public static UserProfileContextDto Create(UserProfileContext context)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            var rights = context.Rights?.ToList();
            var device = context.Device.IfNotNull(UserProfileContextDeviceDto.Create);

            return new UserProfileContextDto
            {
                Id = context.Id,
                IsVirtual = context.IsVirtual,
                UserName = context.UserName,
                FeatureName = context.FeatureName,
                Name = context.Name,
                Rights = rights,
                Device = device,
            };
        }
    }
}
