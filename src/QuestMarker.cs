/*
 * A trigger at the start of a quest: when the player enters, it begins the quest set by LinkQuest
 * and turns the player to the marker's yaw, keeping pitch and roll.
 */
using UnityEngine;

public class QuestMarker : MonoBehaviour
{
    QuestBase _linkedQuest;
	

    public void LinkQuest(QuestBase quest)
    {
        _linkedQuest = quest;
    }

    void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Player"))
            return;
         _linkedQuest.Begin();

        //Reset player rotation to the quest marker rotation
        Vector3 rot = coll.transform.eulerAngles;
        rot.y = transform.eulerAngles.y;
        coll.transform.eulerAngles = rot;
    }

}
