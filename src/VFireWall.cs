using LorreTro.CommonHelpers;

namespace LorreTro.VirtualFirewall.PowerShell
{
	/// <summary>
	/// FireWall data transfer object
	/// </summary>
	public struct VFireWall
	{
		/// <summary>
		/// Firewall manager service status
		/// </summary>
		public VFWStatus Status { get; set; }
	}
}
