/*
 * Three display kinds; Jelly is value 0, the default.
 */
namespace DorlaRia
{
    public enum DisplayType
    {
        Jelly,
        KeyJelly,
        Face
    }
}
