using System;
using System.Threading;

namespace TallaNix.UI.Services {
    /// <summary>
    /// Runs the action once on a background thread after calls stop arriving for about 200 ms;
    /// repeated orders within that window push it back.
    /// </summary>
    public class LaggedExecutionManager : IDisposable {
        private readonly Action _action;
        private Thread _thread;
        private DateTime _orderTime;

        private volatile bool _startFlag;
        private volatile bool _stopFlag;

        protected readonly object LockThis = new object();

        public LaggedExecutionManager(Action action) {
            _action = action;
        }

        public void OrderExecution() {
            lock (this.LockThis) {
                _orderTime = DateTime.Now;
                // Only one worker thread runs at a time; later orders only move the timestamp it
                // checks.
                if (!_startFlag) {
                    _startFlag = true;
                    _thread = new Thread(this.ThreadStartMethod);
                    _thread.Start();

                }
            }
        }

        private void ThreadStartMethod() {
            try {
                while (true) {
                    // After Dispose the sleep is skipped so the pending action runs at once.
                    if (!_stopFlag) Thread.Sleep(50);
                    lock (this.LockThis) {
                        TimeSpan delay = DateTime.Now.Subtract(_orderTime);
                        if (delay.TotalMilliseconds > 200 || _stopFlag) {
                            // The action runs inside the lock, so an order made during it waits
                            // and then starts a new thread. The flag clears first, so an action
                            // that throws does not block later orders.
                            _startFlag = false;
                            _action();
                            break;
                        }
                    }
                }
            } catch (ThreadAbortException) {
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Waits at most 100 ms; a longer-running action keeps going on its thread after Dispose
        /// returns.
        /// </summary>
        public void Dispose() {
            _stopFlag = true;
            if (_thread != null) {
                //'Делать Abort нельзя. Как следствие - нет необходимости и в ThreadAbortException
                if (_thread.IsAlive) _thread.Join(100); //'Подождать пока не выполнится или не выйдет время
                _thread = null;
            }
        }
    }


}
