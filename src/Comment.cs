using System;

/// <summary>
/// A tester's note sent to the comment service (see CommentSettings), filed under a project.
/// </summary>
[Serializable]
public class Comment
{
	public string Project;
	public string Text;
}
