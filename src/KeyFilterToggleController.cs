/*
 * Holds a public integer field initState; its Start, Update and Main bodies are empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class KeyFilterToggleController : MonoBehaviour
{
    public int initState;

    public void Start()
    {
        
    }

    public void Update()
    {
        
    }

    public void Main()
    {
        
    }
}
