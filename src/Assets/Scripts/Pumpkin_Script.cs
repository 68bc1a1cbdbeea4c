/*
 * Grows a pumpkin in from zero scale and animates its size every frame. Until BeginScaling is
 * called, it follows a time-based ping-pong clamped to maxScale. After that, it pulses between
 * farm level + 1.5 and farm level + 1, flipping scalingUp near each target. TakeDamage marks it
 * dead, removes it from PumpkinAttackEvent and explodes it.
 */
using UnityEngine;

public class PumpkinScript : MonoBehaviour
{
    public bool scaling;
    MeshRenderer myRenderer;
    public bool scalingUp = true;

    public float speed = 10f;

    public float maxScale = 2f;

    int health = 3;
    float x;

    public bool isDead;

    void Awake()
    {
        maxScale = FarmBoundsHandler.instance.CurrentFarmLevel + 1.5f;
        transform.localScale = Vector3.zero;
        myRenderer = GetComponent<MeshRenderer>();
    }

    public void BeginScaling()
    {
        scaling = true;
    }

    public void TakeDamage()
    {
        isDead = true;
        PumpkinAttackEvent.instance.RemovePumpkin(gameObject);
        Explode();
    }

    private void Update()
    {
        var scaleTo = GetScaleTo();

        if (scaling)
        {
            if (scalingUp)
            {
                // The flip compares vector lengths. At farm level 1 the 2.5-per-axis target has
                // length about 4.33, so growth turns around once the scale's length reaches about
                // 4.23.
                if(transform.localScale.magnitude >= scaleTo.magnitude - 0.1f)
                {
                    scalingUp = false;
                }
            }
            else if (!scalingUp)
            {
                if(transform.localScale.magnitude <= scaleTo.magnitude + 0.1f)
                {
                    scalingUp = true;
                }
            }
        }

        transform.localScale = Vector3.SlerpUnclamped(transform.localScale, scaleTo, speed * Time.deltaTime);
    }

    Vector3 GetScaleTo()
    {
        if (scaling)
        {
            return GetScalingVector();
        }

        return GetPingPongVector();
    }

    Vector3 GetPingPongVector()
    {   
        var ourScale = transform.localScale.magnitude;
        // PingPong runs from 0 to maxScale and back, so adding 1 gives 1 to maxScale + 1. The
        // clamp below then holds the top part of each cycle at maxScale.
        ourScale = Mathf.PingPong(Time.time + x, maxScale) + 1;
        if (ourScale > maxScale)
        {
            ourScale = maxScale;
        }

        return Vector3.one * ourScale;
    }

    Vector3 GetScalingVector()
    {
        if (scalingUp)
        {
            return (Vector3.one) * (FarmBoundsHandler.instance.CurrentFarmLevel + 1.5f);
        }

        return (Vector3.one) * (FarmBoundsHandler.instance.CurrentFarmLevel + 1);
    }

    public void Explode()
    {
        myRenderer.enabled = false;
        // Needs at least one child, which stays visible while the mesh is hidden for the second
        // before Destroy runs.
        transform.GetChild(0).gameObject.SetActive(true);
        Destroy(gameObject, 1f);
    }
}
