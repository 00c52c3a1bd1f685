/*
 * Base class for states driven by Machine. Register stores the controlled GameObject, and OnEnter,
 * OnUpdate and OnExit are empty hooks for subclasses. Reading transform before Register throws a
 * NullReferenceException.
 */
using UnityEngine;

public class BaseState {

    GameObject _gameObject;

    protected GameObject gameObject
    {
        get
        {
            return _gameObject;
        }
    }

    protected Transform transform
    {
        get
        {
            return _gameObject.transform;
        }
    }

    public virtual void Register(GameObject go)
    {
        _gameObject = go;
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnExit()
    {
    }
}
