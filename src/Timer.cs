using UnityEngine;

namespace DorlaRia
{
	/// <summary>
	/// Drives the located IScheduler once per frame with Unity's smoothed frame time.
	/// </summary>
	public class Timer : MonoBehaviour
	{
		private IScheduler _scheduler;
		
		public IScheduler Scheduler
		{
			get
			{
				if (_scheduler == null)
				{
					_scheduler = ServiceLocator.Get<IScheduler>();
					// On scheduler cleanup the reference is dropped, so the next Update resolves
					// the service again and subscribes anew.
					if (_scheduler != null)
						_scheduler.OnCleanup += ClearScheduler;
				}
				return _scheduler;
			}
		}

		void Update()
		{
			if (Scheduler != null) {
				Scheduler.Update (Time.smoothDeltaTime);
			}
		}

		void ClearScheduler()
		{
			_scheduler = null;
		}
	}
}
