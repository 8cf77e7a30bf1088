/*
 * Keeps its game object alive across scene loads.
 */
using System;
using UnityEngine;

public class CompositeManager : MonoBehaviour
{
	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}
}
