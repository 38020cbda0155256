/*
 * Serializable holder for the minimum and maximum camera limits on the x and y axes.
 */
using UnityEngine;

[System.Serializable]
public class CameraLimit
{
    public float[] xMinMaxLimit;
    public float[] yMinMaxLimit;
}
