/*
 * A serializable position marker that points at either a UI RectTransform or a world Transform,
 * chosen by Type. Pointing animations read it for positions, and the subclass adds a curve that
 * shapes the motion.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/* No le saco el [System.Serializable] no se por que me da problemas la herencia serializada */
[System.Serializable] public class TutorialPosition_Animation : TutorialPosition
{
    /// <summary>
    /// Pointing animations evaluate this curve with progress running from 0 to 1.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    public AnimationCurve Curve;
}

/* La clase que guarda las transiciones de posiciones */
[System.Serializable]
public class TutorialPosition
{
    [HideInInspector]
    [SerializeField]
    public AnimPositionType Type;
    [HideInInspector]
    [SerializeField]
    public RectTransform RectTransform;
    [HideInInspector]
    [SerializeField]
    public Transform Transform;
    /// <summary>
    /// The reference is chosen by Type. A missing reference throws here rather than logging.
    /// </summary>
    public GameObject gameObject {
        get  {
            if (Type == AnimPositionType.UI_Element)
                return RectTransform.gameObject;
            return Transform.gameObject;
        }
    }

    /// <summary>
    /// A UI element returns its world position. A world element is projected to screen pixels
    /// through Camera.main. A missing reference logs an error and yields (0,0).
    /// </summary>
    public Vector2 GetPos()
    {
        switch ( Type )
        {
            case AnimPositionType.UI_Element:
                if (RectTransform == null)
                {
                    Trace.LogError("TutorialPositionSetting: Se configuró una posición sin referencia!, vamos a 0,0");
                    return Vector2.zero;
                }
                return RectTransform.position;
            case AnimPositionType.World_Element:
                if (Transform == null)
                {
                    Trace.LogError("TutorialPositionSetting: Se configuró una posición sin referencia!, vamos a 0,0");
                    return Vector2.zero;
                }
                return Camera.main.WorldToScreenPoint(Transform.position).ToVector2();
        }
        return Vector2.zero;
    }

    /// <summary>
    /// This is true only when the reference that Type selects is assigned.
    /// </summary>
    public bool ImSet
    {
        get
        {
            if (Type == AnimPositionType.UI_Element)
                return RectTransform != null;
            else
                return Transform != null;
        }
    }
}
