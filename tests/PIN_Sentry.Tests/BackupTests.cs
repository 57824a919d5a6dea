/*
 * Drives pageBackup against the BackupService web app, started in-process by the first test and
 * never started by the second. Send fills in the page and checks when its buttons enable. It makes
 * m_ctx the thread's SynchronizationContext before the tap, so awaits in the handler resume
 * through it. m_ctx.Run(10) is then called so those resumptions happen before the test reads the
 * console output.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using PhoneHost;
using Xunit;

namespace PIN_Sentry.Tests
{
    public class BackupTests : clsAppTestBase
    {
        readonly clsHostContext m_ctx = new clsHostContext();

        // opens pageBackup from the list, gives the details and taps Backup or Restore
        void Send(bool blRestore, string sName)
        {
            Bar("Online Backup/restore");
            pageBackup backup = Shown<pageBackup>();
            // Backup stays disabled until a birth date and a name are both given. Restore also
            // needs the overwrite box ticked.
            Assert.False(backup.btnBackup.IsEnabled);
            backup.dpBirth.Value = new DateTime(1980, 5, 1);
            backup.txtName.Text = sName;
            Assert.True(backup.btnBackup.IsEnabled);
            Assert.False(backup.btnRestore.IsEnabled);
            if (blRestore)
            {
                Tap(backup.chkOverWrite);
                Assert.True(backup.btnRestore.IsEnabled);
            }
            SynchronizationContext.SetSynchronizationContext(m_ctx);
            Tap(blRestore ? backup.btnRestore : backup.btnBackup);
            m_ctx.Run(10);
        }

        [Fact]
        public void BackupThenRestoreBringsRecordsBack()
        {
            WebApplication service = BackupService.Program.Build();
            // The start runs on a pool thread, which has no SynchronizationContext, so its awaits
            // can't post to an m_ctx left by an earlier test that nobody pumps while Wait blocks.
            Task.Run(() => service.StartAsync()).Wait();
            try
            {
                SetUp("secret", "hint");
                Add("Mail", "User name", "bob");
                Send(false, "johnny");
                Assert.Contains("Succesfully backed up.", m_out.ToString());
                Assert.IsType<pagePWs>(Shown<pagePWs>());

                // The "ok" line on console input answers the delete confirmation, so the only
                // record goes and the list is empty before the restore.
                Console.SetIn(new System.IO.StringReader("ok\n"));
                Tap(Shown<pagePWs>().listPWs.Rows.Cast<System.Windows.Controls.Button>().Single());
                Bar("Delete");
                Assert.Empty(ListShown());

                // A restore under a name that was never backed up finds no file. Going back then
                // leaves pageBackup, so the next Send can open it from the list's menu again.
                Send(true, "someone else");
                Assert.Contains("Couldn't find your password file.", m_out.ToString());
                s_app.RunHandler(s_app.RootFrame.PressBack);
                Send(true, "johnny");
                Assert.Contains("Succesfully restored.", m_out.ToString());
                Assert.Equal(new[] { "Mail" }, ListShown());
            }
            finally
            {
                // Stopping in finally frees the service even when an assert fails, so later tests
                // don't find it running.
                Task.Run(() => service.StopAsync()).Wait();
            }
        }

        [Fact]
        public void BackupWithoutServiceShowsNotSaved()
        {
            // No service is started here, so the backup request fails and the not-saved message is
            // expected.
            SetUp("secret", "hint");
            Send(false, "johnny");
            Assert.Contains("Probelem occured. Your values were NOT saved!", m_out.ToString());
        }
    }
}
