/*
 * Each test starts a DialogCloser before calling a CommMsg message box, because the call blocks
 * until the box closes. The closer answers the box from its own thread.
 */
using System.Windows.Forms;
using Xunit;

namespace CommLibrary.Tests
{
    public class MessageTests
    {
        [Fact]
        public void InformationShowsCaptionFromLanguageFile()
        {
            DialogCloser closer = new DialogCloser(DialogResult.OK);
            CommMsg.Myinformation("Saved");
            Assert.True(closer.Wait());
            // The caption equals the text the lookup tests read for STR_WCLPatrol_002.
            Assert.Equal("Access Control", closer.Caption);
        }

        [Fact]
        public void QuestionAnswersOkAndCancel()
        {
            DialogCloser closer = new DialogCloser(DialogResult.OK);
            // MyQuestion returns true when OK is clicked and false for Cancel.
            Assert.True(CommMsg.MyQuestion("Delete?"));
            closer.Wait();
            closer = new DialogCloser(DialogResult.Cancel);
            Assert.False(CommMsg.MyQuestion("Delete?"));
            closer.Wait();
        }

        [Fact]
        public void WarningAndErrorReturnWhenClosed()
        {
            DialogCloser closer = new DialogCloser(DialogResult.OK);
            CommMsg.MyWarning("Careful");
            Assert.True(closer.Wait());
            closer = new DialogCloser(DialogResult.OK);
            CommMsg.MyError("Failed");
            Assert.True(closer.Wait());
        }
    }
}
