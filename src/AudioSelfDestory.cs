/*
 * Destroys its own GameObject once the attached AudioSource has stopped playing.
 */
using UnityEngine;

public class AudioSelfDestory : MonoBehaviour 
{
	AudioSource audioSource;

	void Start () 
	{
		audioSource = this.gameObject.GetComponent<AudioSource>();
	}
	
	void Update () 
	{
		if( audioSource != null && audioSource.isPlaying == false )
		{
			DestroyImmediate(this.gameObject);
		}
	}
}
