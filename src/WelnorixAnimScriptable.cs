/*
 * Asset holding the serialised animation list, which is edited through AddAnim and DeleteAnim and
 * searched by name with GetAnimThroughEditor. AddAnim updates a matching entry in place and
 * returns. It logs an error and stops when a different entry already uses the same derived name.
 * Otherwise it appends the animation and sorts the list by trueName.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class WelnorixAnimScriptable : ScriptableObject {

	public List<WelnorixAnim> anims;

	public void AddAnim(WelnorixAnim addedAnim)
	{
		foreach(WelnorixAnim anim in anims)
		{
			// An existing entry is overwritten when trueName matches, or when its sprites can no
			// longer be loaded and no entry has the added trueName.
			if(anim.trueName == addedAnim.trueName || Resources.LoadAll<Sprite>(anim.resourcePath).Length == 0 && !anims.Exists(a => a.trueName == addedAnim.trueName))
			{
				Debug.Log("Found existing animation.");

				anim.resourcePath = addedAnim.resourcePath;
				anim.texture = addedAnim.texture;
				anim.trueName = addedAnim.trueName;
				anim.name = addedAnim.name;
				// The added animation's sprite array is taken over by the existing entry.
				anim.SetSprites(addedAnim.GetSprites());
				
				return;
			}
			if(anim.name == addedAnim.name)
			{
				Debug.Log(Resources.LoadAll<Sprite>(anim.resourcePath).Length);
				Debug.LogError("Duplicate name found: \"" + anim.name + "\"");
				return;
			}
		}
		anims.Add(addedAnim);
		// The sort runs only after an append; entries updated in place keep their position.
		anims.Sort((WelnorixAnim p1, WelnorixAnim p2) => p1.trueName.CompareTo(p2.trueName));
	}

	public WelnorixAnim GetAnimThroughEditor(string animName)
	{
		foreach(WelnorixAnim anim in anims)
		{
			if(anim.name == animName)
			{
				return(anim);
			}
		}
		return(null);
	}

	public void DeleteAnim(string animTrueName)
	{
		WelnorixAnim toDelete = null;
		// If several entries share the trueName, the last one found is removed.
		foreach(WelnorixAnim animation in anims)
		{
			if(animation.trueName == animTrueName)
			{
				toDelete = animation;
			}
		}
		if(toDelete != null)
		{
			anims.Remove(toDelete);
		}
	}
}
