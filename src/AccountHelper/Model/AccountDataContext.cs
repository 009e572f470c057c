using System.Data.Linq;

namespace AccountHelper.Model
{
    public class AccountDataContext : DataContext
    {
        public AccountDataContext(string connectionString) : base(connectionString)
        {
        }

        public Table<Money> Items
        {
            get { return GetTable<Money>(); }
        }
    }
}
