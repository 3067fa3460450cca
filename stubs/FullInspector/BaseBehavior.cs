// Full Inspector stand-in: BaseBehavior, the inspector-serialized MonoBehaviour base (a plain MonoBehaviour here).
namespace FullInspector
{
	public class BaseBehavior : UnityEngine.MonoBehaviour
	{
	}
}
