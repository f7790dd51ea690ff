/*
 * Shows a colored value that drifts toward its start position plus Delta and is handed to Put
 * after TTL seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Weapons;

public class FlyingNumber : MonoBehaviour
{

    public Text ValueText;
    public Vector3 Delta;
    public float TTL;
    private Color color;
    Vector3 finishPoint;
    private float alpha;

    IEnumerator DestroyText()
    {
        yield return new WaitForSeconds(TTL);
        this.gameObject.Put();
    }

    public void Init(Color color, string value)
    {
        this.color = color;
        ValueText.text = value;
        ValueText.color = color;
        alpha = color.a;
        // The target is fixed at Init time from the current position.
        finishPoint = transform.position + Delta;
        StartCoroutine(DestroyText());
    }

    void Update()
    {
        // Each frame covers a deltaTime share of the remaining distance, so the motion slows as it
        // nears the target.
        transform.position = Vector3.Lerp(transform.position, finishPoint, Time.deltaTime);
    }
}
