/*
 * Plays a timed sequence once the panel starts. After 3 seconds every explosion turns on, and half
 * a second later the bubble and girl hide and the logo animation starts. After 2 more seconds the
 * logo appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosionPanelController : MonoBehaviour
{

    public List<GameObject> Explosions;
    public GameObject Bubble;
    public GameObject Girl;
    public Animator Animator;
    public GameObject GpLogo;

    void Start()
    {
        StartCoroutine(Explode());
    }

    IEnumerator Explode()
    {
        yield return new WaitForSeconds(3f);

        foreach (var e in Explosions)
        {
            e.SetActive(true);
        }

        yield return new WaitForSeconds(.5f);

        Bubble.SetActive(false);
        Girl.SetActive(false);
        Animator.SetBool("LogoFly", true);

        yield return new WaitForSeconds(2f);

        GpLogo.SetActive(true);
    }
}
