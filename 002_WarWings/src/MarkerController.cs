/*
 * Keeps an edge-of-screen marker pointing at a followed object. Init sets the label from a
 * localization key, tints the image for enemy or ally, and records whether the target is a plane.
 * Each frame Update projects the target into screen space. The marker shows only while the target
 * is off screen, clamped 10 pixels inside the edges, and hides while the target is visible.
 */
using WarWings.Context;
using WarWings.Mediators;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

public class MarkerController : MonoBehaviour
{
    public Text Label;
    public Image Image;

    public bool IsEnemy;
    public bool IsPlane;

    public Color EnemyColor;
    public Color AllyColor;

    private GamePlayScreenMediator _mediator;
    private GameObject _objectToFollow;
    private bool _hasLabel;

	public void Init(GamePlayScreenMediator mediator, GameObject objectToFollow, string key, bool isEnemy, bool isPlane)
    {
        _mediator = mediator;
        _objectToFollow = objectToFollow;

        gameObject.transform.localScale = Vector3.one;

        // A marker with no key keeps its label hidden when it shows.
        _hasLabel = !string.IsNullOrEmpty(key);
        if(_hasLabel)
        {
            Label.text = mediator.Localize(key);
        }
        else
        {
            Label.enabled = false;
        }

        if (isEnemy)
        {
            Image.color = EnemyColor;
        }
        else
        {
            Image.color = AllyColor;
        }

        IsPlane = isPlane;
	}

    void Hide()
    {
        Label.enabled = false;
        Image.enabled = false;
    }

    void Show()
    {
        Label.enabled = _hasLabel;
        Image.enabled = true;
    }

    private void Update()
    {
        if(gameObject == null || _objectToFollow == null)
        {
            return;
        }

        // Plane markers stay hidden for the whole of DeathMatch mode.
        if (GameContext.Instance.GameMode == GameMode.DeathMatch && IsPlane)
        {
            Hide();
            return;
        }

        Vector3 pos = Camera.main.WorldToScreenPoint(_objectToFollow.transform.position);

        // The visibility test allows a 10-pixel margin past each edge, so a point at x = -5 still
        // counts as on screen and hides the marker.
        if (pos.x > -10f && pos.x < Screen.width + 10f && pos.y > -10f && pos.y < Screen.height + 10f)
        {
          Hide();
        }
        else
        {
            Show();
            // For example, on a 1920-pixel-wide screen a target at x = 2500 puts the marker at x =
            // 1910.
            gameObject.transform.position = new Vector3(Mathf.Clamp(pos.x, 10f, Screen.width - 10f), Mathf.Clamp(pos.y, 10f, Screen.height - 10f), 0f);
        }
    }
}
