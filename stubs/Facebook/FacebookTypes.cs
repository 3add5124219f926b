// Stand-in for the Facebook Unity SDK's delegate and enum types in namespace Facebook; only the ones the game names.

namespace Facebook
{
	/// <summary>
	/// Answer to a login, graph request, feed post or app request.
	/// </summary>
	public delegate void FacebookDelegate(FBResult result);

	/// <summary>
	/// Called once FB.Init has finished.
	/// </summary>
	public delegate void InitDelegate();

	/// <summary>
	/// Told whether the game view is shown (true) or covered by an SDK dialog (false).
	/// </summary>
	public delegate void HideUnityDelegate(bool isGameShown);

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}
}
