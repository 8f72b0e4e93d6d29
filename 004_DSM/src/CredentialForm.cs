using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Asks for the account (DOMAIN\user) and password that the scheduled task runs under. The
/// current user is offered.
/// </summary>
public sealed class CredentialForm : Form
{
    public TextBox ctrlUserName = new TextBox();
    public TextBox ctrlPasswd = new TextBox();

    public CredentialForm(string product, string prompt)
    {
        Label promptLabel = new Label { Text = prompt, Location = new Point(12, 9), AutoSize = true };
        Label userLabel = new Label { Text = "User name:", Location = new Point(12, 45), AutoSize = true };
        Label passwdLabel = new Label { Text = "Password:", Location = new Point(12, 71), AutoSize = true };
        ctrlUserName.Location = new Point(95, 42);
        ctrlUserName.Size = new Size(217, 20);
        ctrlUserName.Text = Environment.UserDomainName + @"\" + Environment.UserName;
        ctrlPasswd.Location = new Point(95, 68);
        ctrlPasswd.Size = new Size(217, 20);
        ctrlPasswd.UseSystemPasswordChar = true;
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(156, 100), Size = new Size(75, 23) };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(237, 100), Size = new Size(75, 23) };

        Controls.AddRange(new Control[] { promptLabel, userLabel, ctrlUserName, passwdLabel, ctrlPasswd, ok, cancel });
        AcceptButton = ok;
        CancelButton = cancel;
        ClientSize = new Size(324, 135);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = product;
    }
}
