using System;
using Iface.Oik.Tm.Native.Api;

namespace TallaNix.TmServices
{
    /// <summary>
    /// Connects to the TM servers and the SQL database and, on success, registers the login.
    /// </summary>
    internal static class LoginProcedure
    {
        /// <summary>
        /// The settings are saved whatever the result.
        /// </summary>
        public static LoginResult Execute(AppInfrastructure infr, LoginInfo info)
        {
            var result = Connect(infr, info);
            infr.SaveLoginSettings(info, result == LoginResult.Ok);
            return result;
        }

        private static LoginResult Connect(AppInfrastructure infr, LoginInfo info)
        {
            if (string.IsNullOrWhiteSpace(info.MainServerInput))
                return LoginResult.MissingMainServerInput;

            info.Coerce();
            try
            {
                var native = new TmNative();
                var tmCid = native.Connect(info.MainServerInput, "TMS", info.User, info.Password);
                if (tmCid == 0)
                    return LoginResult.TmsConnectFailed;

                var rbCid = native.Connect(info.MainServerInput, "RBS", info.User, info.Password);
                if (rbCid == 0)
                    return LoginResult.RbsConnectFailed;

                var userInfo = native.GetUserInfo(tmCid);
                if (userInfo == null)
                    return LoginResult.NoUserInfo;

                var rbPort = native.GetSqlRedirectorPort(rbCid);
                if (rbPort == 0)
                    return LoginResult.NoSqlRedirector;

                try
                {
                    using (var connection = new OikSqlConnection(info, rbPort))
                        connection.Open();
                }
                catch (Exception)
                {
                    infr.TerminateTm();
                    return LoginResult.NoSqlConnection;
                }

                infr.TmUserInfo = userInfo;
                infr.RegisterLogin(info, tmCid, rbCid, rbPort);
                return LoginResult.Ok;
            }
            catch (Exception)
            {
                return LoginResult.Exception;
            }
        }
    }
}
