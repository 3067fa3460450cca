/*
 * A countdown timer that stores an end time and the seconds left, counted in whole seconds from an
 * epoch of 1 January 1970, 08:00 UTC.
 */
using Newtonsoft.Json;
using System;

namespace DorlaRia {

	public class JPTime {
		public int _deltaSeconds;
		public DateTime _dateInternal;

		public static DateTime epochStart = new System.DateTime( 1970, 1, 1, 8, 0, 0, DateTimeKind.Utc );

		public static int Now {
			get {
				double now = ( DateTime.UtcNow - epochStart ).TotalSeconds;

				return (int) now;
			}
		}

		public static int CustomTimeStamp( DateTime timeStamp ) {
			return (int) ( timeStamp - epochStart ).TotalSeconds;
		}

		public static int DistantPast {
			get {
				return int.MinValue;
			}
		}

		public static int DistantFuture {
			get {
				return int.MaxValue;
			}
		}

		public JPTime( int seconds ) {
			_dateInternal = DateTime.UtcNow;
			_deltaSeconds = 0;
			AddSeconds( seconds );
		}
		[JsonIgnore]
		public int SecondsLeft {
			get {
				return UpdateDelta();
			}
		}

		public int UpdateDelta() {
			if ( IsDeltaValid() ) {
				_deltaSeconds = CustomTimeStamp( _dateInternal ) - Now;
				return _deltaSeconds;
			}

			return 0;
		}

		public void AddSeconds( int seconds ) {
			if ( IsDeltaValid()) {
				// An expired timer restarts from now. A timer that ran out 10 seconds ago and gets
				// 30 more ends 30 seconds from now, not 20.
				if ( SecondsLeft <= 0 ) {
					_dateInternal = DateTime.UtcNow;
					_deltaSeconds = 0;
				}
			}
				
			_dateInternal = _dateInternal.AddSeconds( seconds );
			_deltaSeconds += seconds;
		}

        private bool IsDeltaValid() {
            int distance = CustomTimeStamp( _dateInternal ) - Now;
            // The delta stays valid while the seconds remaining to the end time have not grown
            // past the last stored delta.
            return distance <= _deltaSeconds;
        }

    }
}
