<%@ Application Inherits="GALRALIX.Velvatro.Manage.Api.MvcApplication" Language="C#" %>
