/*
 * Base classes for components that hold an Android context: the constructor rejects null, and
 * Dispose drops the reference once. The non-generic form fixes the type to plain Context.
 */
using System;
using Android.Content;

namespace Universal.Android
{
    public abstract class ContextDependentComponent : ContextDependentComponent<Context>
    {
        public ContextDependentComponent(Context context)
            : base(context)
        {
            
        }
    }

    public abstract class ContextDependentComponent<T> : IDisposable
        where T : Context
    {
        public T Context;

        public ContextDependentComponent(T context)
        {
            Context = context ?? throw new ArgumentNullException($"Context must be provided.");
        }

        #region IDisposable Support
        private bool disposedValue = false;
        /// <summary>
        /// Only a disposing call clears Context, but the flag is set either way, so any later call
        /// does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                    Context = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
