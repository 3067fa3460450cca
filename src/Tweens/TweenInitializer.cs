using DG.Tweening;

namespace Tweens
{
    /// <summary>
    /// Prepares the tweening engine when the services are set up. The engine's updater comes into
    /// being with the first tween, so all that is left is to drop the tweens of an earlier set-up:
    /// their targets belong to views that are gone.
    /// </summary>
    public static class TweenInitializer
    {
        public static void Initialize()
        {
            DOTween.KillAll();
        }
    }
}
