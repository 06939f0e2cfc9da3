/*
 * Marshals async-operation callbacks onto the thread that owns a WinForms control, queuing them
 * without waiting and refusing any call made from that thread itself.
 */
using System;
using System.Windows.Forms;

namespace Torronix.ApciPlus.Utilities
{
    /// <summary>
    /// Provides a WinForms implementation of <see cref="ICallingContext"/>
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class FormsCallingContext : ICallingContext
    {
        private readonly Control control;
        
        public FormsCallingContext(Control control)
        {
            this.control = control;
        }

        public void Invoke(Async.Operation.Callback callback, object state)
        {

            if (control.InvokeRequired) {
                // BeginInvoke queues the callback on the control's thread and returns at once,
                // passing state as its single argument.
                control.BeginInvoke(callback, new object[] { state });
                return;
            }

            throw new InvalidOperationException("Unexpected call to Async.Operation.PostMessage on GUI thread");
        }

        public bool InvokeRequired { 
            get {
            return control.InvokeRequired;
         } 
        }
    }
}
