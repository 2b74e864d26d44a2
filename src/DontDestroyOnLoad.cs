/*
 * Keeps the object this component sits on alive across scene loads.
 */
using UnityEngine;

[AddComponentMenu( "Don't destroy on load" )]
public class DontDestroyOnLoad : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad( gameObject );
	}
}
