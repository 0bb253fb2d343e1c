/*
 * Maps a user's display name and user name between UserInfo and a DTO.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class UserInfoDto
    {
        public string Name { get; set; }

        public string UserName { get; set; }

        public UserInfo ToModel()
        {
            // The constructor takes Name first and UserName second.
            return new UserInfo(this.Name, this.UserName);
        }

        public static UserInfoDto Create(UserInfo info)
        {
            if (info == null)
            {
                throw new System.ArgumentNullException(nameof(info));
            }

            return new UserInfoDto()
            {
                Name = info.Name,
                UserName = info.UserName,
            };
        }
    }
}
