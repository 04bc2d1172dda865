/*
 * Tests each firewall cmdlet end to end by running PowerShell script text in a PwshSession and
 * comparing its '|'-joined text output with expected strings. Each test instance gets a fresh
 * session with its own new data folder and a random VM id, so data written by one test lands in a
 * folder no other test uses, and Dispose closes the runspace. Script arguments travel as $args, so
 * GUIDs, names and objects reach the cmdlets without string quoting. Many tests write with one Run
 * call and read back with a Get- cmdlet, relying on state kept between calls in the same session.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Xunit;

namespace LorreTro.VirtualFirewall.PowerShell.Tests
{
    // One short test for each job, run as a user runs the cmdlets in pwsh.
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Created per test instance, since xUnit builds a new class instance for each test; its
        /// constructor also points VFIREWALL_DATA at a new folder.
        /// </summary>
        private readonly PwshSession pwsh = new PwshSession();
        /// <summary>
        /// Random VM id shared by AddIPRule and most tests, so a -VMId filter can tell its entries
        /// apart from those of other VMs.
        /// </summary>
        private readonly Guid vm = Guid.NewGuid();

        public void Dispose()
        {
            pwsh.Dispose();
        }

        /// <summary>
        /// Adds an inbound Allow TCP rule for ports 80 and 8080 and a 192.168.5.x range on the
        /// shared VM, with -ApplyNow; Single asserts the cmdlet writes exactly one object, which is
        /// returned for later inspection.
        /// </summary>
        private PSObject AddIPRule(Guid ruleId, string name)
        {
            return pwsh.Run("Add-IP-Rule -VMId $args[0] -RuleId $args[1] -Name $args[2] -Type In -Action Allow -Protocol Tcp -LocalPorts '80,8080' -IPAddresses '192.168.5.1-192.168.5.255' -ApplyNow", vm, ruleId, name).Single();
        }

        [Fact]
        public void GetVFireWall_ReportsStoppedService()
        {
            // A fresh data folder is expected to report the service as stopped before any
            // Start-VFireWall.
            Assert.Equal("Stopped", pwsh.Text("Get-VFireWall | % Status"));
        }

        [Fact]
        public void StartVFireWall_RunningAlsoInNewSession()
        {
            pwsh.Run("Start-VFireWall");
            // The status is read from a second runspace on the same data folder, so it has to come
            // from stored state and not from the first session's memory.
            using (var next = pwsh.NewWindow())
                Assert.Equal("Running", next.Text("Get-VFireWall | % Status"));
        }

        [Fact]
        public void StopVFireWall_StopsRunningService()
        {
            // All three cmdlets run in one script, so the Status printed is the one after
            // Stop-VFireWall.
            Assert.Equal("Stopped", pwsh.Text("Start-VFireWall; Stop-VFireWall; Get-VFireWall | % Status"));
        }

        [Fact]
        public void AddIPRule_WritesRuleWithParsedPortsAndRange()
        {
            PSObject rule = AddIPRule(Guid.NewGuid(), "web");
            // The rule object is passed back in as $args[0]; -join flattens the port and address
            // lists to one comma string, so ports 80 and 8080 become '80,8080'.
            Assert.Equal("PacketRule In Allow Tcp 80,8080 192.168.5.1-192.168.5.255",
                pwsh.Text("$r = $args[0]; '{0} {1} {2} {3} {4} {5}' -f $r.Type, $r.Direction, $r.Action, $r.Protocol, ($r.LocalPorts -join ','), ($r.IPAddresses -join ',')", rule));
            // With -Type omitted, the rule's Direction is expected to default to In.
            Assert.Equal("In", pwsh.Text("(Add-IP-Rule -VMId $args[0] -RuleId $args[1] -Name noType -Action Allow -Protocol Tcp).Direction", vm, Guid.NewGuid()));
        }

        [Fact]
        public void AddArpRule_WritesArpRuleWithMACAddress()
        {
            // The ARP rule is expected to report Protocol None and to keep the MAC text in
            // MACAddresses[0].Address.
            Assert.Equal("Arp None 00-15-5D-0A-0B-0C", pwsh.Text("$r = Add-ARP-Rule -VMId $args[0] -RuleId $args[1] -Name arp -Type Out -Action Block -MACAddresses '00-15-5D-0A-0B-0C'; '{0} {1} {2}' -f $r.Type, $r.Protocol, $r.MACAddresses[0].Address", vm, Guid.NewGuid()));
            Assert.Equal("In", pwsh.Text("(Add-ARP-Rule -VMId $args[0] -RuleId $args[1] -Name noType -Action Block).Direction", vm, Guid.NewGuid()));
        }

        [Fact]
        public void AddBroadcastIPRule_WritesBroadcastRule()
        {
            // The broadcast rule is expected to report its Type and the single address given.
            Assert.Equal("BroadcastIP 10.0.0.255", pwsh.Text("$r = Add-BroadcastIP-Rule -VMId $args[0] -RuleId $args[1] -Name bc -Type In -Action Block -Protocol Udp -IPAddresses '10.0.0.255'; '{0} {1}' -f $r.Type, ($r.IPAddresses -join ',')", vm, Guid.NewGuid()));
            Assert.Equal("In", pwsh.Text("(Add-BroadcastIP-Rule -VMId $args[0] -RuleId $args[1] -Name noType -Action Block -Protocol Udp).Direction", vm, Guid.NewGuid()));
        }

        [Fact]
        public void SetRule_ChangesOnlyGivenFields()
        {
            Guid ruleId = Guid.NewGuid();
            AddIPRule(ruleId, "web");
            // Only Name and LocalPorts are passed to Set-Rule; the expected Protocol, Direction
            // and address range are the ones from AddIPRule, showing the other fields survive. The
            // result is re-read with Get-Rules rather than taken from Set-Rule's output.
            Assert.Equal("web2 443 Tcp In 192.168.5.1-192.168.5.255",
                pwsh.Text("$r = Set-Rule -Id $args[0] -Name web2 -LocalPorts 443; $r = Get-Rules -Id $args[0]; '{0} {1} {2} {3} {4}' -f $r.Name, ($r.LocalPorts -join ','), $r.Protocol, $r.Direction, ($r.IPAddresses -join ',')", ruleId));
        }

        [Fact]
        public void RemoveRule_RemovesIt()
        {
            Guid keep = Guid.NewGuid(), drop = Guid.NewGuid();
            AddIPRule(keep, "keep");
            AddIPRule(drop, "drop");
            // After dropping one of the two rules on vm a single name remains, so Text yields
            // 'keep' with no '|' separator.
            Assert.Equal("keep", pwsh.Text("Remove-Rule -Id $args[0]; (Get-Rules -VMId $args[1]).Name", drop, vm));
        }

        [Fact]
        public void GetRules_ByVMByIdAndAll()
        {
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            AddIPRule(first, "first");
            AddIPRule(second, "second");
            // A rule on a different random VM, its output discarded with $null, so -VMId has to
            // filter it out while Get-Rules with no filter counts it among the 3.
            pwsh.Run("$null = Add-IP-Rule -VMId $args[0] -RuleId $args[1] -Name other -Type Out -Action Block -Protocol Udp", Guid.NewGuid(), Guid.NewGuid());
            // sort fixes the order of the two names before they are joined with '|'.
            Assert.Equal("first|second", pwsh.Text("(Get-Rules -VMId $args[0]).Name | sort", vm));
            Assert.Equal("second", pwsh.Text("(Get-Rules -Id $args[0]).Name", second));
            Assert.Equal("3", pwsh.Text("@(Get-Rules).Count"));
        }

        /// <summary>
        /// Script shared by the schedule tests: builds a Schedule object, sets Id and Name from
        /// $args and passes it to Set-Schedule.
        /// </summary>
        private const string NewSchedule = "$s = [LorreTro.CommonHelpers.Schedule]::new(); $s.Id = $args[0]; $s.Name = $args[1]; Set-Schedule -Schedule $s";

        [Fact]
        public void SetSchedule_StoresScheduleObject()
        {
            Guid id = Guid.NewGuid();
            pwsh.Run(NewSchedule, id, "nightly");
            // Adding a string to a Guid gives the Guid's default text form, which matches how
            // PowerShell prints $_.Id.
            Assert.Equal(id + " nightly", pwsh.Text("Get-Schedules | % { '{0} {1}' -f $_.Id, $_.Name }"));
        }

        [Fact]
        public void GetSchedules_WithIdGivesThatOne()
        {
            Guid id = Guid.NewGuid();
            pwsh.Run(NewSchedule, Guid.NewGuid(), "nightly");
            pwsh.Run(NewSchedule, id, "weekly");
            Assert.Equal("weekly", pwsh.Text("(Get-Schedules -Id $args[0]).Name", id));
        }

        [Fact]
        public void GetSchedulesXml_RoundTripsThroughSetScheduleXml()
        {
            Guid id = Guid.NewGuid();
            pwsh.Run(NewSchedule, id, "nightly");
            // The XML is captured before Remove-Schedules clears the store, so the schedule read
            // afterwards can only have come from Set-Schedule -XmlSchedule.
            Assert.Equal(id + " nightly", pwsh.Text("$x = Get-SchedulesXml; Remove-Schedules; Set-Schedule -XmlSchedule $x; Get-Schedules | % { '{0} {1}' -f $_.Id, $_.Name }"));
        }

        [Fact]
        public void RemoveSchedules_OneByIdThenAll()
        {
            Guid id = Guid.NewGuid();
            pwsh.Run(NewSchedule, id, "nightly");
            pwsh.Run(NewSchedule, Guid.NewGuid(), "weekly");
            // Removing one schedule by Id is expected to leave the other one in place.
            Assert.Equal("weekly", pwsh.Text("Remove-Schedules -Id $args[0]; (Get-Schedules).Name", id));
            // Remove-Schedules with no Id is expected to clear all; @() keeps Count at 0 when no
            // object is returned.
            Assert.Equal("0", pwsh.Text("Remove-Schedules; @(Get-Schedules).Count"));
        }

        [Fact]
        public void SetVMSettings_GetVMSettingsShowsValues()
        {
            // The parameter names differ from the result's property names: LogRetentionDays reads
            // back as VMRetentionDays and LogRecordsCount as NumberOfRecords.
            Assert.Equal("7 100 Packages", pwsh.Text("Set-VMSettings -VMId $args[0] -LogRetentionDays 7 -LogRecordsCount 100 -LogLevel Packages; $s = Get-VMSettings -VMId $args[0]; '{0} {1} {2}' -f $s.VMRetentionDays, $s.NumberOfRecords, $s.ActiveLogLevel", vm));
        }

        [Fact]
        public void GetVMSettings_ListsEveryVM()
        {
            Guid other = Guid.NewGuid();
            // Both the expected and the actual lists are sorted, so the order in which settings
            // are stored does not matter; a Set-VMSettings call with only -LogRetentionDays is
            // enough to give a VM an entry.
            Assert.Equal(string.Join("|", new[] { vm, other }.Select(g => g.ToString()).OrderBy(s => s)),
                pwsh.Text("Set-VMSettings -VMId $args[0] -LogRetentionDays 1; Set-VMSettings -VMId $args[1] -LogRetentionDays 2; Get-VMSettings | % { $_.VMId.ToString() } | sort", vm, other));
        }

        [Fact]
        public void SetVMMonitoring_ShowsInGetStates()
        {
            // Monitoring was enabled but AV checking was not touched, so AVCheckState is expected
            // to read False.
            Assert.Equal("True False", pwsh.Text("Set-VMMonitoring -VMIds $args[0] -Enable $true; $s = Get-States -VMId $args[0]; '{0} {1}' -f $s.MonitoringState, $s.AVCheckState", vm));
        }

        [Fact]
        public void SetAVCheckState_ShowsInGetAVCheckState()
        {
            Assert.Equal("True", pwsh.Text("Set-AVCheckState -VMId $args[0] -Enable $true; (Get-AVCheckState -VMId $args[0]).Enable", vm));
        }

        [Fact]
        public void GetAVCheckState_AllVMsByDefault()
        {
            Guid other = Guid.NewGuid();
            // Both VMs count, including the one set to $false, so Get-AVCheckState without -VMId
            // is expected to list every VM with a stored state.
            Assert.Equal("2", pwsh.Text("Set-AVCheckState -VMId $args[0] -Enable $true; Set-AVCheckState -VMId $args[1] -Enable $false; @(Get-AVCheckState).Count", vm, other));
        }

        [Fact]
        public void GetStates_ShowsBothFlags()
        {
            // Get-States is called without -VMId; with only one VM in the fresh folder it is
            // expected to return a single object whose flags format directly.
            Assert.Equal("True True", pwsh.Text("Set-VMMonitoring -VMIds $args[0] -Enable $true; Set-AVCheckState -VMId $args[0] -Enable $true; $s = Get-States; '{0} {1}' -f $s.MonitoringState, $s.AVCheckState", vm));
        }

        [Fact]
        public void PushAVCommand_StartQueryPauseAndRetrieveLog()
        {
            // Each command writes one message: Query after Start still reports running, then Pause
            // reports paused.
            Assert.Equal("Anti-Malware Scan is running.|Anti-Malware Scan is running.|Anti-Malware Scan is paused.",
                pwsh.Text("$vm = $args[0]; 'Start', 'Query', 'Pause' | % { Push-AVCommand -VMId $vm -Command $_ }", vm));
            // RetrieveLog is expected to return a record whose body mentions the earlier Pause
            // sent in the same session.
            Assert.Contains("Pause", pwsh.Text("(Push-AVCommand -VMId $args[0] -Command RetrieveLog).RecordBody", vm));
        }

        [Fact]
        public void SetMonitoredHosts_StoresHosts()
        {
            // The two host names passed as an array are expected back from the config parameter as
            // one comma-joined string.
            Assert.Equal("h1,h2", pwsh.Text("Set-MonitoredHosts -MonitoredHosts h1, h2; Get-ConfigParameter -Name MonitoredHosts"));
        }

        [Fact]
        public void SetConfigParameter_GetConfigParameterGivesValue()
        {
            // Positional arguments give the parameter name first, then its value.
            Assert.Equal("VFW59: Notification", pwsh.Text("Set-ConfigParameter \"AgentNotificationSlot\" \"VFW59: Notification\"; Get-ConfigParameter -Name AgentNotificationSlot"));
        }

        [Fact]
        public void GetLogRecords_ShowsWhatServiceApplied()
        {
            AddIPRule(Guid.NewGuid(), "web");
            // The log record is expected to come from the -ApplyNow in AddIPRule, one rule applied
            // on vm.
            Assert.Equal("1 rule(s) applied", pwsh.Text("(Get-LogRecords -VMId $args[0]).Message", vm));
        }

        [Fact]
        public void SnapIn_ReadsEmbeddedResources()
        {
            // The snap-in is constructed directly, and each of its four properties prints one
            // line, joined by '|'.
            Assert.Equal("galtavex vFirewall|galtavex Security|Managing vFirewall packet filtering|galtavex vFirewallgaltavex Security",
                pwsh.Text("$s = [LorreTro.VirtualFirewall.PowerShell.vFWSnapIn]::new(); $s.Name; $s.Vendor; $s.Description; $s.VendorResource"));
        }
    }
}
