/*
 * Serializable description of one audio clip, its category, pitch range and volume.
 */
using UnityEngine;

[System.Serializable]
public class AudioClass {

	public enum audioType
	{
		UISound, SpacialSound, Music, Ambient
	}
	public audioType AudioType;
	public AudioClip Clip;
	public float ClipTime;

	//Validation Variables
	public Vector2 PitchRange;
	[Range(0,1)]
	public float VolumeAffector = 1;

}
