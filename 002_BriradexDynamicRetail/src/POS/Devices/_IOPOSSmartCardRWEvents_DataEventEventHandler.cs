using System.Runtime.InteropServices;
namespace POS.Devices
{
	/// <summary>
	/// Embedded interop type matched to OPOS by GUID and name; keep both unchanged.
	/// </summary>
	[TypeIdentifierAttribute("ccb90250-b81e-11d2-ab74-0040054c3719", "POS.Devices._IOPOSSmartCardRWEvents_DataEventEventHandler")]
	public delegate void _IOPOSSmartCardRWEvents_DataEventEventHandler([In] int Status);
}
