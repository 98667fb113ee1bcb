// Writes db/schema.sql from ApplicationDbContext's model, as EF6 scripts it for SQL Server 2012+:
//   dotnet build db/SchemaScript -o .run/schema && mono .run/schema/SchemaScript.exe > db/schema.sql
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.SqlServer;

class SchemaConfiguration : DbConfiguration
{
    public SchemaConfiguration()
    {
        SetManifestTokenResolver(new SqlServer2012());
        SetProviderServices("System.Data.SqlClient", SqlProviderServices.Instance);
    }

    class SqlServer2012 : IManifestTokenResolver
    {
        public string ResolveManifestToken(DbConnection connection) { return "2012"; }
    }
}

static class Program
{
    static void Main()
    {
        DbConfiguration.SetConfiguration(new SchemaConfiguration());
        using (var context = new belriVex.Infra.Data.ApplicationDbContext())
        {
            Console.WriteLine("-- belriVex database schema for SQL Server: the tables ApplicationDbContext maps, with their keys,");
            Console.WriteLine("-- identities and foreign keys. Written by db/SchemaScript; run it on an empty database before seed.sql.");
            Console.WriteLine();
            Console.WriteLine(((IObjectContextAdapter)context).ObjectContext.CreateDatabaseScript());
        }
    }
}
