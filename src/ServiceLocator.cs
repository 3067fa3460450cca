/*
 * Static registry holding one service per type: it is filled during setup, started once, then used
 * for lookups. Registration is refused after StartServices or for a type already present. Clear
 * disposes the services, empties the registry and reopens registration.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
    public static class ServiceLocator
    {
        private static readonly Dictionary<Type, IService> _servicesByType = new Dictionary<Type, IService>();

        public static bool HasStartedServices { get; private set; }

        /// <summary>
        /// The key is the static type T, not the runtime type, so Get must ask for the same type
        /// used here.
        /// </summary>
        public static bool TryRegister<T>(T service) where T : class, IService
        {
            if (HasStartedServices || Has<T>()) return false;

            _servicesByType.Add(typeof(T), service);
            return true;
        }

        public static bool Has<T>() where T : class, IService
        {
            return _servicesByType.ContainsKey(typeof(T));
        }

        public static T Get<T>() where T : class, IService
        {
            IService service;
            if (_servicesByType.TryGetValue(typeof(T), out service)) return (T) service;

            // A missing service gives null, so callers that may run before registration must check
            // for it.
            return null;
        }

        public static void StartServices()
        {
            foreach (IService service in _servicesByType.Values)
            {
                service.Start();
            }

            // Set after all Start calls, so pause and quit are forwarded only once every service
            // has started.
            HasStartedServices = true;
        }

        public static void OnApplicationPause(bool paused)
        {
	        if (HasStartedServices)
	        {
		        foreach (IService service in _servicesByType.Values)
		        {
			        service.OnApplicationPause(paused);
		        }
	        }
        }

        public static void OnApplicationQuit()
        {
	        if (HasStartedServices)
	        {
	            foreach (IService service in _servicesByType.Values)
	            {
	                service.OnApplicationQuit();
	            }
	        }
		}

        public static void Clear()
        {
            // Disposal happens before clearing, while the services are still reachable.
            DisposeOfServices();
            _servicesByType.Clear();
            HasStartedServices = false;
        }

        private static void DisposeOfServices()
        {
            foreach (IService service in _servicesByType.Values)
            {
                IDisposable disposableService = service as IDisposable;
                if (disposableService != null) disposableService.Dispose();
            }
        }
    }
}
