/*
 * Runs the frmZALRARIO window through ZalrarioDriver in a fresh working folder and checks the
 * status texts it prints and the files it leaves there. The enrolment test covers each device and
 * connection choice against an FM800 StandIn, while the unreachable case points the window at port
 * 1.
 */
using System;
using System.IO;
using SDKLibrary.Tests;
using Xunit;

namespace ZALRARIO.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void WindowOpensWithCaptionsFromTheLanguageFile()
        {
            string output = Driver.Run(Driver.NewFolder(), "captions");
            Assert.Contains("caption: Fingerprint Enrolment\n", output);
            Assert.Contains("control: lblAddress=Address:\n", output);
            Assert.Contains("control: lblDevice=Reader:\n", output);
            Assert.Contains("control: txtAddress=127.0.0.1\n", output);
        }

        [Theory]
        [InlineData("0", "0")]
        [InlineData("0", "1")]
        [InlineData("1", "0")]
        [InlineData("1", "1")]
        public void TwoFingersEnrolled(string device, string socket)
        {
            using (StandIn dev = new StandIn("FM800"))
            {
                string dir = Driver.NewFolder();
                // Node 1, two runs: the second click comes only after the first run has enabled
                // the button again.
                string output = Driver.Run(dir, "enrol", device, socket, StandIn.Address, dev.Port.ToString(), "1", "2");
                Assert.Contains("status: Enrolling finger 1", output);
                Assert.Contains("status: Enrolling finger (2-2)", output);
                Assert.Contains("status: Template saved (No.2)", output);
                // The second run begins after the first run's ok and its done marker.
                Assert.Contains("status: Enrolment: ok\ndone\nstatus: Enrolling finger 1", output);
                Assert.DoesNotContain("Cannot reach", output);
                foreach (string name in new[] { "1_Test.data", "2_Test.data" })
                {
                    // Each finger's template is saved in the working folder as 384 bytes starting
                    // with 'E'.
                    byte[] template = File.ReadAllBytes(Path.Combine(dir, name));
                    Assert.Equal(384, template.Length);
                    Assert.Equal((byte)'E', template[0]);
                }
            }
        }

        [Theory]
        [InlineData("0", "0")]
        [InlineData("1", "1")]
        public void UnreachableReaderGivesTheLocalizedText(string device, string socket)
        {
            string output = Driver.Run(Driver.NewFolder(), "enrol", device, socket, StandIn.Address, "1", "1");
            Assert.Contains("status: Cannot reach the fingerprint reader.", output);
        }
    }
}
