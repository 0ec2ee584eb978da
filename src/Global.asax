<%@ Application Inherits="Tallarel.Api.WebApiApplication" Language="C#" %>
