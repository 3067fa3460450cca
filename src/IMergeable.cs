/*
 * Merges another instance into this one, guided by a MergeByTimestamp value.
 */
namespace DorlaRia
{
    public interface IMergeable<T>
    {
        void Merge(T their, MergeByTimestamp mergeByTimeStamp);
    }
}
