using System;
using System.Drawing;
using System.Windows.Forms;

using PrivaLio;

/// <summary>
/// The main window in its plainest working form: it shows the mail profile and opens MailDialog,
/// which edits it. The profile is saved when the dialog closes with OK.
/// </summary>
public sealed class MainForm : Form
{
    private readonly MailProfile m_Profile;
    private readonly Label m_lProfile = new Label();
    private readonly Button m_bMailSettings = new Button();

    public MainForm( MailProfile profile )
    {
        m_Profile = profile;

        m_lProfile.Location = new Point( 12, 12 );
        m_lProfile.Size = new Size( 370, 80 );
        m_lProfile.Name = "m_lProfile";

        m_bMailSettings.Location = new Point( 12, 100 );
        m_bMailSettings.Size = new Size( 120, 23 );
        m_bMailSettings.Name = "m_bMailSettings";
        m_bMailSettings.Text = "E-mail settings...";
        m_bMailSettings.Click += ( sender, args ) => EditMailSettings();

        ClientSize = new Size( 394, 135 );
        Controls.Add( m_lProfile );
        Controls.Add( m_bMailSettings );
        Text = "BPR";
        ShowProfile();
    }

    private void EditMailSettings()
    {
        using ( MailDialog dlg = new MailDialog( m_Profile, false ) )
        {
            if ( dlg.ShowDialog( this ) != DialogResult.OK )
                return;

            // The dialog's fields count only when its specified settings are chosen.
            m_Profile.UseCustomMailbox = dlg.IsSecondOptionChecked();
            m_Profile.UseSystemDefault = !m_Profile.UseCustomMailbox;
            m_Profile.UseSharedMailbox = false;
            if ( m_Profile.UseCustomMailbox )
            {
                m_Profile.Recipients = VerifyMail.GetAsArrayList( dlg.GetRecipients() );
                m_Profile.MachineName = dlg.GetAddress();
                m_Profile.Limit = dlg.GetPort();
                m_Profile.AccountId = dlg.GetPassword();
            }
            m_Profile.HasChanges = true;
            m_Profile.SaveToFile();
        }
        ShowProfile();
    }

    private void ShowProfile()
    {
        m_lProfile.Text = ( m_Profile.UseSystemDefault ? "Mail settings: defaults" : "Mail settings: specified" ) + Environment.NewLine
            + "Send report to: " + string.Join( VerifyMail.SEPARATOR, m_Profile.Recipients.ToArray() ) + Environment.NewLine
            + "SMTP server: " + m_Profile.MachineName + ":" + m_Profile.Limit + Environment.NewLine
            + "From: " + m_Profile.AccountId;
    }
}
