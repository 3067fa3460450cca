/*
 * Transaction outcomes; Success is 0, so an unset result reads as Success.
 */
namespace DorlaRia
{
    public enum TransactionResult
    {
        Success,
        InsufficientResources,
        UnknownError
    }
}
