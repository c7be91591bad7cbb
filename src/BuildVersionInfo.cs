/*
 * Loads build metadata stored as a Resources asset named "BuildInfo" and formats it into display
 * strings; GetName loads the asset itself, while ToString uses the instance it is called on.
 */
using System;
using ElvaRen.Framework;
using UnityEngine;

[Serializable]
[Hidden]
public class BuildVersionInfo : ScriptableObject
{
    /// <summary>
    /// Read from the player settings at runtime, not serialized with the fields below.
    /// </summary>
    public string Version { get { return Application.version; } }
    public string Changeset = "0";
    public int MajorVersion = 1;
    public int MinorVersion;
    public int SubmissionNumber;

    public string buildName;
    public string productName;
    public string bundleVersion;
    public string revision;
    public string buildMachineName;
    public string buildTime;
    public string branch;
    public string TFSTestVersion;
    public bool DisableSyncItemsOnline = true;

    private static string TentaclesConnection = "-p tcp:192.168.1.3:1669 ";

    public static BuildVersionInfo Get()
    {
        var info = (BuildVersionInfo)Resources.Load("BuildInfo", typeof(BuildVersionInfo));
        return info;
    }

    public static string GetName()
    {
        var info = Get();

        if (info == null)
        {
            // Resources.Load yields null when no such asset exists.
            return "no build info";
        }

        // Example: "Game", "main", "42" gives "Game main(42)".
        return info.buildName + " " + info.branch + "(" + info.revision + ")";
    }

    public override string ToString()
    {
        return buildName + " " + bundleVersion + " Unity " + Application.unityVersion;
    }
}
