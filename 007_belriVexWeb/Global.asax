<%@ Application Codebehind="Global.asax.cs" Inherits="belriVex.Web.MvcApplication" Language="C#" %>
