/*
 * Plays sound effects and looping background music, loading each clip by name from the Resources
 * "Audio/" folder. Awake adds one AudioSource to this object for one-shot effects. It also creates
 * a child object whose source loops music at 0.7 volume, and the static methods reach both sources
 * through the shared singleton. SlowDownBgMusic sets a flag that Update reads each frame to ease
 * time scale and music pitch into slow motion or back out, and it also tells the main camera to
 * shrink or restore its view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager> {

	AudioSource audioSource;
	AudioSource bgSource;

	bool slowedDownBg = false;
	InGameUI ui;

	/// <summary>
	/// The HUD belongs to each scene, so its InGameUI is looked up again after every level load; if
	/// no HUD is tagged, ui keeps its previous value.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		GameObject hud = GameObject.FindGameObjectWithTag("HUD");
		if(hud)
		{
			ui = hud.GetComponent<InGameUI>();
		}
	}

	void Awake () {
		GameObject hud = GameObject.FindGameObjectWithTag("HUD");
		if(hud)
		{
			ui = hud.GetComponent<InGameUI>();
		}

		audioSource = gameObject.AddComponent<AudioSource>();
		
		GameObject go = new GameObject("Background Audio Manager");
		go.transform.parent = transform;
		bgSource = go.AddComponent<AudioSource>();
		bgSource.volume = 0.7f;
		bgSource.clip = GetAudioClip("LevelMusic_During");
		bgSource.loop = true;
		bgSource.Play();
	}

	public static void ChangeBgMusic(string bgMusicString)
	{
		_.bgSource.clip = GetAudioClip(bgMusicString);
		if(!_.bgSource.isPlaying)
		{
			_.bgSource.Play();
		}
	}

	public static IEnumerator ChangeBgMusicAfterSeconds(string bgMusicString, float time)
	{
		yield return new WaitForSeconds(time);
		ChangeBgMusic(bgMusicString);
	}

	public static void StopBgMusic()
	{
		_.bgSource.Stop();
	}

	public static void SlowDownBgMusic(bool slowDown)
	{
		_.slowedDownBg = slowDown;
		Camera.main.GetComponent<CameraController>().SizeSmall(slowDown);
	}

	public void Init () {
	}

	
	void Start () {
	}

	public static AudioClip GetAudioClip(string audioString)
	{
		return(Resources.Load<AudioClip>("Audio/" + audioString));
	}

	public static void PlayOneShot(string audioString, float volume = 1, float pitch = 1f)
	{
		// Pitch is set on the one shared source, so it stays at this value for later effects until
		// another call changes it.
		_.audioSource.pitch = pitch;
		_.audioSource.PlayOneShot(GetAudioClip(audioString), volume);
	}

	public static void PlayOneShotEnvironmental(string audioString, Vector2 position, float totalVolume = 1, float pitch = 1f, float maxDist = 100)
	{
		_.audioSource.pitch = pitch;
		float maxVol = 0;
		{
			GameObject player = null;

			if(Singleton<GameManager>._.playerObj)
			{
				player = Singleton<GameManager>._.playerObj;
			}
			else if(Camera.main)
			{
				player = Camera.main.gameObject;
			}

			// Volume falls off linearly with distance from the player, or from the main camera
			// when there is no player. For example, with maxDist 100 and a distance of 25, maxVol
			// is 0.75; with totalVolume 1.5 that becomes 1.125. Nothing plays at or beyond
			// maxDist, or when neither listener exists.
			if(player != null)
				maxVol = 1 - (position - (Vector2)player.transform.position).magnitude / maxDist;
		}

		if(maxVol > 0)
		{
			maxVol *= totalVolume;
			_.audioSource.PlayOneShot(GetAudioClip(audioString), maxVol);
		}
	}

	void Update () {
		// Nothing changes while the HUD is paused or missing.
		if(ui && !ui.isPaused)
		{
			if(slowedDownBg)
			{
				// Slow motion sets the time scale at once. Pitch eases toward 0.3 using deltaTime,
				// and deltaTime is itself scaled by timeScale, so the pitch drop is gradual.
				Time.timeScale = 0.2f;
				bgSource.pitch = Mathf.Lerp(bgSource.pitch, 0.3f, Time.deltaTime * 2);
			}
			else
			{
				// Time scale recovers by 1% of the remaining gap each frame, so 0.2 becomes 0.208
				// after one frame; the rate depends on frame rate rather than elapsed time.
				Time.timeScale = Mathf.Lerp(Time.timeScale, 1, 0.01f);
				bgSource.pitch = Mathf.Lerp(bgSource.pitch, 1, Time.deltaTime * 10);
			}
		}
	}
}
