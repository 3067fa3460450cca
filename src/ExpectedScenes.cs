using System;
using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// Scenes that were pushed but are not on the view stack yet, one expectation a scene, with
    /// the param and callbacks of its pushes: a scene expected again (a group load's top view that
    /// a view then pushes) takes the later param and keeps both callbacks.
    /// </summary>
    public class ExpectedScenes
    {
        private readonly Dictionary<string, SceneInfo> _scenes = new Dictionary<string, SceneInfo>();

        public bool IsEmpty
        {
            get { return _scenes.Count == 0; }
        }

        public void Add(string name, object param, Action onPushFinish)
        {
            SceneInfo expected;
            _scenes[name] = _scenes.TryGetValue(name, out expected)
                ? new SceneInfo(param, expected.OnPushComplete + onPushFinish)
                : new SceneInfo(param, onPushFinish);
        }

        public bool Has(string name)
        {
            return _scenes.ContainsKey(name);
        }

        public Option<SceneInfo> PopSceneInfoFor(string name)
        {
            SceneInfo info;
            if (!_scenes.TryGetValue(name, out info))
            {
                return Option.None;
            }
            _scenes.Remove(name);
            return info;
        }

        public void Cleanup()
        {
            _scenes.Clear();
        }

        public override string ToString()
        {
            return string.Join(", ", _scenes.Keys);
        }
    }
}
