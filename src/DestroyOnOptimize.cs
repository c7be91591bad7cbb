/*
 * During pre-build optimization, immediately destroys each listed object and then removes this
 * component itself.
 */
using Assets.Code.Tentacles2Touch.Core;
using System;
using UnityEngine;

public class DestroyOnOptimize : MonoBehaviour, IPreBuildOptimizable
{
    public UnityEngine.Object[] DestroyThese;

    public void OnPreBuildOptimize() {
        for (int i = 0; i < DestroyThese.Length; i++) {
            GameObject.DestroyImmediate(DestroyThese[i]);
        }
        GameObject.DestroyImmediate(this);
    }
}
