namespace DorlaRia
{
    /// <summary>
    /// Every service interface here extends this one, so each implementation must provide all four
    /// lifecycle members.
    /// </summary>
    public interface IService
    {
        //this should only do the minimal amount of set-up
        void Start();

        //this is called when the app is shutting down
        //or if the service is eliminated.
        //this should behave like a destructor
        //it should clean up any stuff this service added
        void Cleanup(bool triggeredManually);

        //this is called when the app goes into a suspended state on mobile
        void OnApplicationPause(bool paused);

        void OnApplicationQuit();
    }
}
