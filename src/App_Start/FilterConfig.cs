using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using EvneVan.Web.Models;

namespace EvneVan.Web
{
    public static class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new CanonicalRouteCaseFilter());
        }
    }

    /// <summary>
    /// Linux paths are case-sensitive and MVC looks views up by the names typed in the URL (the code redirects
    /// to "login", "admin"): set the route values to the declared controller and action names.
    /// </summary>
    public sealed class CanonicalRouteCaseFilter : IActionFilter
    {
        public void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var descriptor = filterContext.ActionDescriptor;
            var values = filterContext.RouteData.Values;
            values["controller"] = descriptor.ControllerDescriptor.ControllerName;
            var method = (descriptor as IMethodInfoActionDescriptor)?.MethodInfo;
            if (method != null)
            {
                var alias = method.GetCustomAttributes(typeof(ActionNameAttribute), true).Cast<ActionNameAttribute>().FirstOrDefault();
                values["action"] = alias != null ? alias.Name : method.Name;
            }
        }

        public void OnActionExecuted(ActionExecutedContext filterContext) { }
    }

    /// <summary>
    /// Hands the controllers that take an ApplicationContext in their constructor a new one.
    /// </summary>
    public sealed class ControllerResolver : IDependencyResolver
    {
        public object GetService(Type serviceType)
        {
            if (typeof(IController).IsAssignableFrom(serviceType) && serviceType.GetConstructor(Type.EmptyTypes) == null)
                return Activator.CreateInstance(serviceType, new ApplicationContext());
            return null;
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            return Enumerable.Empty<object>();
        }
    }
}
