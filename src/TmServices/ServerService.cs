/*
 * Tracks whether a connection is up and how far the server clock is from the local clock, and
 * reports connection changes through IsConnectedChanged. RegisterConnectSuccess and
 * RegisterConnectFailed set IsConnected. UpdateServerTime stores an offset so that ServerTime can
 * later be worked out from the local clock. The start and stop overloads return completed tasks,
 * so no background loop runs in this class.
 */
using Iface.Oik.Tm.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TallaNix.TmServices
{
  public class ServerService : ICommonServerService, IBackgroundService
  {
    bool _isConnected;
    bool _serverTimeGot;
    TimeSpan _serverSubLocal;

    public event EventHandler IsConnectedChanged = delegate { };
    public AppInfrastructure Infr { get; }
    public bool CheckSqlConnection { get; set; } = true;
    public int DelayWhenConnected { get; set; } = 10000;
    public int DelayWhenNotConnected { get; set; } = 1000;

    public bool IsConnected
    {
      get => _isConnected;
      private set
      {
        // Equal values are skipped, so the event fires once per real change: two
        // RegisterConnectFailed calls in a row, while already false, raise nothing.
        if (_isConnected == value)
          return;
        _isConnected = value;
        IsConnectedChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Before any UpdateServerTime call this is DateTime.MinValue. If the server reports 12:00:05
    /// at local 12:00:00, the offset is +5 s, so local 12:10:00 reads as 12:10:05.
    /// </summary>
    public DateTime ServerTime => _serverTimeGot ? DateTime.Now.Add(_serverSubLocal) : DateTime.MinValue;

    public ServerService(AppInfrastructure infr)
    {
      Infr = infr;
    }


    public void NotifyOfAccessProblem()
    {
    }

    public void RegisterConnectSuccess()
    {
      IsConnected = true;
    }

    public void RegisterConnectFailed()
    {
      IsConnected = false;
    }

    public void UpdateServerTime(DateTime serverTime)
    {
      // The offset is taken against local DateTime.Now, the same clock ServerTime adds it to.
      _serverSubLocal = serverTime.Subtract(DateTime.Now);
      _serverTimeGot = true;
    }

    public void SetTmCid(int tmCid)
    {
    }

    public void SetCreateOikSqlConnection(Func<ICommonOikSqlConnection> createOikSqlConnection)
    {
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
      return Task.CompletedTask;
    }

    public Task StartAsync()
    {
      return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
      return Task.CompletedTask;
    }

    public Task StopAsync()
    {
      return Task.CompletedTask;
    }
  }
}
