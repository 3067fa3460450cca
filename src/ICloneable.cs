/*
 * Generic clone contract whose Clone returns T rather than object.
 */
namespace DorlaRia
{
    public interface ICloneable<T>
    {
        T Clone();
    }
}
