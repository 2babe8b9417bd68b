/*
 * Base for UI windows shown by InitWindow and hidden by Close or, optionally, Escape.
 */
using UnityEngine;

public class UIWindow : MonoBehaviour
{

    [SerializeField]
    protected bool _use_esc;

    public class WindowArgs
    {
    }

    public virtual void InitWindow(UIWindow.WindowArgs args = null)
    {
        this.gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs only while the window's object is active, so Escape affects open windows only.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (_use_esc && Input.GetKeyUp(KeyCode.Escape))
        {
            Close();
        }
    }
}
