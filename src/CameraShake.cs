using UnityEngine;

public class CameraShake : MonoBehaviour {
	
	// Transform of the camera to shake. Grabs the gameObject's transform
	// if null.
	public Transform camTransform;
	
	// How long the object should shake for.
	private float shake = 0;
	
	// Amplitude of the shake. A larger value shakes the camera harder.
	private float shakeAmount = 0.7f;
	
	private float decreaseFactor = 1.0f;
	
	Vector3 originalPos;
	
	void Awake()
	{
		if (camTransform == null)
		{
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
	}
	
	void OnEnable()
	{
		originalPos = camTransform.localPosition;
	}

	public void Shake(float shake, float shakeAmount = 0.7f, float decreaseFactor = 1.0f)
	{
		this.shake = shake;
		this.shakeAmount = shakeAmount;
		this.decreaseFactor = decreaseFactor;
	}

	public void Reset()
	{
		shake = 0;
		shakeAmount = 0.7f;
		decreaseFactor = 1.0f;
	}
	
	void Update()
	{
		if (shake > 0)
		{
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			
			shake -= Time.deltaTime * decreaseFactor;
		}
		else
		{
			shake = 0f;
			camTransform.localPosition = originalPos;
		}
	}
}
