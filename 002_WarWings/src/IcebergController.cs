/*
 * Cracks the iceberg once, TimeToCrack seconds after start. Next(0, 2) returns 0 or 1 with equal
 * chance, which decides whether the left or the right part animates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcebergController : MonoBehaviour
{

    public float TimeToCrack;
    public Animator LeftPart;
    public Animator RightPart;
    System.Random _rnd = new System.Random();

    private void Start()
    {
        StartCoroutine(Crack());
    }

    IEnumerator Crack()
    {
        yield return new WaitForSeconds(TimeToCrack);
        if(_rnd.Next(0, 2) == 0)
        {
            LeftPart.SetBool("CrackLeft", true);
        }
        else
        {
            RightPart.SetBool("CrackRight", true);
        }

        
    }
}
