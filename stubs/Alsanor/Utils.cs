// Alsanor framework stand-in: Alsanor.Utils.Option. The game names it only in an alias
// (MapService.cs), which its own DorlaRia.Option shadows; nothing of it is called.
namespace Alsanor.Utils
{
	public static class Option
	{
	}
}
