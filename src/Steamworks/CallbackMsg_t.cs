/*
 * Holds one completed Steam callback: the user it applies to, its identifier, and a pointer to its
 * payload with that payload's size. Sequential layout with 8-byte packing fixes the field order
 * and alignment so the struct can be marshalled to and from native memory.
 */
using System;
using System.Runtime.InteropServices;

namespace Steamworks {
	//-----------------------------------------------------------------------------
	// Purpose: used by CALLBACK_RESULTS to iterate any asynchronous completion calls
	//			that have completed
	//-----------------------------------------------------------------------------
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct CallbackMsg_t {
		public int m_hSteamUser;		// Specific user to whom this callback applies.
		public int m_iCallback;			// Callback identifier.  (Corresponds to the k_iCallback enum in the callback structure.)
		/// <summary>
		/// Because this is an IntPtr, the payload must be read by marshalling, using m_cubParam as
		/// its length in bytes.
		/// </summary>
		public IntPtr m_pubParam;		// Points to the callback structure
		public int m_cubParam;			// Size of the data pointed to by m_pubParam
	}
}
