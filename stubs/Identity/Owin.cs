// Stand-in for Microsoft.Owin, Microsoft.Owin.Host.SystemWeb and Microsoft.AspNet.Identity.Owin (not served here):
// a per-request context that hands out the objects the start code registers with CreatePerOwinContext.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Owin;

namespace Microsoft.Owin
{
    public interface IOwinContext
    {
        T Get<T>();
    }

    public class OwinContext : IOwinContext
    {
        private static readonly Dictionary<Type, Func<object>> factories = new Dictionary<Type, Func<object>>();
        private readonly IDictionary items;

        public OwinContext(IDictionary items)
        {
            this.items = items;
        }

        public static void CreatePerOwinContext<T>(Func<T> factory) where T : class
        {
            factories[typeof(T)] = factory;
        }

        public T Get<T>()
        {
            var key = "owin." + typeof(T).FullName;
            // An unregistered type throws KeyNotFoundException here, where the library's
            // GetUserManager gives null; others are built once per request and kept in Items.
            if (!items.Contains(key))
                items[key] = factories[typeof(T)]();
            return (T)items[key];
        }
    }
}

namespace Microsoft.AspNet.Identity.Owin
{
    public static class OwinContextExtensions
    {
        public static TManager GetUserManager<TManager>(this IOwinContext context)
        {
            return context.Get<TManager>();
        }
    }
}

namespace System.Web
{
    public static class HttpContextBaseExtensions
    {
        public static IOwinContext GetOwinContext(this HttpContextBase context)
        {
            return new OwinContext(context.Items);
        }
    }
}
