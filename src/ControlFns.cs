/*
 * Windows Forms helpers. SetContent swaps the single docked child of a host control. The Invoke
 * and BeginInvoke helpers run a delegate on the thread that owns a control, marshalling only when
 * called from another thread, while the X variants always go through the control's message queue.
 */
using System;
using System.Windows.Forms;

namespace TallaNix
{
    public static class ControlFns
    {
        /// <summary>
        /// Returns early when content is already the only child, so it is not removed and re-added.
        /// A null content simply empties the host.
        /// </summary>
        public static void SetContent(this Control host, Control content)
        {
            if (host.Controls.Count == 1 && content == host.Controls[0])
                return;

            host.Controls.Clear();

            if (content != null)
            {
                content.Dock = DockStyle.Fill;
                host.Controls.Add(content);
            }
        }


        /// <summary>
        /// On the owning thread the delegate runs synchronously through DynamicInvoke, so the call
        /// is asynchronous only across threads. A null pParams invokes the delegate with no
        /// arguments.
        /// </summary>
        public static void BeginInvoke(Control pDispatcher, Delegate pAction, params object[] pParams)
        {
            if (pDispatcher.InvokeRequired)
            {
                if (pParams != null)
                    pDispatcher.BeginInvoke(pAction, pParams);
                else
                    pDispatcher.BeginInvoke(pAction);
            }
            else
            {
                if (pParams != null)
                    pAction.DynamicInvoke(pParams);
                else
                    pAction.DynamicInvoke();
            }
        }


        public static void BeginInvoke<TPayload>(Control dispatcher, Action<TPayload> action, TPayload payload)
        {
            if (dispatcher.InvokeRequired)
                dispatcher.BeginInvoke(action, payload);
            else
                action(payload);
        }


        /// <summary>
        /// Always queues the action, even on the owning thread, so it runs after the current
        /// message has been handled.
        /// </summary>
        public static void BeginInvokeX<TPayload>(Control dispatcher, Action<TPayload> action, TPayload payload)
        {
            dispatcher.BeginInvoke(action, payload);
        }


        /// <summary>
        /// Blocks the caller until the delegate finishes, whether it is marshalled or run directly.
        /// </summary>
        public static void Invoke(Control pDispatcher, Delegate pAction, params object[] pParams)
        {
            if (pDispatcher.InvokeRequired)
            {
                if (pParams != null)
                    pDispatcher.Invoke(pAction, pParams);
                else
                    pDispatcher.Invoke(pAction);
            }
            else
            {
                if (pParams != null)
                    pAction.DynamicInvoke(pParams);
                else
                    pAction.DynamicInvoke();
            }
        }


        public static void Invoke<TPayload>(Control dispatcher, Action<TPayload> action, TPayload payload)
        {
            if (dispatcher.InvokeRequired)
                dispatcher.Invoke(action, payload);
            else
                action(payload);
        }
        

        /// <summary>
        /// Always goes through Control.Invoke, even when the caller is already on the owning
        /// thread.
        /// </summary>
        public static void InvokeX<TPayload>(Control dispatcher, Action<TPayload> action, TPayload payload)
        {
            dispatcher.Invoke(action, payload);
        }
    }
}
