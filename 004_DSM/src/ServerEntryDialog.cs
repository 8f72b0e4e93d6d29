using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Adds a server to the settings form's list: a server name, a path on it (server\d:\folder) or a
/// share (\\server\share).
/// </summary>
public sealed class ServerEntryDialog : Form
{
    private ListView list;
    private TextBox ctrlServer = new TextBox();

    public ServerEntryDialog(ListView list)
    {
        this.list = list;
        Label label = new Label { Text = "Server, path (server\\d:\\folder) or share (\\\\server\\share):", Location = new Point(12, 9), AutoSize = true };
        ctrlServer.Location = new Point(12, 28);
        ctrlServer.Size = new Size(300, 20);
        Button ok = new Button { Text = "Add", Location = new Point(156, 60), Size = new Size(75, 23) };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(237, 60), Size = new Size(75, 23) };
        ok.Click += (sender, e) =>
        {
            if (ctrlServer.Text.Trim().Length == 0)
                return;
            list.Items.Add(ctrlServer.Text.Trim());
            DialogResult = DialogResult.OK;
        };

        Controls.AddRange(new Control[] { label, ctrlServer, ok, cancel });
        AcceptButton = ok;
        CancelButton = cancel;
        ClientSize = new Size(324, 95);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Add server";
    }
}
