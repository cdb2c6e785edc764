using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace EvneVan.Web.Models
{
    /// <summary>
    /// Code-based EF6 configuration for SQLite, found because it sits in the contexts' assembly: the
    /// netstandard System.Data.SQLite does not name its own provider factory.
    /// </summary>
    public class ApplicationDbConfiguration : DbConfiguration
    {
        public ApplicationDbConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            var services = (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));
            SetProviderServices("System.Data.SQLite", services);
            SetProviderServices("System.Data.SQLite.EF6", services);
            SetProviderFactoryResolver(new SQLiteProviderFactoryResolver());
        }

        private sealed class SQLiteProviderFactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                if (connection is SQLiteConnection) return SQLiteFactory.Instance;
                if (connection is EntityConnection) return EntityProviderFactory.Instance;
                return DbProviderFactories.GetFactory(connection);
            }
        }
    }

    /// <summary>
    /// Creates the tables and views of App_Data/schema.sql (CREATE ... IF NOT EXISTS) in a SQLite file.
    /// </summary>
    public static class DbSetup
    {
        public static void EnsureSchema(string dbPath, string sqlPath)
        {
            using (var conn = new SQLiteConnection("Data Source=" + dbPath))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = System.IO.File.ReadAllText(sqlPath);
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
