// Stand-in for the native InstallCheckPlugin (a component): no app is installed here.
using UnityEngine;

public class InstallCheckPlugin : MonoBehaviour
{
	public bool isInstalled(string package)
	{
		return false;
	}
}
