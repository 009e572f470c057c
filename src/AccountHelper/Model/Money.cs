using System;
using System.Data.Linq.Mapping;

namespace AccountHelper.Model
{
    /// <summary>
    /// 一条费用记录（本地数据库中的一行）
    /// </summary>
    [Table]
    public class Money
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int MoneyId { get; set; }

        [Column]
        public string ChargeTitle { get; set; }

        [Column]
        public DateTime ChargeDate { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public ChargeType Type { get; set; }
    }
}
