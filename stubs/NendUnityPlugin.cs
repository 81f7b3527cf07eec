// Stand-in for the Nend ad SDK: only the Gravity flags type is named by the game (no value is used).
namespace NendUnityPlugin.Common
{
	[System.Flags]
	public enum Gravity
	{
	}
}
