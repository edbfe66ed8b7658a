using UnityEngine;

public class AudioSelfDestory : MonoBehaviour 
{
	AudioSource obj;

	void Start () 
	{
		obj = this.gameObject.GetComponent<AudioSource>();
	}
	
	void Update () 
	{
		if( obj != null && obj.isPlaying == false )
		{
			DestroyImmediate(this.gameObject);
		}
	}
}
