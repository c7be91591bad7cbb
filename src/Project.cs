/*
 * A serializable pair of a Guid identifier and a project name.
 */
using System;

[System.Serializable]
public class Project
{
    public Guid ID;
    public string Name;
}
