/*
 * Records this object's scene as the last loaded level, which the replay and intro screens load
 * again.
 */
using UnityEngine;
using RenreVel;

public class CacheLevelName : MonoBehaviour 
{
	void Start()
	{
		PersistentData.LastLoadedLevel = gameObject.scene.name;
	}
	
}
