/*
 * An empty Unity component whose Start and Update do nothing.
 */
using UnityEngine;

public class MathfExtension : MonoBehaviour
{
	void Start()
	{
	}
	void Update()
	{
	}
}
