// Voxel Busters Cross Platform Native Plugins stand-in: CrossPlatformNotification, a local notification's data.
using System;

namespace VoxelBusters.NativePlugins
{
	public enum eNotificationRepeatInterval
	{
		NONE,
		MINUTE,
		HOUR,
		DAY,
		WEEK,
		MONTH,
		YEAR
	}

	public class CrossPlatformNotification
	{
		public string AlertBody { get; set; }
		public DateTime FireDate { get; set; }
		public eNotificationRepeatInterval RepeatInterval { get; set; }
		public AndroidSpecificProperties AndroidProperties { get; set; }

		public class AndroidSpecificProperties
		{
			public string ContentTitle { get; set; }
			public string TickerText { get; set; }
			public string LargeIcon { get; set; }
			public string Tag { get; set; }
		}
	}
}
