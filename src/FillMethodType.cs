/*
 * Two named fill methods, Restock and Drip, with Restock as the zero default.
 */
namespace DorlaRia
{
    public enum FillMethodType
    {
        Restock,
        Drip
    }
}
