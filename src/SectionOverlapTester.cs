using ElvaRen.LevelSections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the overlap check once when the component starts; Update does nothing.
/// </summary>
public class SectionOverlapTester : MonoBehaviour {

    public List<LevelSectionDatabaseEntry> Entries;

	// Use this for initialization
	void Start ()
    {
        LevelSectionDatabaseEntry.CheckSpatialOverlap(Entries);
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
