/*
 * Plays a scripted intro scene through timed coroutines and per-frame Update work. Start runs
 * Dialog, which shows a timed series of speech panels and then starts SpawnBomb; SpawnBomb drops
 * the bomb under the plane and starts the logo-text and hand-wave sequences. Update moves the
 * plane along z, holds the bomb at FreezeBombHeight and slides the Cachalot toward it along x.
 * When the Cachalot gets close, the explosion fires once and SetCamera refocuses the view.
 * _slowMoFactor is the state shared by Update and SetCamera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MS.Data.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class CinemaController : MonoBehaviour
{
	
	public GameObject Plane;
	public float SecondsBeforeBombSpawn;
	public GameObject Bomb;
	public GameObject Cachalot;
	public float FreezeBombHeight;
	public GameObject FirstPath;
	public GameObject SecondPath;
	public float SlowMoFactor;
	public GameObject Explosion;
	public GameObject BombMesh;
	public GameObject Terrain;
	public Camera Camera;
	public float DelayBeforeDialog;
	public float SayTime;
	
	public GameObject Scum1Panel;
	public Text Scum1Text;

	public GameObject Scum2Panel;
	public Text Scum2Text;
	
	public GameObject BottomPanel1;
	public Text BottomText1;
	
	public GameObject BottomPanel2;
	public Text BottomText2;

	public GameObject LanbeTecStudioText;
	public GameObject LanbeTecStudioLogo;

	public GameObject Logo;

	public List<GameObject> Clouds;
	public Animator BombAnimator;
	
	/// <summary>
	/// The bomb's x at spawn time; the Cachalot is placed relative to it, not to the bomb's current
	/// x.
	/// </summary>
	private float _initialBombX;
	/// <summary>
	/// Scales the Cachalot's per-frame step. It is 1 normally, SlowMoFactor after the explosion,
	/// and 1 again once SetCamera resets it.
	/// </summary>
	private float _slowMoFactor = 1f;
	private bool _exploded;
	private System.Random _rnd = new System.Random();
	
	void Start()
	{
		StartCoroutine(Dialog());
	}

	private IEnumerator SpawnBomb()
	{
		yield return new WaitForSeconds(SecondsBeforeBombSpawn);
		// The bomb appears 2 units below the plane.
		Bomb.transform.position = new Vector3(Plane.transform.position.x, Plane.transform.position.y - 2, Plane.transform.position.z);
		_initialBombX = Bomb.transform.position.x;
		Bomb.SetActive(true);
		// Hiding the Cachalot here lets Update place it again once the bomb has fallen far enough.
		Cachalot.SetActive(false);
		SecondPath.SetActive(false);
		
		StartCoroutine(ShowLanbeTecStudioText());
		StartCoroutine(EnableHandAnimation());
	}

	private IEnumerator EnableHandAnimation()
	{
		yield return new WaitForSeconds(1f);
		FirstPath.SetActive(true);

		BombAnimator.SetBool("HandWave", true);
	}

	private IEnumerator ShowLanbeTecStudioText()
	{
		// Counted from the start of this coroutine, the logo shows at 5 s and hides at 7 s, and
		// the text object shows at 8 s and hides at 10 s.
		yield return new WaitForSeconds(5f);
		LanbeTecStudioLogo.SetActive(true);
		
		yield return new WaitForSeconds(2f);
		LanbeTecStudioLogo.SetActive(false);
		
		yield return new WaitForSeconds(1f);
		
		LanbeTecStudioText.GetComponent<TextMesh>().text = "presents";
		LanbeTecStudioText.SetActive(true);

		yield return new WaitForSeconds(2f);
		LanbeTecStudioText.SetActive(false);
	}

	private void Update()
	{
		// Movement here is a fixed step per frame, not scaled by frame time, so the speed on
		// screen depends on the frame rate.
		var z = Plane.transform.position.z - 0.05f;
		Plane.transform.position = new Vector3(Plane.transform.position.x, Plane.transform.position.y, z);

		if (Bomb.transform.position.y <= FreezeBombHeight + 135.7f && !Cachalot.activeSelf)
		{
			// Placed 100 units behind the bomb's starting x and half a unit below the freeze
			// height; the activeSelf check means this happens only once per activation.
			Cachalot.transform.position = new Vector3(_initialBombX - 100, FreezeBombHeight - 0.5f, Bomb.transform.position.z);
			Cachalot.SetActive(true);
		}
		
		if (Bomb.transform.position.y <= FreezeBombHeight)
		{
			// Making the body kinematic stops the physics engine from moving it, so the bomb hangs
			// at this height.
			Bomb.GetComponent<Rigidbody>().isKinematic = true;
		}

		if (Cachalot.activeSelf)
		{
			// The step is 0.5 per frame at full speed; with a SlowMoFactor of 0.1 it becomes 0.05.
			var x = Cachalot.transform.position.x + 0.5f * _slowMoFactor;
			Cachalot.transform.position = new Vector3(x, Cachalot.transform.position.y, Cachalot.transform.position.z);

			// The explosion fires once, on the first frame the cachalot comes within 1.5 units of
			// the bomb.
			if (!_exploded && Cachalot.transform.position.x >= Bomb.transform.position.x - 1.5)
			{
				_slowMoFactor = SlowMoFactor;
				Explosion.SetActive(true);
				BombMesh.SetActive(false);
				FirstPath.SetActive(false);
				StartCoroutine(SetCamera());
				
				_exploded = true;
			}
		}
	}

	private IEnumerator SetCamera()
	{
		yield return new WaitForSeconds(0.2f);
		// 0.2 s after the explosion, the camera is placed 5 units along +x from the Cachalot and
		// turned to face it. Normal speed returns 2 s later, and Logo appears 2 s after that.
		Camera.transform.position = new Vector3(Cachalot.transform.position.x + 5, Cachalot.transform.position.y, Cachalot.transform.position.z);
		Camera.transform.LookAt(Cachalot.transform);
		
		yield return new WaitForSeconds(2);
		_slowMoFactor = 1;
		
		yield return new WaitForSeconds(2);
		Logo.SetActive(true);
	}
	
	
	private IEnumerator Dialog()
	{
		// With SayTime 2 and a start delay D, the lines begin at D, D+2, D+4, D+6, D+7, D+8, D+10
		// and D+11; SpawnBomb starts together with the last line.
		yield return new WaitForSeconds(DelayBeforeDialog);
		StartCoroutine(SayScum1("DROP DA BOOOOOMB!!!!"));
		
		yield return new WaitForSeconds(SayTime);
		StartCoroutine(SayScum2("ITZ JAMMED!"));
		
		yield return new WaitForSeconds(SayTime);
		StartCoroutine(SayScum1("ME FIX!"));
		
		yield return new WaitForSeconds(SayTime);
		StartCoroutine(SayBottom1("BANG!"));
		
		yield return new WaitForSeconds(SayTime/2);
		StartCoroutine(SayBottom2("BANG!"));
		
		yield return new WaitForSeconds(SayTime/2);
		StartCoroutine(SayBottom1("BANG!"));
		
		yield return new WaitForSeconds(SayTime);
		StartCoroutine(SayScum2("ITZ WORK!"));
		
		yield return new WaitForSeconds(SayTime/2);
		StartCoroutine(SayBottom1("(click)"));

		StartCoroutine(SpawnBomb());
	}

	private IEnumerator SayScum1(string text)
	{
		// Each line reuses one panel; the panel is hidden after SayTime, or after SayTime/2 for
		// the bottom panels.
		Scum1Text.text = text;
		
		Scum1Panel.SetActive(true);	
		yield return new WaitForSeconds(SayTime);
		HideScum1();
	}
	
	private IEnumerator SayScum2(string text)
	{
		Scum2Text.text = text;
		
		Scum2Panel.SetActive(true);	
		yield return new WaitForSeconds(SayTime);
		HideScum2();
	}
	
	private IEnumerator SayBottom1(string text)
	{
		BottomText1.text = text;
		
		BottomPanel1.SetActive(true);
		yield return new WaitForSeconds(SayTime/2);
		HideBottom1();
	}
	
	private IEnumerator SayBottom2(string text)
	{
		BottomText2.text = text;
		
		BottomPanel2.SetActive(true);
		yield return new WaitForSeconds(SayTime/2);
		HideBottom2();
	}

	private void HideScum1()
	{
		Scum1Panel.SetActive(false);
	}

	private void HideScum2()
	{
		Scum2Panel.SetActive(false);
	}
	
	private void HideBottom1()
	{
		BottomPanel1.SetActive(false);
	}
	
	private void HideBottom2()
	{
		BottomPanel2.SetActive(false);
	}
}
