/*
 * Lists the block kinds, with None first as the default zero value.
 */
namespace DorlaRia
{
    public enum BlockType
    {
        None,
        Grass,
        Dirt,
        Stone,
        Steel,
        Crate,
        Boulder,
        Barrel,
        BadJelly
    }
}
