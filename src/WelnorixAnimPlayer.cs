/*
 * Steps a SpriteRenderer through the sprites of an animation fetched by name from
 * WelnorixAnimManager, advancing one frame once more than 1/fps seconds have built up. PlayAnim
 * switches animation only when the name differs or replay is asked. Update handles the end of a
 * pass by looping, holding the last frame or destroying the object. FinishedThisFrame reports that
 * end, except in a frame where the animation changed.
 */
using UnityEngine;


[RequireComponent(typeof(SpriteRenderer))]
public class WelnorixAnimPlayer : MonoBehaviour {
	
	public string defaultAnim = "";

	public bool destroyOnFinished;

	WelnorixAnim currentAnim;
	WelnorixAnim prevAnim;
	int currentFrame;

	float frameCounter;
	float frameTime;

	bool snapToPreviousAnim;

	bool finishedThisFrame = false;
	bool changedThisFrame = false;


	void Start () {
		if(enabled && defaultAnim != "")
		{
			InstantPlayAnim(defaultAnim);
		}
		else
		{
			currentAnim = null;
		}
	}
	
	public void PlayAnim(string animString, bool instant = true, bool replay = false)
	{
		// Asking for the playing animation again without replay does nothing, so calling this
		// every frame does not restart it.
		if(currentAnim == null || currentAnim.name != animString || replay)
		{

			prevAnim = currentAnim;
			currentAnim = WelnorixAnimManager.GetAnim(animString);
			if(currentAnim == null)
			{
				// GetAnim has logged the unknown name; the previous animation keeps playing.
				currentAnim = prevAnim;
				return;
			}

			// The very first animation keeps the current frame index, which starts at 0.
			if(replay || (prevAnim != null && prevAnim.name != animString))
			{
				currentFrame = 0;
				frameCounter = 0;
			}
			// With instant set, the first frame shows now rather than at the next step.
			if((prevAnim != null && prevAnim.name != animString) && instant)
			{
				GetComponent<SpriteRenderer>().sprite = currentAnim.GetSprites()[currentFrame];
			}
			frameTime = 1 / currentAnim.fps;
			
			if(prevAnim != currentAnim)
			{
				changedThisFrame = true;
			}
		}
	}

	public void InstantPlayAnim(string animString)
	{
		PlayAnim(animString, true);
	}

	public bool IsPlaying(string animString)
	{
		return(currentAnim != null && currentAnim.name == animString);
	}

	public bool FinishedThisFrame()
	{
		return(finishedThisFrame && !changedThisFrame);
	}

	public int GetCurrentFrameNumber()
	{
		return(currentFrame);
	}

	public int GetLastFrameNumber()
	{
		// Requires an animation to be playing.
		return(currentAnim.GetSprites().Length - 1);
	}

	public void SetFrameNumber(int frameNum)
	{
		currentFrame = frameNum;
		frameCounter = 0;
	}

	void Update () {

		if(enabled)
		{

			// reset this each frame.
			finishedThisFrame = false;
			if(currentAnim != null)
			{
				frameCounter += Time.deltaTime;
				// The counter resets to 0 rather than subtracting, so leftover time is dropped. At
				// 12 fps a step needs just over 0.083 seconds.
				if(frameCounter > frameTime)
				{
					frameCounter = 0;
					currentFrame ++;
					// The end is passing the last index, so the last sprite is shown first.
					if(currentFrame > currentAnim.GetSprites().Length - 1)
					{
						if(destroyOnFinished)
						{
							// Destroy is deferred, so the rest of this frame's update still runs.
							Destroy(gameObject);
						}
						finishedThisFrame = true;
						if(currentAnim.looping)
							currentFrame = 0;
						else
							currentFrame = currentAnim.GetSprites().Length - 1;
					}
					if(currentAnim.GetSprites().Length > 0)
						GetComponent<SpriteRenderer>().sprite = currentAnim.GetSprites()[currentFrame];
				}
			}
			// PlayAnim sets this flag, and it is cleared only here, so it masks a finish reported
			// in the same update.
			changedThisFrame = false;

		}

	}
}
