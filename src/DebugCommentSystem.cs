/*
 * Runs the debug comment flow as a scene singleton. Opening a comment adds a "Commenting"
 * stop-time entry and sets isWritingComment. SetCommentText stores the text as a new Comment.
 * EndComment either cancels the comment or queues it and posts it through CommentSettings.
 * Handlers for GetComment, ReceivedComment and CancelComment, registered in Awake, change the same
 * state when other systems send those messages. Every path that ends a comment removes the
 * stop-time entry and clears the flag.
 */
using System.Collections.Generic;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.DebugMessages;
using UnityEngine;

public class DebugCommentSystem : MonoSingleton<DebugCommentSystem>
{

    /// <summary>
    /// Static so it can be read without the instance; StartComment sets it and each end path clears
    /// it.
    /// </summary>
    public static bool isWritingComment = false;

    private Comment _currentComment;
    private UILabel _textfield;
    private Queue<Comment> _commentQueue = new Queue<Comment>();

    #region public Methods

    public static void OpenKeyboardComment(UILabel textfield)
    {
        MonoSingleton<DebugCommentSystem>.Instance.StartComment(textfield);
    }

    public static void SetCommentText(string text)
    {
        // Replaces any earlier text with a fresh Comment that has only Text set; Project is filled
        // in when the comment is posted.
        MonoSingleton<DebugCommentSystem>.Instance._currentComment = new Comment { Text = text };
    }

    public static void EndComment(bool submit)
    {
        if (submit)
            MonoSingleton<DebugCommentSystem>.Instance.SendComment();
        else
            MonoSingleton<DebugCommentSystem>.Instance.CancelComment();
    }

    #endregion

    #region private Methods

    protected override void Awake()
    {
        base.Awake();
        OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
        MessageSystem.Register<GetComment>(GetComment, null);
        MessageSystem.Register<ReceivedComment>(ReceivedComment, null);
        MessageSystem.Register<CancelComment>(OnCancelComment, null);
    }

    private void Update()
    {
        if (!UnityEngine.Application.isEditor)
        {
        }
    }

    private void GetComment(GetComment message)
    {
        TimeUtils.AddStopTime("Commenting");
    }

    private void OnCancelComment(CancelComment message)
    {
        CancelComment();
    }

    private void CancelComment()
    {
        TimeUtils.RemoveStopTime("Commenting");

        // The stop-time entry is removed before this check, so a cancel with no comment open still
        // releases it.
        if (!isWritingComment)
            return;
        isWritingComment = false;

        if (_textfield != null)
        {
            _textfield.transform.parent.gameObject.SetActive(false);
        }
    }

    private void StartComment(UILabel textfield)
    {
        TimeUtils.AddStopTime("Commenting");
        isWritingComment = true;

        // In the editor no GetComment message is sent; only the stop-time entry and the flag
        // change.
        if (UnityEngine.Application.isEditor)
            return;
        MessageSystem.Send(new GetComment());
    }

    private void ReceivedComment(ReceivedComment message)
    {
        TimeUtils.RemoveStopTime("Commenting");
        isWritingComment = false;
    }

    private void SendComment()
    {
        if (!UnityEngine.Application.isEditor)
        {
        }

        _commentQueue.Enqueue(_currentComment);

        if (_textfield != null && _textfield.transform.parent != null)
        {
            _textfield.transform.parent.gameObject.SetActive(false);
        }

        // Queued comments are posted straight away, so the queue is empty again when this returns.
        ProcessCommentQueue();
    }

    private void ProcessCommentQueue()
    {
        CommentSettings settings = CommentSettings.Load();

        // The settings asset is loaded once and each queued comment is posted in order until the
        // queue is drained.
        while (_commentQueue.Count != 0)
        {
            Comment c = _commentQueue.Dequeue();
            settings.PostComment(c);
        }
		
        TimeUtils.RemoveStopTime("Commenting");
        isWritingComment = false;
    }
    #endregion

}
