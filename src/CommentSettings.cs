/*
 * Holds a project name and server address loaded from a resource asset, and sends or fetches
 * Comment objects as JSON through that server's comments API.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;
using System.Text;

public class CommentSettings : ScriptableObject {

    public string ProjectName;

    public string ServerUrl = "http://comment-service.example/";

    public static CommentSettings Load()
    {
        return (CommentSettings)Resources.Load("CommentSettings", typeof(CommentSettings));
    }

    public void PostComment(Comment c)
    {		
        // Overwrites any project already on the comment with ProjectName before it is serialized.
        c.Project = ProjectName;
        string apiUrl = ServerUrl + "/api/Comments";
        string json = JsonWriter.Serialize(c);
        var headers = new Dictionary<string, string>();
        headers["Content-Type"] = "text/json";
        // The WWW object is not kept, so the response of the post is never read.
        new WWW(apiUrl, Encoding.UTF8.GetBytes(json), headers);
    }

    public IEnumerable<Comment> GetComments()
    {
        string apiUrl = ServerUrl + "/api/Comments/" + ProjectName;
        WWW www = new WWW(apiUrl);
        while (!www.isDone);

        // Reached once isDone is true; on error the message is logged and an empty array is
        // returned instead of null.
        if (string.IsNullOrEmpty(www.error))
        {
            return JsonReader.Deserialize<Comment[]>(www.text);
        }

        Debug.LogError("Error when getting comments: " + www.error);
        return new Comment[] { };
    }

    /// <summary>
    /// Deleting only supported in editor!
    /// </summary>
    /// <param name="comment"></param>
    public void Delete(Comment comment)
    {
        Debug.LogError("Deleting only supported in editor");
    }

}
