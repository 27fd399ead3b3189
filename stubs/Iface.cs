// Stand-in for the maker's Iface.Oik and Iface.WinForms.Common libraries (not served anywhere),
// written from this program's callers. The TM server behind TmNative is a SCADA host that is not
// rebuilt: TmNative is a plain stand-in for it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Iface.Oik.Tm.Interfaces;
using Iface.Oik.Tm.Native.Api;

namespace Iface.Oik.Tm.Interfaces
{
    public interface ICommonInfrastructure
    {
        ICommonServerService ServerService { get; }

        ICommonOikSqlConnection CreateOikSqlConnection();
    }

    public interface ICommonServerService
    {
    }

    public interface IBackgroundService
    {
    }

    public interface ICommonOikSqlConnection : IDisposable
    {
    }

    public class TmUserInfo
    {
        public TmUserInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public enum TmType
    {
        Unknown = 0,
        Status = 1,
        Analog = 2,
        Accum = 3,
    }

    /// <summary>
    /// A telemetry address: channel, RTU and point packed in one uint as 8, 8 and 16 bits.
    /// </summary>
    public class TmAddr
    {
        public TmAddr(TmType type, uint packed)
        {
            Type = type;
            Channel = (int)(packed >> 24);
            Rtu = (int)((packed >> 16) & 0xFF);
            Point = (int)(packed & 0xFFFF);
        }

        public TmType Type { get; }
        public int Channel { get; }
        public int Rtu { get; }
        public int Point { get; }

        public override string ToString()
        {
            return $"{Type} {Channel}:{Rtu}:{Point}";
        }
    }

    public interface ITmsApi
    {
        void SetCidAndUserInfo(int cid, TmUserInfo userInfo);
    }

    public interface IOikSqlApi
    {
        void SetCreateOikSqlConnection(Func<ICommonOikSqlConnection> createOikSqlConnection);
    }

    public interface IOikDataApi
    {
        void SetUserInfo(TmUserInfo userInfo);
    }
}

namespace Iface.Oik.Tm.Native.Api
{
    /// <summary>
    /// Stand-in for the TM server connection: hands out connection ids for a non-empty server and
    /// user, that user's info, and the PostgreSQL port as the SQL redirector's port.
    /// </summary>
    public class TmNative
    {
        private const int SqlRedirectorPort = 5432;
        private static int _lastCid;
        private static readonly ConcurrentDictionary<int, string> Users = new ConcurrentDictionary<int, string>();

        public int Connect(string server, string pipeName, string user, string password)
        {
            if (string.IsNullOrWhiteSpace(server) || string.IsNullOrWhiteSpace(user))
                return 0;
            var cid = Interlocked.Increment(ref _lastCid);
            Users[cid] = user;
            return cid;
        }

        public TmUserInfo GetUserInfo(int cid)
        {
            return Users.TryGetValue(cid, out var user) ? new TmUserInfo(user) : null;
        }

        public int GetSqlRedirectorPort(int rbCid)
        {
            return Users.ContainsKey(rbCid) ? SqlRedirectorPort : 0;
        }
    }
}

namespace Iface.Oik.Tm.Api
{
    public class TmsApi : ITmsApi
    {
        public TmsApi(TmNative native)
        {
        }

        public int Cid { get; private set; }
        public TmUserInfo UserInfo { get; private set; }

        public void SetCidAndUserInfo(int cid, TmUserInfo userInfo)
        {
            Cid = cid;
            UserInfo = userInfo;
        }
    }

    public class OikSqlApi : IOikSqlApi
    {
        private Func<ICommonOikSqlConnection> _createOikSqlConnection;

        public void SetCreateOikSqlConnection(Func<ICommonOikSqlConnection> createOikSqlConnection)
        {
            _createOikSqlConnection = createOikSqlConnection;
        }
    }

    public class OikDataApi : IOikDataApi
    {
        public OikDataApi(ITmsApi tmsApi, IOikSqlApi oikSqlApi, ICommonServerService serverService)
        {
        }

        public TmUserInfo UserInfo { get; private set; }

        public void SetUserInfo(TmUserInfo userInfo)
        {
            UserInfo = userInfo;
        }
    }
}

namespace Iface.Oik.Utils
{
    public static class Extensions
    {
        public static bool IsNullOrEmpty<T>(this T[] array) => array == null || array.Length == 0;

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        public static T With<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }

        /// <summary>
        /// The value converted to the type, or defaultValue when it does not convert.
        /// </summary>
        public static object ChangeType(this object value, Type type, object defaultValue)
        {
            return ConvertUtils.TryChangeType(value, type, out var result) ? result : defaultValue;
        }
    }

    public static class ConvertUtils
    {
        public static bool TryChangeType(object value, Type type, out object result)
        {
            result = null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || type.IsInstanceOfType(value))
            {
                result = value;
                return value != null || !type.IsValueType;
            }
            try
            {
                result = type.IsEnum ? Enum.Parse(type, value.ToString())
                    : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }
    }

    public static class Utils
    {
        private static readonly Regex DecimalFormat = new Regex(@"^(.*?)(\d+(?:\.\d+)?)(\D*)$");
        private static readonly Regex IntFormat = new Regex(@"^(.*?)(\d+)(\D*)$");

        /// <summary>
        /// Splits a value such as "A10b" into the prefix "A", the number 10 and the suffix "b".
        /// </summary>
        public static bool TryGetIncrementFormat(object value, out decimal number, out string prefix, out string suffix)
        {
            var match = DecimalFormat.Match(Convert.ToString(value, CultureInfo.InvariantCulture) ?? "");
            number = match.Success ? decimal.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) : 0;
            prefix = match.Groups[1].Value;
            suffix = match.Groups[3].Value;
            return match.Success;
        }

        public static bool TryGetIncrementFormat(object value, out int number, out string prefix, out string suffix)
        {
            var match = IntFormat.Match(Convert.ToString(value, CultureInfo.InvariantCulture) ?? "");
            number = 0;
            prefix = match.Groups[1].Value;
            suffix = match.Groups[3].Value;
            return match.Success && int.TryParse(match.Groups[2].Value, out number);
        }
    }

    public static class GlobalUtil
    {
        public static void CreateDirectoryIfNotExists(string path)
        {
            Directory.CreateDirectory(path);
        }
    }
}

namespace Iface.Oik.Utils.Services
{
    public class EventHandlerCollection<T>
    {
        private readonly List<Action<T>> _handlers = new List<Action<T>>();

        public void AddHandler(Action<T> handler)
        {
            _handlers.Add(handler);
        }
    }
}

namespace Iface.WinForms.Common
{
    public static class UiUtil
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
        }
    }

    public class EnumTranslator
    {
        public static EnumTranslator Instance { get; } = new EnumTranslator();

        /// <summary>
        /// One pair per enum value: Key is the value, Value is its [Description] text.
        /// </summary>
        public List<KeyValuePair<T, string>> CreateList<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>()
                .Select(it => new KeyValuePair<T, string>(it, typeof(T).GetField(it.ToString())
                    .GetCustomAttributes(typeof(DescriptionAttribute), false).Cast<DescriptionAttribute>()
                    .FirstOrDefault()?.Description ?? it.ToString()))
                .ToList();
        }
    }

    /// <summary>
    /// Shared menu images: blank placeholders for the art that is not here.
    /// </summary>
    public class SharedImageCollectionComponent
    {
        public static SharedImageCollectionComponent Instance { get; } = new SharedImageCollectionComponent();

        public Image BoxAdd24 { get; } = new Bitmap(24, 24);
        public Image BoxDel24 { get; } = new Bitmap(24, 24);
    }
}
