/*
 * Holds a localization key and returns the Text component on its own object. Start and OnDestroy
 * are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localized : MonoBehaviour
{
    public string LocKey;

    void Start()
    {
    }

    public Text GetText()
    {
        if (gameObject != null)
        {
            return gameObject.GetComponent<Text>();
        }
        else
        {
            return null;
        }
    }

    void OnDestroy()
    {
    }
}
