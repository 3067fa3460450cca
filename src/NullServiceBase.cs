namespace DorlaRia
{
    /// <summary>
    /// Base of the null services, which stand in for a real service where it can't or shouldn't
    /// run (a game-scene-only run). Every lifecycle call does nothing; a subclass may override
    /// Start.
    /// </summary>
    public abstract class NullServiceBase : IService
    {
        public virtual void Start()
        {
        }

        public virtual void Cleanup(bool triggeredManually)
        {
        }

        public virtual void OnApplicationPause(bool paused)
        {
        }

        public virtual void OnApplicationQuit()
        {
        }
    }
}
