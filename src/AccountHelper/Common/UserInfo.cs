using System;
using AccountHelper.Model;

namespace AccountHelper.Common
{
    public class UserInfo
    {
        /// <summary>
        /// 当前用户，默认头像
        /// </summary>
        public static User userInfo = new User
                                          {
                                              UserName = "用户",
                                              ProfileImageUri = new Uri("/Images/a97911.jpg", UriKind.Relative)
                                          };
    }
}
