/*
 * Asset type whose only member is a static Resources path string.
 */
using UnityEngine;

[CreateAssetMenu]
public class WelnorixMapScriptable : ScriptableObject {

	public static string resourceLocation = "WelnorixFramework/WelnorixMapScriptable";
}
