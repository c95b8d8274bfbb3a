/*
 * Tells the object named Gameplay, once per hazard, that the player entered this hazard's trigger,
 * with hasPassed ignoring repeat entries.
 */
using UnityEngine;

[System.Serializable]
public class PassedHazard : MonoBehaviour
{
	public bool hasPassed;
	
	public GameObject Gameplay;

	public PassedHazard()
	{
	}
	
	public virtual void Start ()
	{
		Gameplay = GameObject.Find("Gameplay");
	}
	
	public virtual void Update ()
	{
	}
	
	public virtual void OnTriggerEnter2D (Collider2D other)
	{
		Debug.Log ("passed");
		if ((other.gameObject.tag == "Player") && (hasPassed== false))
		{
			hasPassed = true;
			Gameplay.SendMessage ("Passed");
		}
	}
}
