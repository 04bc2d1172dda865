/*
 * Runs PowerShell script text against a runspace that has imported the assembly holding vFWSnapIn,
 * and returns the output as objects or as '|'-joined text for assertions. Construction creates a
 * data folder, points the process-wide VFIREWALL_DATA variable at it, then opens the runspace and
 * imports the module, in that order. Because that variable is shared by the whole process, the
 * assembly attribute turns off parallel test runs. Run fails the test on any error record, and
 * Fail fails it when there is none.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorreTro.VirtualFirewall.PowerShell.Tests
{
    // A pwsh runspace that has imported the built library, with its own empty VFIREWALL_DATA folder.
    public sealed class PwshSession : IDisposable
    {
        public string DataFolder { get; }
        /// <summary>
        /// One runspace reused by every call, so variables and module state carry over between
        /// calls in one session.
        /// </summary>
        private Runspace runspace;

        /// <summary>
        /// Each public session gets a new folder under the temp path; the 'N' format writes the
        /// GUID as 32 hex digits without dashes.
        /// </summary>
        public PwshSession() : this(Path.Combine(Path.GetTempPath(), "vfw-" + Guid.NewGuid().ToString("N")))
        {
        }

        private PwshSession(string dataFolder)
        {
            DataFolder = dataFolder;
            Directory.CreateDirectory(DataFolder);
            // Set before the runspace opens and the module is imported, so code that reads it on
            // load sees this folder; NewWindow sets it again to the same path.
            Environment.SetEnvironmentVariable("VFIREWALL_DATA", DataFolder);
            runspace = RunspaceFactory.CreateRunspace(InitialSessionState.CreateDefault2());
            runspace.Open();
            // The module path is passed as an argument, and -WarningAction SilentlyContinue hides
            // import warnings.
            Run("Import-Module $args[0] -WarningAction SilentlyContinue", typeof(vFWSnapIn).Assembly.Location);
        }

        // A second pwsh session on the same data folder, as a user opening a new window.
        public PwshSession NewWindow()
        {
            // Uses the private constructor so the existing folder is reused instead of a new one
            // being made.
            return new PwshSession(DataFolder);
        }

        public Collection<PSObject> Run(string script, params object[] args)
        {
            using (var ps = Invoke(script, args, out Collection<PSObject> results))
            {
                // Only the first error's text goes into the failure message.
                Assert.True(ps.Streams.Error.Count == 0, ps.Streams.Error.Count == 0 ? "" : ps.Streams.Error[0].ToString());
                return results;
            }
        }

        // The script's output as text, one line per object joined by '|'.
        public string Text(string script, params object[] args)
        {
            // A null object maps to null, which string.Join writes as empty text.
            return string.Join("|", Run(script, args).Select(o => o?.ToString()));
        }

        public ErrorRecord Fail(string script, params object[] args)
        {
            using (var ps = Invoke(script, args, out _))
            {
                Assert.NotEmpty(ps.Streams.Error);
                return ps.Streams.Error[0];
            }
        }

        private System.Management.Automation.PowerShell Invoke(string script, object[] args, out Collection<PSObject> results)
        {
            var ps = System.Management.Automation.PowerShell.Create();
            ps.Runspace = runspace;
            ps.AddScript(script);
            foreach (object arg in args)
                ps.AddArgument(arg);
            // Non-terminating errors collect in ps.Streams.Error; the PowerShell object is
            // returned undisposed so callers can read them and then dispose it.
            results = ps.Invoke();
            return ps;
        }

        public void Dispose()
        {
            // The data folder and the environment variable are left as they are.
            runspace.Dispose();
        }
    }
}
