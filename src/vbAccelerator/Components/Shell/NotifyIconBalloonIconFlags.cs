/*
 * Balloon tip icon choices; NIIF_NOSOUND can be combined with any icon.
 */
using System;

namespace vbAccelerator.Components.Shell
{
	//=-=-=-= Enumeration for Balloon Icons =-=-=-=

	[Flags]
	public enum NotifyIconBalloonIconFlags : int
	{
		NIIF_NONE    = 0,
		NIIF_INFO    = 0x1,
		NIIF_WARNING = 0x2,
		NIIF_ERROR   = 0x3,
		NIIF_NOSOUND = 0x00000010
	}
}
