using UnityEngine;

public class Rotate : MonoBehaviour {

    public float speed = 3f;

    // Update is called once per frame
    void Update () {
		// speed is degrees per second about local Z, independent of frame rate.
		transform.Rotate(Vector3.forward, speed * Time.deltaTime);
    }
}
