/*
 * Runs cmdlet scripts in a PwshSession and checks both the error each bad call reports and what
 * the store holds afterwards. Every test gets its own session and VM id, and Dispose closes the
 * session. Refused calls are expected to leave the rule and settings counts unchanged. The
 * remaining tests check that partial updates keep the values not given and that state flags change
 * one at a time.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Xunit;

namespace LorreTro.VirtualFirewall.PowerShell.Tests
{
    // The rules and error paths the jobs rest on.
    public class FaultTests : IDisposable
    {
        private readonly PwshSession pwsh = new PwshSession();
        private readonly Guid vm = Guid.NewGuid();

        public void Dispose()
        {
            pwsh.Dispose();
        }

        /// <summary>
        /// Shared Add-IP-Rule call taking the VM id and rule id as $args[0] and $args[1]; the
        /// trailing space lets tests append more parameters.
        /// </summary>
        private const string AddIPRule = "Add-IP-Rule -VMId $args[0] -RuleId $args[1] -Name web -Type In -Action Allow -Protocol Tcp ";

        [Theory]
        [InlineData(AddIPRule)]
        [InlineData("Set-Rule -Id $args[0] -Name web")]
        [InlineData("Remove-Rule -Id $args[0]")]
        [InlineData("Set-VMSettings -VMId $args[0] -LogRetentionDays 1")]
        public void EmptyIdIsRejected(string script)
        {
            // Guid.Empty goes in as the first argument, which is the VM id or rule id in each
            // script.
            ErrorRecord error = pwsh.Fail(script, Guid.Empty, Guid.NewGuid());
            Assert.Equal(ErrorCategory.InvalidArgument, error.CategoryInfo.Category);
            // @() wraps the output so that .Count is 0 when a cmdlet returns nothing.
            Assert.Equal("0", pwsh.Text("@(Get-Rules).Count + @(Get-VMSettings).Count"));
        }

        [Fact]
        public void UnknownRuleIdIsAnError()
        {
            ErrorRecord removed = pwsh.Fail("Remove-Rule -Id $args[0]", Guid.NewGuid());
            Assert.Equal(ErrorCategory.InvalidArgument, removed.CategoryInfo.Category);
            // Expects the target object to be the parameter name that FindRule puts on its
            // ArgumentException.
            Assert.Equal("ruleId", removed.TargetObject);
            Assert.IsAssignableFrom<ArgumentException>(pwsh.Fail("Set-Rule -Id $args[0] -Name web", Guid.NewGuid()).Exception);
        }

        [Fact]
        public void DuplicateRuleIdIsAnError()
        {
            Guid ruleId = Guid.NewGuid();
            pwsh.Run("$null = " + AddIPRule, vm, ruleId);
            // AddRule's duplicate check throws before writing, so exactly the first rule should
            // remain.
            Assert.IsAssignableFrom<ArgumentException>(pwsh.Fail(AddIPRule, vm, ruleId).Exception);
            Assert.Equal("1", pwsh.Text("@(Get-Rules).Count"));
        }

        [Fact]
        public void PushAVCommandNeedsAMachine()
        {
            Assert.Equal("VMId or HVId required to process command", pwsh.Fail("Push-AVCommand -Command Query").Exception.Message);
        }

        [Fact]
        public void RetrieveLogWithoutLogSaysEmpty()
        {
            Assert.Equal("Log is empty", pwsh.Text("(Push-AVCommand -HVId $args[0] -Command RetrieveLog).RecordBody", Guid.NewGuid()));
        }

        [Fact]
        public void HostCommandsKeepTheirOwnState()
        {
            Guid host = Guid.NewGuid();
            pwsh.Run("$null = Push-AVCommand -HVId $args[0] -Command Start", host);
            // Starting a scan for a host id must not show up as running for a VM id.
            Assert.Equal("Anti-Malware Scan is not running", pwsh.Text("Push-AVCommand -VMId $args[0] -Command Query", vm));
            Assert.Equal("Anti-Malware Scan is running.", pwsh.Text("Push-AVCommand -HVId $args[0] -Command Query", host));
        }

        [Theory]
        [InlineData("-LocalPorts '80,70000'")]
        [InlineData("-IPAddresses '192.168.5.300'")]
        [InlineData("-IPAddresses '192.168.5.1-'")]
        [InlineData("-MACAddresses '00-15-5D-0A'")]
        public void BadPortOrAddressIsAnErrorAndStoresNothing(string parameter)
        {
            pwsh.Fail(AddIPRule + parameter, vm, Guid.NewGuid());
            Assert.Equal("0", pwsh.Text("@(Get-Rules).Count"));
        }

        [Fact]
        public void SetRuleWithoutFieldsKeepsTheRule()
        {
            Guid ruleId = Guid.NewGuid();
            pwsh.Run("$null = " + AddIPRule + "-LocalPorts 80 -MACAddresses '00-15-5D-0A-0B-0C' -Priority 5", vm, ruleId);
            // Expects ChangeRule to keep every field; the lists join through Port.ToString and
            // MACAddressEndpoint.ToString, giving 80 and the dash form of the MAC.
            Assert.Equal("web Tcp 80 00-15-5D-0A-0B-0C 5 Allow",
                pwsh.Text("$null = Set-Rule -Id $args[0]; $r = Get-Rules -Id $args[0]; '{0} {1} {2} {3} {4} {5}' -f $r.Name, $r.Protocol, ($r.LocalPorts -join ','), ($r.MACAddresses -join ','), $r.Priority, $r.Action", ruleId));
        }

        [Fact]
        public void SetVMSettingsChangesOnlyGivenValues()
        {
            pwsh.Run("Set-VMSettings -VMId $args[0] -LogRetentionDays 7 -LogRecordsCount 100 -LogLevel Packages", vm);
            // Only the record count changes: 7 and Packages are kept, as SetVMSettings merges with
            // ??.
            Assert.Equal("7 5 Packages", pwsh.Text("Set-VMSettings -VMId $args[0] -LogRecordsCount 5; $s = Get-VMSettings -VMId $args[0]; '{0} {1} {2}' -f $s.VMRetentionDays, $s.NumberOfRecords, $s.ActiveLogLevel", vm));
        }

        [Fact]
        public void StatesKeepEachFlagApart()
        {
            // Monitoring is 1 and AVCheck is 2: the state goes 0, 1, 3, then 3 & ~1 = 2.
            pwsh.Run("Set-VMMonitoring -VMIds $args[0] -Enable $true; Set-AVCheckState -VMId $args[0] -Enable $true; Set-VMMonitoring -VMIds $args[0] -Enable $false", vm);
            // IsChecked on 2 gives false for Monitoring (2 & 1 is 0) and true for AVCheck.
            Assert.Equal("False True", pwsh.Text("$s = Get-States -VMId $args[0]; '{0} {1}' -f $s.MonitoringState, $s.AVCheckState", vm));
        }

        [Fact]
        public void UnknownConfigParameterIsNull()
        {
            // GetServiceParameter gives null for a name never set.
            Assert.Null(pwsh.Run("Get-ConfigParameter -Name never").Single());
        }
    }
}
