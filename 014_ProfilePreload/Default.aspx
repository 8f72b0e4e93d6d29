<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProfilePreload._Default" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="ProcessFile" runat="server" />
        <table id="HeaderInfoTable" runat="server" width="100%">
            <tr>
                <td id="PageHeadingText" runat="server"></td>
            </tr>
        </table>
        <table width="100%">
            <tr>
                <td id="TD2" runat="server">
                    <asp:Label ID="ProfPrelRes" runat="server" />
                    <asp:Label ID="SpanSpaces1" runat="server" />
                    <asp:Label ID="StatOK" runat="server" />
                    <asp:Label ID="StatWarning" runat="server" />
                    <asp:Label ID="StatError" runat="server" />
                    <asp:Label ID="SpanSpaces" runat="server" />
                    <asp:Label ID="MessageLabel" runat="server" />
                </td>
            </tr>
            <tr>
                <td id="TD1" runat="server" valign="top">
                    <asp:Label ID="MainTableDescr" runat="server" />
                    <asp:Table ID="CaptionTable" runat="server" />
                    <asp:Table ID="MainTable" runat="server" />
                    <asp:Label ID="ChooseFile" runat="server" />
                    <input type="file" id="AccountFile" runat="server"
                        onchange="document.getElementById('ProcessFile').value = '1'; document.forms[0].submit();" />
                    <asp:CheckBox ID="cbOvewrite" runat="server" Text="Overwrite" />
                    <asp:CheckBox ID="cbExpire" runat="server" Text="Expire" />
                </td>
            </tr>
            <tr>
                <td id="TD3" runat="server" colspan="2" align="right">
                    <input type="image" id="ApplyButton" runat="server" src="images/Apply.gif" alt="Apply" />
                    <img id="CancelButton" runat="server" src="images/Cancel.gif" alt="Cancel"
                        onclick="location.href = 'Default.aspx';" />
                </td>
            </tr>
        </table>
    </form>
</body>
</html>
