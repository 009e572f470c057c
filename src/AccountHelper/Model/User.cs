using System;

namespace AccountHelper.Model
{
    public class User
    {
        public string UserName { get; set; }

        public Uri ProfileImageUri { get; set; }

        /// <summary>
        /// 收入余额
        /// </summary>
        public decimal CurCharge { get; set; }

        /// <summary>
        /// 支出余额
        /// </summary>
        public decimal CurCost { get; set; }
    }
}
