/*
 * Maps a user profile context, meaning the user's names, rights and current device, between its
 * model and a DTO. ToModel converts the device DTO, copies the rights, and hands both to
 * UserProfileContext through an internal data object. Create converts the other way and copies the
 * rights list.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
    /// <summary>
    /// Internal IUserProfileContext implementation used to pass DTO values to the
    /// UserProfileContext constructor.
    /// </summary>
    internal class UserProfileContextData : IUserProfileContext
    {
        #region Constructors

        internal UserProfileContextData() { }

        #endregion

        #region Properties

        public string Name { get; set; }

        public string UserName { get; set; }

        public IUserProfileContextDevice Device { get; set; }

        public List<string> Rights { get; set; }

        /// <summary>
        /// The interface exposes the rights as IEnumerable, backed by the same list.
        /// </summary>
        IEnumerable<string> IUserProfileContext.Rights => this.Rights;

        #endregion
    }

    public sealed class UserProfileContextDto
    {
        public string Name { get; set; }

        public string UserName { get; set; }

        public List<string> Rights { get; set; }

        public UserProfileContextDeviceDto Device { get; set; }

        /// <summary>
        /// A null Device or Rights stays null in the data passed to the model.
        /// </summary>
        public UserProfileContext ToModel()
        {
            var deviceData = this.Device?.ToModel();
            // The rights are copied, so later changes to the DTO list do not reach the model.
            var rights = this.Rights?.ToList();

            return new UserProfileContext(new UserProfileContextData()
            {
                Name = this.Name,
                UserName = this.UserName,
                Rights = rights,
                Device = deviceData,
            });
        }

        public static UserProfileContextDto Create(UserProfileContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var rights = context.Rights?.ToList();
            // The device is converted through IfNotNull, and the rights are copied into a new
            // list.
            var device = context.Device.IfNotNull(x => UserProfileContextDeviceDto.Create(x));

            return new UserProfileContextDto()
            {
                Name = context.Name,
                UserName = context.UserName,
                Rights = rights,
                Device = device,
            };
        }
    }
}
