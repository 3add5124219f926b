// Stand-in for the SimpleJSON library: the game only names the namespace (using SimpleJSON;), so it holds nothing the game uses.

namespace SimpleJSON
{
	/// <summary>
	/// Only here because C# needs a type for the namespace to exist.
	/// </summary>
	internal static class NamespaceHolder
	{
	}
}
