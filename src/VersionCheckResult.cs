/*
 * Three possible outcomes of a version check, ordered None, SoftUpdatePossible,
 * ForcedUpdateNeeded.
 */
namespace DorlaRia
{
    public enum VersionCheckResult
    {
        None,
        SoftUpdatePossible,
        ForcedUpdateNeeded
    }
}
