/*
 * Loads the animation list from the WelnorixAnimScriptable asset in Resources on Awake, loads each
 * animation's sprites and indexes the animations by name for GetAnim. The object survives scene
 * loads, and GetAnim logs an error and returns null for unknown names.
 */
using System.Collections.Generic;
using UnityEngine;

public class WelnorixAnimManager : Singleton<WelnorixAnimManager>
{

	public static string prefixText = "a_";
	public static float defaultFps = 12;
	public static string welnorixAnimScriptableLocation = "WelnorixFramework/Scriptable Objects/WelnorixAnimScriptable";

	Dictionary<string, WelnorixAnim> animDict;
	List<WelnorixAnim> anims;

	WelnorixAnimScriptable scriptable;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		animDict = new Dictionary<string, WelnorixAnim>();
		anims = new List<WelnorixAnim>();
		scriptable = Resources.Load<WelnorixAnimScriptable>(welnorixAnimScriptableLocation);
		foreach(WelnorixAnim anim in scriptable.anims)
		{
			anims.Add(anim);
			anim.SetSprites();
		}
		foreach(WelnorixAnim anim in anims)
		{
			Debug.Log("Loaded " + anim.GetTex().name);
			// Dictionary.Add throws if two animations share a name.
			animDict.Add(anim.name, anim);
		}
	}

	public static WelnorixAnim GetAnim(string name)
	{
		if(_.animDict.ContainsKey(name))
			return(_.animDict[name]);
		Debug.LogError("Invalid animation name: \"" + name + "\"");
		return(null);
	}

	void Update()
	{
	}
}
