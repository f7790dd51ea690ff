/*
 * Stores sound settings set in the Inspector, plus a private flag that Start and OnEnable set true
 * and OnDisable sets false.
 */
using UnityEngine;

public class SpawnSoundOnMe : MonoBehaviour {

	public string soundName;
	public bool fadeMusic;
	public float soundPitch=1;
	public float soundVolume =1;
	public bool loop = true;
	private bool _isSFXPlaying;

	void Start () {
		_isSFXPlaying = true;
	}
	
	void OnDisable()
	{
		if (_isSFXPlaying)
		{
			_isSFXPlaying = false;
		}
	}
	void OnEnable()
	{
		
			if (!_isSFXPlaying)
			{
				_isSFXPlaying = true;
			}
		
	}

}
