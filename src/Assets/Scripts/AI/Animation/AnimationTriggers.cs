using UnityEngine;

public class AnimationTriggers : MonoBehaviour
{
    ChickenAI myAI;

    // Start is called before the first frame update
    void Start()
    {
        // Expects a ChickenAI on the same GameObject; otherwise myAI stays null.
        myAI = GetComponent<ChickenAI>();
    }

}
