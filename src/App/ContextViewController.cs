/*
 * Narrows a ViewController to a single Context subtype: the Context property is re-exposed as
 * TContext, and the general OnSetContext rejects any context not assignable to TContext before
 * passing it on to ViewController.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Support.V7.Widget;
using Android.Support.Design.Widget;
using Android.Support.V4.App;

namespace Universal.Android.App
{
    public abstract class ContextViewController<TContext> : ViewController where TContext : Context
    {
        public new TContext Context
        {
            get
            {
                // The cast throws InvalidCastException if base.Context holds a different type; a
                // null context is returned as null.
                return (TContext)base.Context;
            }
            set
            {
                base.Context = value;
            }
        }

        public ContextViewController() : base() { }
        public ContextViewController(TContext context) : base(context) { }

        public override void OnSetContext(Context context)
        {
            // The test uses the runtime type, so any subclass of TContext passes; a null context
            // throws from GetType before this test.
            if (!typeof(TContext).IsAssignableFrom(context.GetType()))
            {
                throw new InvalidOperationException($"Context is not of type {typeof(TContext)}.");
            }

            base.OnSetContext(context);
        }

        /// <summary>
        /// Typed overload that skips the runtime check, since the parameter is already a TContext.
        /// </summary>
        public virtual void OnSetContext(TContext context)
        {
            base.OnSetContext(context);
        }
    }
}
