namespace TallaNix.TmServices
{
    /// <summary>
    /// What the user logs in with. The password is kept in memory only.
    /// </summary>
    internal class LoginInfo
    {
        public LoginInfo(string appName)
        {
            AppName = appName;
        }

        public string AppName { get; }
        public string MainServerInput { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string SqlUser { get; set; }
        public string SqlDbname { get; set; }
        public int SqlConnectTimeoutInSec { get; set; }
        public bool IsLoginDone { get; set; }

        /// <summary>
        /// Blank or out-of-range values take the defaults of the settings.
        /// </summary>
        public void Coerce()
        {
            var properties = Properties.Settings.Default.Properties;
            if (string.IsNullOrWhiteSpace(SqlUser))
                SqlUser = (string)properties[nameof(SqlUser)].DefaultValue;
            if (string.IsNullOrWhiteSpace(SqlDbname))
                SqlDbname = (string)properties[nameof(SqlDbname)].DefaultValue;
            if (SqlConnectTimeoutInSec < 1 || SqlConnectTimeoutInSec > 60)
                SqlConnectTimeoutInSec = int.Parse((string)properties[nameof(SqlConnectTimeoutInSec)].DefaultValue);
        }
    }
}
