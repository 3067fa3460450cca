/*
 * Holds a snapshot of type T, taken by SnapshotTake and reset by SnapshotReset.
 */
namespace DorlaRia
{
    public interface ISnapshot<T>
    {
        T Snapshot { get; }
        void SnapshotTake();
        void SnapshotReset();
    }
}
