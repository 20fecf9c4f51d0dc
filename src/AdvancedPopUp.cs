using UnityEngine;

/// <summary>
/// Base de los popups avanzados (con comportamiento propio)
/// </summary>
public abstract class AdvancedPopUp : MonoBehaviour
{
    public abstract void ClosePopUp();
    public abstract void InitializePopUp();
}
