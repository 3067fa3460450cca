/*
 * Deep-copies an object by binary-serializing it to memory and reading it back; all types involved
 * must be [Serializable].
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public static class SerializationUtility
{
    private static BinaryFormatter _formatter = new BinaryFormatter();

    public static T DeepCopy<T>(T obj)
    {
        T copy;
        using (var ms = new MemoryStream())
        {
            _formatter.Serialize(ms, obj);
            ms.Position = 0;

            copy = (T) _formatter.Deserialize(ms);
        }
        return copy;
    }
}
