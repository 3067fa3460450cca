namespace DorlaRia
{
    /// <summary>
    /// A sprite animation clip a display plays or queues. An interruptible clip is stopped by the
    /// next clip or sprite swap, and it never holds back queued actions.
    /// </summary>
    public class AnimationClipInfo
    {
        public string ClipName;
        public bool IsInterruptible;
    }
}
