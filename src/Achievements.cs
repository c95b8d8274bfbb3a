using UnityEngine;

/// <summary>
/// Gameplay, Player, StormManager and the share button send CountAchievement(id) here. Each id is
/// unlocked on Play Games; the senders repeat ids, and unlocking twice is harmless.
/// </summary>
[System.Serializable]
public class Achievements : MonoBehaviour
{
	public virtual void CountAchievement(int id)
	{
		PlayGameServices.unlockAchievement(id.ToString());
	}
}
