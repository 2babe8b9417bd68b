/*
 * Window that shows a single text message passed in through MessageWindowArgs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessageWindow : UIWindow
{
    public class MessageWindowArgs : UIWindow.WindowArgs
    {
        public string args_message;
        public MessageWindowArgs(string message)
        {
            args_message = message;
        }
    }

    /// <summary>
    /// Points at the window only while it is enabled, so it is null while the window is inactive.
    /// </summary>
    public static UIMessageWindow uiMessageWindow;

    [SerializeField]
    private Text message_text;

    void OnEnable()
    {
        uiMessageWindow = this;
    }

    void OnDisable()
    {
        uiMessageWindow = null;
    }

    public override void InitWindow(UIWindow.WindowArgs args)
    {
        base.InitWindow(args);

        // Expects MessageWindowArgs; base.InitWindow has already activated the window.
        message_text.text = (args as MessageWindowArgs).args_message;
    }
}
