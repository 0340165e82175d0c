/*
 * Launches the built host as a separate dotnet process, pipes a command script into it and checks
 * what it prints. The game scene opens only when the command line carries Start_Unity. The
 * assembly attribute turns off parallel test runs for every test class here.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class LaunchTests
    {
        /// <summary>Starts the host as the README does, types the input, and returns what it printed.</summary>
        public static string RunHost(string arguments, string input)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "host.dll") + "\" " + arguments)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            // Each launch gets its own new preferences directory, so settings saved by one run
            // never reach the next.
            start.Environment["GAME_PREFS_DIR"] = Path.Combine(Path.GetTempPath(), "launch-tests-" + Guid.NewGuid());
            using (Process host = Process.Start(start))
            {
                host.StandardInput.Write(input);
                // Closing input ends the script. The read then blocks until the host closes its
                // output, and the 60-second wait fails the test if the host never exits.
                host.StandardInput.Close();
                string output = host.StandardOutput.ReadToEnd();
                Assert.True(host.WaitForExit(60000));
                return output;
            }
        }

        [Fact]
        public void TheLauncherOpensTheGameOnlyWhenTheCommandLineHoldsStartUnity()
        {
            string started = RunHost("Start_Unity", "wait 0.5\nscene\nquit\n");
            Assert.Contains("scene: Game", started);
            Assert.DoesNotContain("ERROR : 31118", started);

            // Same script, no arguments: the host prints the error text and stays on the Launcher
            // scene.
            string refused = RunHost("", "wait 0.5\nscene\nquit\n");
            Assert.Contains("ERROR : 31118", refused);
            Assert.Contains("scene: Launcher", refused);
        }
    }
}
