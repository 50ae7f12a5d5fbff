using UnityEngine;

/// <summary>
/// One sprite-sheet animation, serialised inside WelnorixAnimScriptable.
/// </summary>
[System.Serializable]
public class WelnorixAnim
{
	[DisplayWithoutEdit]
	public string name;
	[HideInInspector]
	public string resourcePath;
	public Texture2D texture;
	[HideInInspector]
	public string trueName;

	public Sprite[] sprites;
	public float fps = WelnorixAnimManager.defaultFps;
	public bool looping = true;

	public WelnorixAnim(Texture2D _tex, float _fps, string _trueName, string _resourcePath)
	{
		texture = _tex;
		fps =  _fps;
		trueName = _trueName;
		resourcePath = _resourcePath;

		// trueName must contain an underscore; the part after the first one becomes the lookup
		// name, e.g. "a_run" gives "run" and "a_run_fast" gives "run_fast".
		string[] splitString = trueName.Split('_');
		name = trueName.Substring(splitString[0].Length + 1);
	}

	public Texture2D GetTex()
	{
		return(texture);
	}

	public Sprite[] GetSprites()
	{
		return(sprites);
	}

	public void SetSprites(Sprite[] inputSprites)
	{
		sprites = inputSprites;
	}

	/// <summary>
	/// Loads every sprite under resourcePath, in the order Resources returns them.
	/// </summary>
	public void SetSprites()
	{
		SetSprites(Resources.LoadAll<Sprite>(resourcePath));
	}

	public float GetFps()
	{
		return(fps);
	}

}
