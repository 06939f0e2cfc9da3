/*
 * Abstract disposable base for data sources with a virtual State and an internal Name; Dispose and
 * the finalizer both go through Dispose(bool).
 */
using System;

namespace ElvaRo.ApciPlus.Domain.DataSources
{
    abstract class DataSourceBase : IDisposable
    {
        private bool isDisposed;

        public virtual DataSourceState State { get; protected set; }

        internal String Name { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~DataSourceBase()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // The flag turns every call after the first into a no-op.
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;
        }
    }
}
