<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/default.master" Inherits="WebServer.Log" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server" />
