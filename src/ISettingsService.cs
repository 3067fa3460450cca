/*
 * Stores boolean settings and string preferences by key. Toggle returns a bool, and SaveIfChanged
 * and Load handle persistence.
 */
namespace DorlaRia
{
    public interface ISettingsService : IService
    {
        bool IsEnabled(string key);
        bool Toggle(string key);
        void SetEnabled(string key, bool state);
        string GetPrefValue(string key);
        void SetPrefValue(string key, string value);
        void DeletePrefEntry(string key);
        void SaveIfChanged();
        void Load();
    }
}
