/*
 * Holds serializable sample fields; the array starts with three preset values.
 */
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class TestClass{

    public string myString;
    public int[] myArray = new int[]{ 2, 43, 12 };
    public GameObject go;
    public string go_id;
	public Vector3 somePosition;
	public Color color;
}
