/*
 * Login outcome codes: zero for success, 1 for missing input, the tens and twenties for failure
 * groups, and 100 for an exception.
 */
namespace TallaNix.TmServices
{
    internal enum LoginResult
    {
        Ok = 0,
        MissingMainServerInput = 1,
        TmsConnectFailed = 10,
        RbsConnectFailed = 11,
        NoUserInfo = 12,
        NoSqlRedirector = 20,
        NoSqlConnection = 21,
        NoSqlMigrations = 22,
        OutOfDateSqlMigrations = 23,
        Exception = 100,
    }
}
