/*
 * Shows localized advice in a panel for ShowTime seconds and remembers each text passed to Init,
 * so single-show advice is not repeated until ClearAdvices. Init runs as a coroutine. It records
 * the text and waits the delay. Then it either skips because another advice is still up, or it
 * fills the text, shows the panel and restarts the HidePanel timer that hides the panel again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Mediators;

public class BattleAdvicePanel : MonoBehaviour
{
    object _syncShownAdvices = new object();
    List<string> _shownAdvices = new List<string>();
    public Animator AdvicePanelAnimator;
    public GameObject AdvicePanel;
    public Text AdviceText;
    public float ShowTime;
    bool _isShown;

    public void ClearAdvices()
    {
        _shownAdvices.Clear();
    }
    public bool WasShown(string text)
    {
        lock (_syncShownAdvices)
        {
            return _shownAdvices.Any(s => s == text);
        }
    }

    public IEnumerator Init(MediatorBase mediator, string text, float delaySeconds = 0f, bool forceShow = false, bool isSingleShow = false)
    {
        lock (_syncShownAdvices)
        {
            if (isSingleShow && _shownAdvices.Any(s => s == text))
            {
                yield break;
            }
            // The text is recorded before the delay, so it counts as shown even if the busy panel
            // then skips it.
            _shownAdvices.Add(text);
        }
        yield return new WaitForSeconds (delaySeconds);
        if (_isShown && !forceShow)
        {
            yield break;
        }

        _isShown = true;
        
        AdviceText.text = mediator.Localize(text);
        if (!AdvicePanel.activeSelf)
        {
            AdvicePanel.SetActive(true);
        }
        AdvicePanelAnimator.SetBool("AdvicePanelShown", true);
        // A replaced advice's timer goes, so the new one gets its whole ShowTime.
        StopCoroutine("HidePanel");
        StartCoroutine("HidePanel");
    }
    
    IEnumerator HidePanel()
    {
        yield return new WaitForSeconds(ShowTime);
        _isShown = false;
        if (AdvicePanel.activeSelf)
        {
            AdvicePanel.SetActive(false);
        }
    }
}
