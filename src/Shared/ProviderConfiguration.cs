using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using App.Strings;

namespace Shared
{
    /// <summary>
    /// Registers the SQLite providers for Entity Framework.
    /// </summary>
    internal class ProviderConfiguration : DbConfiguration
    {
        public ProviderConfiguration()
        {
            SetProviderFactory(StringTable.GetCachedString701(), SQLiteFactory.Instance);
            SetProviderFactory(StringTable.GetCachedString702(), System.Data.SQLite.EF6.SQLiteProviderFactory.Instance);
            SetProviderServices(StringTable.GetCachedString701(), (DbProviderServices)System.Data.SQLite.EF6.SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
        }
    }
}
