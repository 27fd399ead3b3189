using System.Threading.Tasks;
using Iface.Oik.Tm.Interfaces;
using Npgsql;

namespace TallaNix.TmServices
{
    /// <summary>
    /// A connection to the SCADA database through the SQL redirector the login found.
    /// </summary>
    public class OikSqlConnection : ICommonOikSqlConnection
    {
        public OikSqlConnection(AppInfrastructure infr)
            : this(infr.LoginInfo, infr.RbPort)
        {
        }

        internal OikSqlConnection(LoginInfo info, int port)
        {
            var builder = new NpgsqlConnectionStringBuilder
            {
                Host = info.MainServerInput,
                Port = port,
                Database = info.SqlDbname,
                Username = info.SqlUser,
                Password = info.Password,
                Timeout = info.SqlConnectTimeoutInSec,
                ApplicationName = info.AppName,
            };
            DbConnection = new NpgsqlConnection(builder.ConnectionString);
        }

        public NpgsqlConnection DbConnection { get; }

        public void Open()
        {
            DbConnection.Open();
        }

        public Task OpenAsync()
        {
            return DbConnection.OpenAsync();
        }

        public void Dispose()
        {
            DbConnection.Dispose();
        }
    }
}
