/*
 * Android binder that carries a typed service instance, which clients read through the Service
 * property.
 */
using Android.App;
using Android.OS;

namespace Universal.Android
{
    public class Binder<T> : Binder
        where T : Service
    {
        public T Service { get; protected set; }

        public Binder(T service)
        {
            Service = service;
        }
    }
}
