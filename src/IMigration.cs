/*
 * One data migration step from FromVersion to ToVersion, applied to ISbsData.
 */
using Alsanor.Services.Core.Data;

namespace DorlaRia
{
    public interface IMigration
    {
        int FromVersion { get; }
        int ToVersion { get; }
        string Purpose();
        void Migrate(ISbsData data);
    }
}
