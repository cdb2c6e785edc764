<%@ Application Codebehind="Global.asax.cs" Inherits="EvneVan.Web.MvcApplication" Language="C#" %>
