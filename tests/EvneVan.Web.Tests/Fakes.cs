/*
 * Supplies the in-memory HTTP objects and the database fixture that the controller tests run on.
 * Prepare wires a controller to a FakeHttpContext whose session, request, response, server and
 * item bag all live in memory, so each prepared controller has its own session and Items. DbTest
 * gives every test a fresh SQLite file in its own temporary folder and offers Execute for seeding
 * with raw SQL. On Dispose it restores the saved configuration, releases pooled connections and
 * deletes the folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using EvneVan.Web.Models;

namespace EvneVan.Web.Tests
{
    public sealed class FakeSession : HttpSessionStateBase
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();
        public override object this[string name]
        {
            // A name that was never set reads as null.
            get { object v; return items.TryGetValue(name, out v) ? v : null; }
            set { items[name] = value; }
        }
        public override void Remove(string name) { items.Remove(name); }
    }

    public sealed class FakeRequest : HttpRequestBase
    {
        /// <summary>
        /// One collection backs Form, QueryString and the indexer, so a value a test sets is seen
        /// whichever way the controller reads it.
        /// </summary>
        public readonly NameValueCollection Values = new NameValueCollection();
        public HttpFileCollectionBase FileCollection;
        /// <summary>
        /// Always GET, whatever action a test calls.
        /// </summary>
        public override string HttpMethod { get { return "GET"; } }
        public override NameValueCollection Form { get { return Values; } }
        public override NameValueCollection QueryString { get { return Values; } }
        public override NameValueCollection Headers { get; } = new NameValueCollection();
        public override string this[string key] { get { return Values[key]; } }
        /// <summary>
        /// Null until a test assigns FileCollection.
        /// </summary>
        public override HttpFileCollectionBase Files { get { return FileCollection; } }
        public override HttpCookieCollection Cookies { get; } = new HttpCookieCollection();
        public override string AppRelativeCurrentExecutionFilePath { get { return "~/"; } }
        public override string ApplicationPath { get { return "/"; } }
        public override string PathInfo { get { return ""; } }
        public override RequestContext RequestContext { get; set; }
    }

    public sealed class FakeResponse : HttpResponseBase
    {
        public override HttpCookieCollection Cookies { get; } = new HttpCookieCollection();
        /// <summary>
        /// Returns the path unchanged so UrlHelper can build links without a real application.
        /// </summary>
        public override string ApplyAppPathModifier(string virtualPath) { return virtualPath; }
    }

    public sealed class FakeServer : HttpServerUtilityBase
    {
        public string Root;
        /// <summary>
        /// Strips leading ~ and / so Path.Combine does not take the path as rooted:
        /// ~/Uploads/Images with Root /tmp/x gives /tmp/x/Uploads/Images.
        /// </summary>
        public override string MapPath(string path) { return Path.Combine(Root, path.TrimStart('~', '/')); }
    }

    public sealed class FakeHttpContext : HttpContextBase
    {
        private readonly FakeSession session = new FakeSession();
        /// <summary>
        /// A new Hashtable per context, so the objects the OWIN code caches in Items last only as
        /// long as this fake request.
        /// </summary>
        private readonly IDictionary items = new Hashtable();
        public readonly FakeRequest FakeRequest = new FakeRequest();
        public readonly FakeServer FakeServer = new FakeServer();
        public readonly FakeResponse FakeResponse = new FakeResponse();
        public override HttpResponseBase Response { get { return FakeResponse; } }
        public override HttpSessionStateBase Session { get { return session; } }
        public override HttpRequestBase Request { get { return FakeRequest; } }
        public override HttpServerUtilityBase Server { get { return FakeServer; } }
        public override IDictionary Items { get { return items; } }
        /// <summary>
        /// Starts anonymous: a GenericIdentity with an empty name is not authenticated.
        /// </summary>
        public override IPrincipal User { get; set; } = new GenericPrincipal(new GenericIdentity(""), new string[0]);
    }

    /// <summary>
    /// Gives each test a fresh database made from schema.sql, which new ApplicationContext() opens, and the app's own
    /// settings back after it: Mono reads settings as a web app's once FormsAuthentication or HttpUtility has run.
    /// </summary>
    public abstract class DbTest : IDisposable
    {
        /// <summary>
        /// ConfigurationManager keeps its active settings in this private static field; writing the
        /// saved value back undoes the switch described below.
        /// </summary>
        private static readonly FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
        /// <summary>
        /// Captured when each test object is built, before any test code runs.
        /// </summary>
        private readonly object settings = configSystem.GetValue(null);
        /// <summary>
        /// A new folder per test object keeps the databases and uploads of different tests apart.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "evnevan-test-" + Guid.NewGuid().ToString("N"));

        protected DbTest()
        {
            Directory.CreateDirectory(Folder);
            // Sets DataDirectory so that the database new ApplicationContext() opens is the one
            // made on the next line.
            AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
            DbSetup.EnsureSchema(Path.Combine(Folder, "evnevan.db"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
        }

        /// <summary>
        /// Sends a mail, then gives the app's settings back: Mono's HtmlDecode in Query.Email switches them to a web app's.
        /// </summary>
        protected bool Sent(Func<bool> mail)
        {
            var sent = mail();
            configSystem.SetValue(null, settings);
            return sent;
        }

        public void Dispose()
        {
            configSystem.SetValue(null, settings);
            // Pooled SQLite connections keep the database file open; clearing the pools and
            // running finalizers releases the handles so the folder can be deleted, and a delete
            // that still fails is ignored.
            SQLiteConnection.ClearAllPools();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Runs controller against a fake request, signed in as userId when one is given.
        /// </summary>
        protected static T Prepare<T>(T controller, string userId = null) where T : Controller
        {
            var http = new FakeHttpContext();
            // A fresh folder that is never created; the image tests' Post replaces it with Folder.
            http.FakeServer.Root = Path.Combine(Path.GetTempPath(), "evnevan-web-" + Guid.NewGuid().ToString("N"));
            if (userId != null)
                http.User = new GenericPrincipal(new GenericIdentity(userId), new string[0]);
            var routeData = new RouteData();
            // The controller's type name without its suffix, e.g. CompanyProductBrandsController
            // gives CompanyProductBrands.
            routeData.Values["controller"] = typeof(T).Name.Replace("Controller", "");
            routeData.Values["action"] = "";
            http.FakeRequest.RequestContext = new RequestContext(http, routeData);
            controller.ControllerContext = new ControllerContext(http, routeData, controller);
            controller.Url = new UrlHelper(http.FakeRequest.RequestContext, new RouteCollection());
            return controller;
        }

        internal static void Execute(string sql, params object[] values)
        {
            // A new context per call writes straight to the database file, with values passed as
            // SQL parameters, before the test's controller opens its own.
            using (var db = new ApplicationContext())
                db.Database.ExecuteSqlCommand(sql, values);
        }
    }
}
