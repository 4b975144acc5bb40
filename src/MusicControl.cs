using UnityEngine;

/// <summary>
/// Singleton kept across scene loads. Plays each sound once on its object's AudioSource.
/// </summary>
public class MusicControl : MonoBehaviour {
	public AudioClip buttonClick;

	private AudioSource audioSource;

	private static MusicControl inst;
	public static MusicControl getInst()
	{
		return inst;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		inst = this;
		audioSource = GetComponent<AudioSource>();
		if (audioSource == null)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}
	}

	public void playSound(soundType type)
	{
		AudioClip clip = null;
		switch (type)
		{
			case soundType.buttonClick:
				// A clip not set on the component is loaded from Resources and kept.
				if (buttonClick == null)
				{
					buttonClick = Resources.Load<AudioClip>("Sound/buttonClick");
				}
				clip = buttonClick;
				break;
			default:
				break;
		}
		if (clip != null)
		{
			audioSource.PlayOneShot(clip);
		}
	}
}
