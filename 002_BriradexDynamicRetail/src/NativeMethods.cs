using System;
using System.Runtime.InteropServices;
namespace Briradex.DynamicRetail
{
	internal static class NativeMethods
	{
		/// <summary>
		/// Returns the index of a signalled handle, or nCount when a window message matching
		/// dwWakeMask arrives.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "MsgWaitForMultipleObjects")]
		internal static extern int MsgWaitForMultipleObjects(
			System.Int32 nCount, 
			System.IntPtr pHandles, 
			[MarshalAs(UnmanagedType.Bool)] 
				System.Boolean bWaitAll, 
			System.Int32 dwMilliseconds, 
			System.Int32 dwWakeMask);
	}
}
