/*
 * Carries the parameter handed to a view's Show and the callback to run when its push completes.
 */
using System;
namespace DorlaRia
{
    public class SceneInfo
    {
        public readonly object Param;
        public Action OnPushComplete;

        public SceneInfo(object param, Action onPushComplete = null)
        {
            Param = param;
            OnPushComplete = onPushComplete;
        }

        /// <summary>
        /// Each access builds a new instance, so callbacks added to one Empty stay out of every
        /// other.
        /// </summary>
        public static SceneInfo Empty { get { return new SceneInfo(null, null); } }
    }
}
