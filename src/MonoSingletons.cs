/*
 * Keeps one host GameObject carrying this component, plus a static registry that maps each type to
 * one MonoBehaviour, so other code can register and fetch scene-wide components by type. Add<T>()
 * attaches a new component to the host, while Add<T>(instance) records an object that lives
 * elsewhere. Get, Has and Remove look entries up by the exact type T given at registration. The
 * registry is static, so it empties only through Clear, which the current host's OnDestroy and
 * ForceCleanup call.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace DorlaRia
{
    public class MonoSingletons : MonoBehaviour
    {
        static MonoSingletons _instance;

        private MonoSingletons()
        {
        }

        static readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        public static bool LogEnabled = true;

        /// <summary>
        /// Creates the host on first access; AddComponent runs Awake at once, which already sets
        /// _instance, so the assignment here stores the same object.
        /// </summary>
        public static MonoSingletons Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("MonoSingletons").AddComponent<MonoSingletons>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Only the current host clears the registry, so a duplicate destroyed by Awake, or a host
        /// already detached by ForceCleanup, leaves the entries alone.
        /// </summary>
        void OnDestroy()
        {
            if (_instance == this)
            {
                Clear();
                _instance = null;
            }
        }

        public void Clear()
        {
            _singletons.Clear();
        }

        /// <summary>
        /// Any second host destroys its whole GameObject, not just this component.
        /// </summary>
        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else if(_instance != this)
            {
                Destroy(gameObject);
            }
        }

        public static void ForceCleanup(bool immediate = false)
        {
            if (_instance != null)
            {
                _instance.Clear();

                if (immediate)
                    DestroyImmediate(_instance.gameObject);
                else
                    Destroy(_instance.gameObject);

                // Clearing the reference now, before a deferred Destroy runs, lets the next
                // Instance access build a fresh host.
                _instance = null;
            }
        }

        public static void LogError(string error)
        {

            if (LogEnabled)
            {
                Debug.LogError(error);
            }


        }

        public static bool Add<T>(bool logError = true) where T : MonoBehaviour
        {
            if (_singletons.ContainsKey(typeof(T)))
            {
                if (logError)
                {
                    LogError(string.Format("MonoSingletons: {0} trying to double register.", typeof(T).FullName));
                }

                return false;
            }

            _singletons[typeof(T)] = Instance.gameObject.AddComponent<T>();

            return true;
        }

        public static bool Add<T>(T instance, bool logError = true) where T : MonoBehaviour
        {
            if (_singletons.ContainsKey(typeof(T)))
            {
                if (logError)
                {
                    LogError(string.Format("MonoSingletons: {0} trying to double register.", typeof(T).FullName));
                }

                return false;
            }

            _singletons[typeof(T)] = instance;

            return true;
        }

        /// <summary>
        /// Drops the registry entry only; a component added by Add&lt;T&gt;() stays on the host.
        /// </summary>
        public static bool Remove<T>() where T : MonoBehaviour
        {
            if (_singletons.ContainsKey(typeof(T)))
            {
                _singletons.Remove(typeof(T));
                return true;
            }

            return false;
        }

        public static bool Has<T>() where T : MonoBehaviour
        {
            return _singletons.ContainsKey(typeof(T));
        }

        /// <summary>
        /// A missing type returns null, since T is a MonoBehaviour reference.
        /// </summary>
        public static T Get<T>(bool logError = true) where T : MonoBehaviour
        {
            if (_singletons.ContainsKey(typeof(T)))
            {
                return _singletons[typeof(T)] as T;
            }

            if (logError)
            {
                LogError(string.Format("MonoSingletons: couldn't find registered {0}", typeof(T).FullName));
            }

            return default(T);
        }
    }
}
