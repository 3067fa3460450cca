// Full Inspector stand-in: BaseScriptableObject, the inspector-serialized ScriptableObject base (a plain ScriptableObject here).
namespace FullInspector
{
	public class BaseScriptableObject : UnityEngine.ScriptableObject
	{
	}
}
