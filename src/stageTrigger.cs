/*
 * Calls a named method on a named scene object once, when the player-controlled entity enters this
 * trigger collider.
 */
using UnityEngine;

public class stageTrigger : MonoBehaviour {
    public string sceneLogicObjectName;
    public string functionName;

    void Start()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        MwEntityInfo tempInfo = other.transform.root.GetComponent<MwEntityInfo>();
        if (tempInfo == null)
        {
            return;
        }

        if (!tempInfo.isControlPlayer)
        {
            return;
        }
        // Deactivating afterwards makes the trigger fire once. Colliders that are not the player
        // return early and leave it armed.
        GameObject.Find(sceneLogicObjectName).SendMessage(functionName);
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }  
}
