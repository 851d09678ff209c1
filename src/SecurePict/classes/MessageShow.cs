/*
 * Offers to mail an error report. The prompt is queued on the UI thread through the dispatcher,
 * and OK opens an email draft with the app version and the title in the subject and the message as
 * the body.
 */
using System.Windows;
using Microsoft.Phone.Tasks;
using MessageBox = System.Windows.MessageBox;

namespace SecurePict
{
    public class MessageShow
    {
        public static void PostDebugIssue(string errortitle, string textmessage)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {

                MessageBoxResult r = MessageBox.Show("send error details via email?", "oops, something went wrong", MessageBoxButton.OKCancel);

                if (r == MessageBoxResult.OK)
                {
                    EmailComposeTask emailComposeTask = new EmailComposeTask();

                    emailComposeTask.To = "support@photovault.example";
                    // A title "Save failed" with version X gives the subject "X - Secure Pics bug
                    // report - Save failed".
                    emailComposeTask.Subject = string.Format("{0} - Secure Pics bug report - {1}", classes.AppData.AppVersion, errortitle);
                    emailComposeTask.Body = textmessage;

                    emailComposeTask.Show();
                }

            });
        }
    }
}
