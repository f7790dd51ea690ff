/*
 * Draws a nickname, health bar and active-consumable icon over a followed object. Init stores
 * maximum and current health and sets the bar fill to their ratio; enemy labels get red text and
 * the enemy bar sprite. SetHealth updates that ratio. SetActiveConsumable and DisableConsumable
 * toggle the icon and remember whether one is active. Update moves the label to the target's
 * screen point and shows it while the target is within 10 pixels of the screen; otherwise
 * everything is hidden.
 */
using WarWings.Mediators;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

public class PlayerLabel : MonoBehaviour
{
    public Text NickNameText;
    public Image HealthImage;
    public Image HealthBackGround;
    public Sprite EnemyHealthSprite;
    public Image ActiveConsumableImage;

    private GamePlayScreenMediator _mediator;
   
    [HideInInspector]
    public float Health;

    [HideInInspector]
    public float CurrentHealth;

    [HideInInspector]
    public string NickName;
    [HideInInspector]
    public GameObject ObjectToFollow;
    
    private bool _isConsumableActive;

    public void Init(GamePlayScreenMediator mediator, GameObject objectToFollow, string nickName, ushort health, ushort currentHealth, bool isEnemy = false)
    {
        Health = health;
        CurrentHealth = currentHealth;
        NickName = nickName;
        ObjectToFollow = objectToFollow;
        NickNameText.text = NickName;

        // For example, 750 of 1000 health fills 0.75 of the bar.
        HealthImage.fillAmount = CurrentHealth / Health;

        // Non-enemy labels keep the color and sprite set on the prefab.
        if (isEnemy)
        {
            NickNameText.color = Color.red;
            HealthImage.sprite = EnemyHealthSprite;
        }
        // SetActiveConsumable reads sprites through this mediator, so Init must come first.
        _mediator = mediator;
    }

    public void SetHealth(float currentHealth)
    {
        CurrentHealth = currentHealth;
        HealthImage.fillAmount = CurrentHealth / Health;
    }

    /// <summary>
    /// Speed and PermanentSpeed share one sprite. Any other type keeps the previous sprite but still
    /// turns the icon on.
    /// </summary>
    public void SetActiveConsumable(ConsumableType type)
    {
        switch(type)
        {
            case ConsumableType.Speed:
            case ConsumableType.PermanentSpeed:
                ActiveConsumableImage.sprite = _mediator.ResourceController.BoostConsumableSprite;
                break;
            case ConsumableType.Damage:
                ActiveConsumableImage.sprite = _mediator.ResourceController.DamageConsumableSprite;
                break;
            case ConsumableType.Shield:
                ActiveConsumableImage.sprite = _mediator.ResourceController.ShieldConsumableSprite;
                break;
        }

        ActiveConsumableImage.enabled = true;
        _isConsumableActive = true;
    }

    /// <summary>
    /// Clears the flag as well as the icon, so later Show calls keep the icon hidden.
    /// </summary>
    public void DisableConsumable()
    {
        ActiveConsumableImage.enabled = false;
        _isConsumableActive = false;
    }
    
    void Hide()
    {
        NickNameText.enabled = false;
        HealthImage.enabled = false;
        HealthBackGround.enabled = false;
        // Hide leaves _isConsumableActive as it is, so Show can bring the icon back.
        ActiveConsumableImage.enabled = false;
    }

    void Show()
    {
        NickNameText.enabled = true;
        HealthImage.enabled = true;
        HealthBackGround.enabled = true;
        if (_isConsumableActive)
        {
            ActiveConsumableImage.enabled = true;
        }
    }

    void Update()
    {
        if (gameObject == null || ObjectToFollow == null)
        {
            return;
        }

        var pos = Camera.main.WorldToScreenPoint(ObjectToFollow.transform.position);

        if (pos.x > -10f && pos.x < Screen.width + 10f && pos.y > -10f && pos.y < Screen.height + 10f)
        {
            Show();
            // The label sits exactly at the projected point, with no offset.
            gameObject.transform.position = pos;
        }
        else
        {
            Hide();
        }
    }
}
