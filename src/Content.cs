/*
 * Switches of the game's content for this build.
 */
using UnityEngine;

public static class Content
{
	public static bool isEnableShowAd = true;
	/// <summary>
	/// AI opponents take only the names of the China list.
	/// </summary>
	public static bool isAINameChinaOnly = false;
}
