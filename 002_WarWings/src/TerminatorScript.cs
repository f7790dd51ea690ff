using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Component with empty Start and Update; attaching it changes nothing.
/// </summary>
public class TerminatorScript : MonoBehaviour
{
    // Use this for initialization
    // Update is called once per frame
    private void Start()
    {
    }

    private void Update()
    {
    }
}
