/*
 * Editor helper driven by inspector buttons: GrabChildren caches every Transform under this
 * object, then MassParent wraps each direct child in a new empty parent at the child's local
 * position, so GrabChildren must run first.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class MassParenter : MonoBehaviour {

    Transform[] children;

    [Button]
    public void GrabChildren()
    {
        children = GetComponentsInChildren<Transform>();
    }

    [Button]
    public void MassParent()
    {
        GameObject newObject;
        // Starts at 1 because GetComponentsInChildren includes this object's own Transform first.
        for( int i = 1; i < children.Length; i++) {
            if(children[i].parent != transform) { continue; }
            newObject = new GameObject();
            newObject.transform.parent = transform;
            newObject.transform.localPosition = children[i].localPosition;
            newObject.transform.localRotation = Quaternion.identity;
            newObject.name = children[i].name + "Parent";

            //assign the child to the new parent we just made
            children[i].parent = newObject.transform;
        }
    }
}
