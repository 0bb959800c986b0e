/*
 * MonoBehaviour with an empty Start method that adds no behaviour.
 */
using UnityEngine;

public class StagePlatform : MonoBehaviour 
{
	void Start () {
	
	}
}
