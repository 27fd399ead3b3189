/*
 * Holds the application's shared state in one instance that the constructor publishes as Instance:
 * data paths, login settings, Tm connection ids and the Tm, SQL and data API objects. The expected
 * order is constructor, then Initialize (paths, stored settings, API objects), then RegisterLogin
 * or InitializeTm to hand ids and user info to the APIs, then OnMainFormLoadAsync to attach the
 * main form and the grid controller. The save and open dialog helpers share one flag, so only the
 * first dialog shown starts in the common data folder.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Grid;
using Iface.Oik.Tm.Api;
using Iface.Oik.Tm.Interfaces;
using Iface.Oik.Tm.Native.Api;
using Iface.Oik.Utils;
using Iface.Oik.Utils.Services;
using Iface.WinForms.Common;
using TallaNix.TmServices;
using TallaNix.UI.AspectGrid;

namespace TallaNix
{
    public class AppInfrastructure : ICommonInfrastructure, IDisposable
    {
        /// <summary>
        /// Assigned in the constructor, so the most recently constructed instance wins.
        /// IoUtils.ReadSettings reads it during Initialize, so construction has to come first.
        /// </summary>
        public static AppInfrastructure Instance { get; private set; }

        /// <summary>
        /// While true, SetModified returns at once, so changes made during model loading never set
        /// IsModified.
        /// </summary>
        public static bool InModelLoading { get; set; }

        public float DpiX { get; set; }

        public event EventHandler UiTick;

        public EventHandlerCollection<object> SettingsChanged { get; private set; }
        public event EventHandler RefreshViews;

        // development parameters
        public bool IsTest001 { get; set; }
        public bool IsEmergencyEdit { get; set; }
        public GridMultiSelectMode GridMultiSelectMode { get; set; }
        public EditorShowMode GridEditorShowMode { get; set; }
        public bool GridColumnAutoWidth { get; set; }

        public bool IsModified { get; private set; }

        public MainForm MainForm => _mainForm;

        public Controller AspectGridController { get; private set; }

        public string CommonDataPath { get; private set; }
        public string UserDataPath { get; private set; }
        public string SettingsFileName => "settings.xml";
        /// <summary>
        /// Usable only after Initialize has set CommonDataPath. Before that, Path.Combine receives
        /// null and throws ArgumentNullException.
        /// </summary>
        public string SettingsFilePath => Path.Combine(CommonDataPath, SettingsFileName);

        ICommonServerService ICommonInfrastructure.ServerService => _serverService;

        public ITmsApi TmsApi { get; internal set; }
        public IOikSqlApi OikSqlApi { get; private set; }
        public IOikDataApi OikDataApi { get; private set; }

        /// <summary>
        /// Starts as the constructor's default, is filled from stored settings in Initialize, and
        /// is replaced by the instance passed to RegisterLogin.
        /// </summary>
        internal LoginInfo LoginInfo { get; private set; }
        public TmUserInfo TmUserInfo { get; internal set; }
        public int TmCid { get; set; }
        public int RbCid { get; set; }
        public int RbPort { get; set; }
        
        private bool _disposed;
        private MainForm _mainForm;
        private TmServices.ServerService _serverService;
        /// <summary>
        /// Shared by the save and open dialogs. Whichever dialog opens first starts in
        /// CommonDataPath, and later dialogs of either kind keep their own default folder.
        /// </summary>
        private bool _fileDialogInitialized;

        public AppInfrastructure()
        {
            Instance = this;

            SettingsChanged = new EventHandlerCollection<object>();

            IsTest001 = true;
            GridColumnAutoWidth = true;
            GridMultiSelectMode = GridMultiSelectMode.CellSelect;
            GridEditorShowMode = EditorShowMode.MouseUp;

            LoginInfo = new LoginInfo("ASSIST");
        }


        /// <summary>
        /// Calls into _mainForm, so when InModelLoading is false this may run only after
        /// OnMainFormLoadAsync has stored the form.
        /// </summary>
        internal void SetModified()
        {
            if (InModelLoading)
                return;

            IsModified = true;
            _mainForm.UpdateTools();
        }


        /// <summary>
        /// The order matters. The paths are set before ReadSettings, which builds SettingsFilePath
        /// from them. The server service exists before OikDataApi, which takes it. OikSqlApi
        /// receives CreateOikSqlConnection as a factory, so every connection it opens is an
        /// OikSqlConnection bound to this instance.
        /// </summary>
        internal void Initialize()
        {
            UiUtil.Initialize();
            // Column names such as tile_urlformat are read into properties without underscores.
            Dapper.DefaultTypeMap.MatchNamesWithUnderscores = true;

            CommonDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TelleNix", "OikAssistant");
            UserDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TelleNix", "OikAssistant");

            IoUtils.ReadSettings();

            RegisterNames();

            LoginInfo.MainServerInput = Properties.Settings.Default.MainServerInput;
            LoginInfo.User = Properties.Settings.Default.CfsUser;
            LoginInfo.SqlUser = Properties.Settings.Default.SqlUser;
            LoginInfo.SqlDbname = Properties.Settings.Default.SqlDbname;
            LoginInfo.SqlConnectTimeoutInSec = Properties.Settings.Default.SqlConnectTimeoutInSec;

            // Runs after every stored value has been copied, so it sees the complete login data.
            LoginInfo.Coerce();

            _serverService = new TmServices.ServerService(this);

            TmsApi = new TmsApi(new TmNative());

            OikSqlApi = new OikSqlApi();
            OikSqlApi.SetCreateOikSqlConnection(CreateOikSqlConnection);

            OikDataApi = new OikDataApi(TmsApi, OikSqlApi, _serverService);
        }


        /// <summary>
        /// Writes the user, server input, database name and SQL user to the application settings
        /// and saves them.
        /// </summary>
        internal void SaveLoginSettings(LoginInfo info, bool isLoginSuccessful)
        {
            Properties.Settings.Default.CfsUser = info.User;
            Properties.Settings.Default.MainServerInput = info.MainServerInput;
            Properties.Settings.Default.SqlDbname = info.SqlDbname;
            Properties.Settings.Default.SqlUser = info.SqlUser;
            Properties.Settings.Default.Save();
        }


        /// <summary>
        /// Marks the info as done and makes it current. It then forwards the TmUserInfo already
        /// stored on this instance, so that property has to be set before the call.
        /// </summary>
        internal void RegisterLogin(LoginInfo newInfo, int tmCid, int rbCid, int rbPort)
        {
            newInfo.IsLoginDone = true;
            LoginInfo = newInfo;

            InitializeTm(tmCid, rbCid, rbPort, TmUserInfo);
        }


        public OikSqlConnection CreateOikSqlConnection()
        {
            return new OikSqlConnection(this);
        }

        ICommonOikSqlConnection ICommonInfrastructure.CreateOikSqlConnection()
        {
            return CreateOikSqlConnection();
        }

        
        /// <summary>
        /// Needs Initialize to have run, because OikDataApi and TmsApi are created there. The ids
        /// are stored first, then the user info goes to OikDataApi and the cid with user info goes
        /// to TmsApi.
        /// </summary>
        public void InitializeTm(int tmCid, int rbCid, int rbPort, TmUserInfo userInfo)
        {
            TmCid = tmCid;
            RbCid = rbCid;
            RbPort = rbPort;
            TmUserInfo = userInfo;

            OikDataApi.SetUserInfo(TmUserInfo);

            TmsApi.SetCidAndUserInfo(TmCid, TmUserInfo);
        }
        

        /// <summary>
        /// Same as InitializeTm, but RbCid and RbPort keep their current values.
        /// </summary>
        public void InitializeTmWithoutSql(int tmCid, TmUserInfo userInfo)
        {
            TmCid = tmCid;
            TmUserInfo = userInfo;

            OikDataApi.SetUserInfo(TmUserInfo);

            TmsApi.SetCidAndUserInfo(TmCid, TmUserInfo);
        }


        /// <summary>
        /// Clears only the stored ids and user info. The APIs are not called, so they keep what the
        /// last InitializeTm gave them.
        /// </summary>
        public void TerminateTm()
        {
            TmCid = 0;
            RbCid = 0;
            RbPort = 0;
            TmUserInfo = null;
        }


        private void RegisterNames()
        {
        }


        /// <summary>
        /// Storing the form first makes SetModified usable. The controller is initialized before it
        /// is shown.
        /// </summary>
        internal async Task OnMainFormLoadAsync(MainForm mainForm)
        {
            _mainForm = mainForm;
            IsEmergencyEdit = false;

            // Assigned before InitializeAsync is awaited, so CanILiveYou sees the controller even
            // while it is still initializing.
            var masterController = AspectGridController = new Controller();

            await masterController.InitializeAsync();

            await masterController.ShowAsync();
        }


        internal void OnRefreshViews()
        {
            // Sends a null sender, and does nothing when no handler is attached.
            RefreshViews?.Invoke(null, EventArgs.Empty);
        }


        /// <summary>
        /// Sizes are scaled by 120/DpiX unless DpiX is within 2 of 120. For example, at 96 DPI a
        /// value of 100 gives 100 × 1.25 = 125, and at 144 DPI it gives (int)83.33 = 83.
        /// </summary>
        public int ToScaledSize(int value)
        {
            if (Math.Abs(DpiX - 120) < 2)
                return value;

            return (int)(value * (120 / DpiX));
        }


        public bool TryGetSaveFileName(string defaultExt, string filterString, out string filename)
        {
            return TryGetSaveFileName(defaultExt, filterString, defaultName: null, out filename);
        }


        /// <summary>
        /// A cancelled dialog returns false with filename set to "". Otherwise the result is true
        /// only for a non-empty chosen name.
        /// </summary>
        public bool TryGetSaveFileName(string defaultExt, string filterString, string defaultName, out string filename)
        {
            using SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                DefaultExt = defaultExt,
                Filter = filterString,
                FilterIndex = 1,
                FileName = defaultName
            };

            if (!_fileDialogInitialized)
            {
                // Creates the folder before it is used as the first initial directory, so the
                // dialog opens in a folder that exists.
                GlobalUtil.CreateDirectoryIfNotExists(CommonDataPath);
                saveFileDialog.InitialDirectory = CommonDataPath;
                _fileDialogInitialized = true;
            }

            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                filename = "";
                return false;
            }

            filename = saveFileDialog.FileName;

            return !string.IsNullOrEmpty(filename);
        }


        public bool TryGetOpenFileName(out string filename)
        {
            return TryGetOpenFileName(null, null, null, out filename);
        }


        public bool TryGetOpenFileName(string defaultExt, string filterString, out string filename)
        {
            return TryGetOpenFileName(defaultExt, filterString, null, out filename);
        }


        /// <summary>
        /// CheckFileExists makes the dialog accept only existing files. The shorter overloads pass
        /// null for the extension, filter and default name.
        /// </summary>
        public bool TryGetOpenFileName(string defaultExt, string filterString, string defaultName, out string filename)
        {
            using OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                DefaultExt = defaultExt,
                Filter = filterString,
                FilterIndex = 1,
                CheckFileExists = true,
                FileName = defaultName
            };

            if (!_fileDialogInitialized)
            {
                openFileDialog.InitialDirectory = CommonDataPath;
                _fileDialogInitialized = true;
            }

            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                filename = "";
                return false;
            }

            filename = openFileDialog.FileName;

            return !string.IsNullOrEmpty(filename);
        }


        /// <summary>
        /// Returns true when there is no controller or no active item controller; otherwise the
        /// active item controller decides.
        /// </summary>
        internal bool CanILiveYou()
        {
            if (AspectGridController == null)
                return true;

            return AspectGridController.ActiveItemController?.CanILiveYou() ?? true;
        }

        
        /// <summary>
        /// Calls Close directly without setting _disposed, so a later Dispose runs Close a second
        /// time.
        /// </summary>
        internal void OnMainFormClose()
        {
            Close();
        }


        private void Close()
        {
        }


        public void Dispose()
        {
            // The flag makes repeated Dispose calls run Close only once.
            if (_disposed)
                return;

            _disposed = true;
            Close();
        }

        protected static readonly object LockThis = 0;
    }
}
