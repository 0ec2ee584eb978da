using Npgsql;
using System.Configuration;

namespace ApplicationLayer
{
    // Opens a connection to the PostgreSQL database named by the connection string "Tallarel".
    internal static class Db
    {
        public static NpgsqlConnection Open()
        {
            var connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["Tallarel"].ConnectionString);
            connection.Open();
            return connection;
        }
    }
}
