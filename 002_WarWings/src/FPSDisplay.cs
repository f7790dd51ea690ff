using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	float deltaTime;
	float lastRefreshTime;
	string text = "";

	void Update()
	{
		// Smooths frame time as a running average that moves 10% toward each new frame.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;

		GUIStyle style = new GUIStyle();

		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		// The font is 2% of screen height in integer math. A height of 1080 gives 21.
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		// The label is drawn on every call, as immediate-mode GUI asks; its text is refreshed at
		// most every 0.5 seconds.
		if (Time.time - lastRefreshTime >= 0.5f)
		{
			float msec = deltaTime * 1000.0f;
			float fps = 1.0f / deltaTime;
			text = string.Format("{0:0.0} ms ({1:0.} fps). Ping {2}", msec, fps, PhotonNetwork.networkingPeer.RoundTripTime);
			lastRefreshTime = Time.time;
		}
		GUI.Label(rect, text, style);
	}
}
