/*
 * Drives a debug comment panel. Clicking this object opens a keyboard comment through
 * DebugCommentSystem, and the panel's submit and cancel buttons end that comment with or without
 * the typed text before closing the panel. Awake also publishes the build info panel through a
 * static field.
 */
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.FFWD;


public class DebugCommentButton : MonoBehaviour
{
    public UILabel inputtext;
    public static AnimatedPanel buildInfoPanelStatic;
    public AnimatedPanel buildInfoPanel;
    public UICachedPanel CommentPanel;

    [SerializeField] private UIButton submitButton;
    [SerializeField] private UIButton cancelButton;

    void Awake()
    {
        buildInfoPanelStatic = buildInfoPanel;
    }
	// Use this for initialization
	void Start()
	{
	    submitButton.onClick.Add(new EventDelegate(
            delegate()
            {
                this.SubmitComment();
            }));
        cancelButton.onClick.Add(new EventDelegate(
            delegate ()
            {
                this.CancelComment();
            }));
	}

    void OnClick()
    {
        Debug.Log("DebugCommentButton.OnClick");

        DebugCommentSystem.OpenKeyboardComment(null);
    }

    public void SubmitComment()
    {
        DebugCommentSystem.SetCommentText(inputtext.text);
        DebugCommentSystem.EndComment(true);
        Close();
    }

    public void CancelComment()
    {
        DebugCommentSystem.EndComment(false);
        Close();
    }

    /// <summary>
    /// Unlike SubmitComment, this sets the text and closes the panel without calling EndComment.
    /// </summary>
    void OnSubmit(string text)
    {
        DebugCommentSystem.SetCommentText(text);
        Close();
    }

    private void Close()
    {
        CommentPanel.Close();
    }
}
