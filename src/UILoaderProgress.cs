/*
 * Empty component whose Start is marked obsolete, flagging it for removal.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UILoaderProgress : MonoBehaviour
{
    [Obsolete("UILoaderProgress is obsolete, please remove.")]
    void Start()
    {

    }
}
