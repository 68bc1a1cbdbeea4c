/*
 * Serves as the generic base for movement behaviours: each one stores its AI and Rigidbody through
 * Initalize, exposes an active flag, a weight and a name, and contributes a zero vector unless a
 * subclass overrides GenerateMovementVector. Initalize must run before currentVelocity is read,
 * because that property reads the stored Rigidbody.
 */
using UnityEngine;

/// <summary>
/// Base of the movement, all other movementes Inherit from this one. 
/// </summary>
/// <typeparam name="T"> The object holding the script</typeparam>
public class MovementBase<T> : MonoBehaviour, IMovement<T>
{
    #region Variables
    protected T myAI;

    private Rigidbody _rigi;

    public bool isActive;

    protected Vector3 desiredVelocity = Vector3.zero;

    public float weighting = 1f;

    protected string nameID = string.Empty;
    #endregion
    #region Properties

    public Vector3 currentVelocity
    {
        get
        {
            return _rigi.velocity;
        }
    }

    public bool IsActive
    {
        get
        {
            return isActive;
        }

        set
        {
            isActive = value;
        }
    }

    public float Weight
    {
        get
        {
            return weighting;
        }

    }

    public string Name
    {
        get
        {
            return nameID;
        }

        set
        {
            nameID = value;
        }
    }

    #endregion
    #region Methods
    #region Override
    public virtual void Initalize(Rigidbody rigi, T _myAI)
    {
        myAI = _myAI;
        _rigi = rigi;
    }

    public virtual Vector3 GenerateMovementVector()
    {
        return Vector3.zero;
    }

  
    /// <summary>
    /// The explicit interface method forwards to the virtual Initalize, so subclass overrides also
    /// run when it is called through IMovement.
    /// </summary>
    void IMovement<T>.Initialize(Rigidbody rigi, T manager)
    {
        Initalize(rigi, manager);
    }
    #endregion
    #endregion

}
