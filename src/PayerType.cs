/*
 * Classifies a player as Payer or NonPayer; the enum has two values.
 */
namespace DorlaRia
{
    public enum PayerType
    {
        Payer,
        NonPayer
    }
}
