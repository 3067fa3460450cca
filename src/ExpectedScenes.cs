using System;
using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// Scenes that were pushed but are not on the view stack yet, in push order, each with the
    /// param and callback for its push.
    /// </summary>
    public class ExpectedScenes
    {
        private readonly List<KeyValuePair<string, SceneInfo>> _scenes = new List<KeyValuePair<string, SceneInfo>>();

        public bool IsEmpty
        {
            get { return _scenes.Count == 0; }
        }

        public void Add(string name, object param, Action onPushFinish)
        {
            _scenes.Add(new KeyValuePair<string, SceneInfo>(name, new SceneInfo(param, onPushFinish)));
        }

        public bool Has(string name)
        {
            return _scenes.Exists(scene => scene.Key == name);
        }

        /// <summary>
        /// Removes the first expected scene of that name and returns its info.
        /// </summary>
        public Option<SceneInfo> PopSceneInfoFor(string name)
        {
            int index = _scenes.FindIndex(scene => scene.Key == name);
            if (index < 0)
            {
                return Option.None;
            }
            SceneInfo info = _scenes[index].Value;
            _scenes.RemoveAt(index);
            return info;
        }

        public void Cleanup()
        {
            _scenes.Clear();
        }

        public override string ToString()
        {
            return string.Join(", ", _scenes.ConvertAll(scene => scene.Key).ToArray());
        }
    }
}
