/*
 * Caches scene states grouped by scene name, so one name can hold several instances. Add appends
 * to the name's list, Get returns the first instance in that list that is not active, and Remove
 * drops the whole entry for a name. Lookups reuse the shared _workingList field as their out
 * target.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace DorlaRia
{
    public class SceneCache
    {
        /// <summary>
        /// Each key maps to the states added under that name, in the order they were added; 10 is
        /// only the initial capacity.
        /// </summary>
        private Dictionary<string, List<SceneState>> _cache =
            new Dictionary<string, List<SceneState>>(10);

        /// <summary>
        /// Holds whatever list the last TryGetValue produced, meaning the list stored in _cache for
        /// that name, or null after a miss.
        /// </summary>
        private List<SceneState> _workingList = new List<SceneState>();
        
        public bool Has(string name)
        {
            return _cache.ContainsKey(name);
        }

        public int CachedSceneCount(string name)
        {
            if (_cache.TryGetValue(name, out _workingList))
            {
                return _workingList.Count;
            }
            else
            {
                return 0;
            }
        }
        
        public bool IsEmpty { get { return _cache.Count < 1; } }

        public void Cleanup()
        {
            if (_workingList != null)
            {
                _workingList.Clear();
            }
            _cache.Clear();
        }

        /// <summary>
        /// The first state for a name starts a one-element list; later states with the same name
        /// are appended to it.
        /// </summary>
        public void Add(SceneState state)
        {
            if (_cache.ContainsKey(state.Name))
            {
                _cache[state.Name].Add(state);
            }
            else
            {
                _cache[state.Name] = new List<SceneState>
                    {state};
            }
        }

        /// <summary>
        /// Removes every state cached under this state's name, not just the instance passed in.
        /// </summary>
        public void Remove(SceneState state)
        {
            if (_cache.ContainsKey(state.Name))
            {
                _cache.Remove(state.Name);
            }
        }

        /// <summary>
        /// Example: if "Shop" holds an active state followed by an inactive one, the second is
        /// returned; if both are active, the result is None.
        /// </summary>
        public Option<SceneState> Get(string name)
        {
            if (!_cache.TryGetValue(name, out _workingList))
            {
                return Option.None;
            }

            if (_workingList == null || _workingList.Count < 1)
            {
                return Option.None;
            }

            return FirstInactiveState(_workingList);
        }

        private static Option<SceneState> FirstInactiveState(List<SceneState> stateList)
        {
            foreach (SceneState state in stateList)
            {
                if (state.Active == false)
                {
                    return state;
                }
            }

            return Option.None;
        }
    }
}
