using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using App.Strings;

namespace Shared
{
    /// <summary>
    /// Registers the SQLite providers for Entity Framework.
    /// </summary>
    internal class ProviderConfiguration : DbConfiguration
    {
        /// <summary>
        /// The ADO.NET factory is registered under two invariant names, and EF provider services
        /// only under the first.
        /// </summary>
        public ProviderConfiguration()
        {
            SetProviderFactory(StringTable.GetCachedString701(), SQLiteFactory.Instance);
            SetProviderFactory(StringTable.GetCachedString702(), System.Data.SQLite.EF6.SQLiteProviderFactory.Instance);
            SetProviderServices(StringTable.GetCachedString701(), (DbProviderServices)System.Data.SQLite.EF6.SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            // Replaces the default lookup that maps a connection to its factory.
            SetProviderFactoryResolver(new FactoryResolver());
        }

        /// <summary>
        /// The netstandard SQLite connection does not name its factory: give it SQLite's, and every other connection its own.
        /// </summary>
        private class FactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                if (connection is SQLiteConnection)
                {
                    return SQLiteFactory.Instance;
                }
                return DbProviderFactories.GetFactory(connection);
            }
        }
    }
}
