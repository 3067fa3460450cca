/*
 * Uses reflection over a component's instance fields to assert that each serialized
 * UnityEngine.Object field holds a value.
 */
using System.Reflection;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// Checks that a component's serialized object fields (public, or marked SerializeField) are
    /// set.
    /// </summary>
    public static class ComponentUtils
    {
        public static void ValidateFields(MonoBehaviour component)
        {
            FieldInfo[] fields = component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (FieldInfo field in fields)
            {
                // Skips fields that are not of a UnityEngine.Object type, such as ints or strings.
                if (!typeof(Object).IsAssignableFrom(field.FieldType))
                {
                    continue;
                }

                // Non-public fields are checked only when marked SerializeField, which is how
                // Unity serializes them.
                if (!field.IsPublic && field.GetCustomAttributes(typeof(SerializeField), true).Length == 0)
                {
                    continue;
                }

                Object value = (Object)field.GetValue(component);
                // The cast to UnityEngine.Object makes Unity's overloaded != apply, so destroyed
                // or missing references also fail.
                JPDebug.Assert(value != null, string.Format("'{0}.{1}': Must be set!", component.GetType().Name, field.Name));
            }
        }
    }
}
