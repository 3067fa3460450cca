/*
 * Describes damage as a 2D origin point and a float attack strength.
 */
using UnityEngine;

namespace DorlaRia
{
    public interface IDamage
    {
        Vector2 Origin { get; }
        float Attack { get; }
    }
}
