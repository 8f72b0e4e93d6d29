<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/default.master" Inherits="WebServer._Default" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <table>
        <tr>
            <td>User name</td>
            <td><asp:TextBox ID="tbUserName" runat="server" />
                <asp:RequiredFieldValidator ID="validUserName" runat="server" ControlToValidate="tbUserName" Text="*" /></td>
        </tr>
        <tr>
            <td>Old password</td>
            <td><asp:TextBox ID="tbOldPwd" runat="server" TextMode="Password" /></td>
        </tr>
        <tr>
            <td>New password</td>
            <td><asp:TextBox ID="NewPasswordBox" runat="server" TextMode="Password" />
                <asp:RequiredFieldValidator ID="validNewPwd" runat="server" ControlToValidate="NewPasswordBox" Text="*" /></td>
        </tr>
        <tr>
            <td>Confirm password</td>
            <td><asp:TextBox ID="tbConfPwd" runat="server" TextMode="Password" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tbConfPwd" Text="*" /></td>
        </tr>
        <tr>
            <td colspan="2" align="right">
                <asp:ImageButton ID="btnOK" runat="server" ImageUrl="~/images/OK.gif" OnClick="bChangePwd_Click" />
            </td>
        </tr>
    </table>
    <asp:Label ID="lbTrial" runat="server" Visible="false" />
    <asp:Label ID="VersionLabel" runat="server" />
</asp:Content>
