<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/default.master" Inherits="WebServer.InfoPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <asp:Label ID="messageLabel" runat="server" />
    <asp:Table ID="lbTbl" runat="server" Visible="false">
        <asp:TableRow><asp:TableCell><asp:Label ID="lbUsername" runat="server" /></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableCell><asp:Label ID="lbLogonDays" runat="server" /></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableCell><asp:Label ID="lbPwdAge" runat="server" /></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableCell><asp:Label ID="lbPwdDays" runat="server" /></asp:TableCell></asp:TableRow>
        <asp:TableRow><asp:TableCell><asp:Label ID="lbPwdChange" runat="server" /></asp:TableCell></asp:TableRow>
    </asp:Table>
    <asp:Label ID="lbErrorlog" runat="server" Visible="false" />
    <asp:ImageButton ID="btnOk" runat="server" ImageUrl="~/images/OK.gif" />
    <asp:ImageButton ID="imgLogout" runat="server" ImageUrl="~/images/Logout.gif" />
    <asp:Label ID="lbTrial" runat="server" Visible="false" />
    <asp:Label ID="lbShowVersion" runat="server" />
</asp:Content>
