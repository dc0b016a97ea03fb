/*
 * Holds arrays of several value types on a GameObject; Unity serializes these public fields in the
 * inspector.
 */
using UnityEngine;

public class ExtendData : MonoBehaviour
{
    public int[] intData;
    public float[] floatData;
    public bool[] boolData;
    public string[] stringData;
    public Vector3[] vec3Data;
}
