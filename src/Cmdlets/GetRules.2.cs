using System;
using System.Collections.Generic;
using System.Management.Automation;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// <para type="synopsis">
    /// The Get-Rules cmdlet gets virtual firewall rules,
    /// optionally filtered by Virtual Machine and rule Id.
    /// </para>
    /// <para type="description">
    /// The Get-Rules cmdlet gets virtual firewall rules,
    /// optionally filtered by Virtual Machine and rule Id.
    /// </para>
    /// <para type="example">
    /// <para>Example command:</para>
    /// <c>PS&gt;Get-Rules -VMId:70cbb206-5922-4b99-a644-57f3c6bf6050 -Id:0cb617e2-7f83-4d6b-86fe-eb87c338ac7b </c>
    /// <para>This example demonstrates how to get the specified virtual firewall rule</para>
    /// </para>
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "Rules")]
    public class GetRules : Cmdlet
    {
        /// <summary>
        /// Stays null when -Id is omitted, and null selects the retrieve-all path below.
        /// </summary>
        private Guid[] _ids;
        private Guid _vmId = Guid.Empty;

        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = false)]
        public Guid[] Id
        {
            get { return _ids; }
            set { _ids = value; } 
        }

        /// <summary>
        /// <para type="description">
        /// -VMId parameter is used to specify a virtual machine Id.
        /// </para>
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public Guid VMId
        {
            get { return _vmId; }
            set { _vmId = value; }
        }

        #region Cmdlet Overrides
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            String idsString = String.Empty;
            // Joins the ids only for the verbose message; for example, two ids give "a, b".
            if (Id != null)
            {
                foreach (Guid guid in Id)
                {
                    if (idsString.Length > 0) idsString += ", ";
                    idsString += guid.ToString();
                }
            }

            if (VMId == Guid.Empty && Id == null)
                WriteVerbose(String.Format("Get all Rules"));
            else if (VMId != Guid.Empty)
            {
                if (Id == null)
                    WriteVerbose(String.Format("Get Rules for VM with Id: {0}", VMId));
                else WriteVerbose(String.Format("Get Rules for VM with Id: {0} and Id: {1}", VMId, idsString));
            }
            else if (Id != null)
                    WriteVerbose(String.Format("Get Rules with Id: {0}", idsString));

            // Manage Write to Output
            List<Object> retValues = new List<object>();
            // One API call is made per requested id and the results are concatenated, so an id
            // that matches twice appears twice.
            if (Id != null)
            {
                foreach (Guid guid in Id)
                {
                    retValues.AddRange(RulesManagementAPI.GetRules(VMId, guid));
                }
            }
            else retValues.AddRange(RulesManagementAPI.GetRules(VMId, Guid.Empty));

            WriteVerbose(String.Format("Rules retiereved"));
            foreach (Object obj in retValues)
                WriteObject(obj);
        }
        #endregion
    }
}
