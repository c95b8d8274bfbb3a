using UnityEngine;

[System.Serializable]
public class ShieldPickup : MonoBehaviour
{
	public GameObject Gameplay;

	public ShieldPickup()
	{
	}
	
	public virtual void Start ()
	{
		Gameplay = GameObject.Find("Gameplay");
	}
	
	public virtual void OnTriggerEnter2D (Collider2D other)
	{
		// The pickup gives the shield once and removes itself.
		if (other.gameObject.tag == "Player")
		{
			Gameplay.SendMessage ("ActivateInvincible");
			Destroy (gameObject);
		}
	}
}
