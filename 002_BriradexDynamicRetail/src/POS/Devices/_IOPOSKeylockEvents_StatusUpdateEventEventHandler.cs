using System.Runtime.InteropServices;
namespace POS.Devices
{
	/// <summary>
	/// Embedded interop type matched to OPOS by GUID and name; keep both unchanged.
	/// </summary>
	[TypeIdentifierAttribute("ccb90090-b81e-11d2-ab74-0040054c3719", "POS.Devices._IOPOSKeylockEvents_StatusUpdateEventEventHandler")]
	public delegate void _IOPOSKeylockEvents_StatusUpdateEventEventHandler([In] int Data);
}
