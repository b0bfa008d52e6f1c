using System.Diagnostics;
using System.IO;
using Xunit;

namespace Briradex.DynamicRetail.Tests
{
    /// <summary>
    /// The add-in host example started as the README starts it: an add-in by export name, driven
    /// from standard input.
    /// </summary>
    public class AddInHostTests
    {
        static string Run(string exportName, string input)
        {
            string host = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "AddInHost.exe");
            // Runs the host under mono, which must be on the path, from the AddInHost.exe that
            // sits beside the test assembly.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + host + "\" " + exportName)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(input);
                // Closing standard input ends the host's read loop, which closes its form and lets
                // the process exit.
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(30000));
                return output;
            }
        }

        [Fact]
        public void CallsTheAddInsMethodsAndPropertiesFromStandardInput()
        {
            string output = Run("Briradex.DynamicRetail.AddIn.InputBox", "Value 4711\nValue\nClearValue\nHasValueChanged\nNoSuchMember\n");
            Assert.Equal("=> ok\n=> 4711\n=> ok\n=> False\nunknown: NoSuchMember\n", output.Replace("\r", ""));
        }

        [Fact]
        public void SaysSoWhenTheAddInCannotLoadHere()
        {
            // Only the TypeLoadException path prints "cannot"; an add-in that is not found prints
            // "can be loaded here" instead.
            Assert.Contains("cannot be loaded here", Run("Briradex.DynamicRetail.AddIn.KeyPad", ""));
        }
    }
}
