/*
 * Groups scene objects under named root GameObjects that act as hierarchy folders. Start reparents
 * its own object according to the chosen Folder value. Each static helper passes a folder name,
 * and whether the folder should outlive scene loads, to FindOrCreateOrganizationGO. That method
 * checks a static name cache, then searches the scene by name, and creates an empty object only
 * when both fail.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrganizeSceneHierachy : MonoBehaviour
{
	public OrganizeSceneHierachy.Folder moveToFolder;

	public string customFolderName;

	public bool setCustomFolderPermanent;

	/// <summary>
	/// Static, so entries persist across scenes. A cached object that was destroyed compares equal
	/// to null through Unity's operator, which sends the lookup on to GameObject.Find.
	/// </summary>
	private static readonly Dictionary<string, GameObject> cachedGOs = new Dictionary<string, GameObject>();

	private void Start()
	{
		switch (this.moveToFolder)
		{
		case OrganizeSceneHierachy.Folder.PermanentFramework:
			OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(base.gameObject);
			break;
		case OrganizeSceneHierachy.Folder.PermanentUI:
			OrganizeSceneHierachy.MoveToPermanentUIFolder(base.gameObject);
			break;
		case OrganizeSceneHierachy.Folder.UI:
			OrganizeSceneHierachy.MoveToUIFolder(base.gameObject);
			break;
		case OrganizeSceneHierachy.Folder.GamePlay:
			OrganizeSceneHierachy.MoveToGameplayFolder(base.gameObject);
			break;
		case OrganizeSceneHierachy.Folder.LoadedSections:
			OrganizeSceneHierachy.MoveToLoadedSections(base.gameObject);
			break;
		case OrganizeSceneHierachy.Folder.LemmyGFX:
			OrganizeSceneHierachy.MoveToLemmyGFX(base.gameObject);
			break;
		case OrganizeSceneHierachy.Folder.CustomName:
			// Only the CustomName case uses customFolderName and setCustomFolderPermanent.
			OrganizeSceneHierachy.MoveToFolder(base.gameObject, this.customFolderName, this.setCustomFolderPermanent);
			break;
		}
	}

	public static void MoveToPermanentFrameworkFolder(GameObject go)
	{
		// Assigning transform.parent keeps the object's world position and rotation; only the
		// hierarchy changes.
		go.transform.parent = OrganizeSceneHierachy.FindOrCreateOrganizationGO("++PermanentFramework", true);
	}

	public static void MoveToPermanentUIFolder(GameObject go)
	{
		go.transform.parent = OrganizeSceneHierachy.FindOrCreateOrganizationGO("++PermanentUI", true);
	}

	public static void MoveToUIFolder(GameObject go)
	{
		go.transform.parent = OrganizeSceneHierachy.FindOrCreateOrganizationGO("++UI", true);
	}

	public static void MoveToGameplayFolder(GameObject go)
	{
		// Unlike the other fixed folders, the gameplay folder is not marked permanent by this
		// call.
		go.transform.parent = OrganizeSceneHierachy.FindOrCreateOrganizationGO("++GameplayCore", false);
	}

	public static void MoveToPermanentGameplayFolder(GameObject go)
	{
		go.transform.parent = OrganizeSceneHierachy.FindOrCreateOrganizationGO("++PermanentGameplayCore", true);
	}

	public static void MoveToLoadedSections(GameObject go)
	{
		go.transform.parent = OrganizeSceneHierachy.FindOrCreateOrganizationGO("++LoadedSections", true);
	}

	public static void MoveToLemmyGFX(GameObject go)
	{
		go.transform.parent = OrganizeSceneHierachy.FindOrCreateOrganizationGO("++LemmyGFX", true);
	}

	public static void MoveToFolder(GameObject go, string name)
	{
		OrganizeSceneHierachy.MoveToFolder(go, name, false);
	}

	private static void MoveToFolder(GameObject go, string name, bool setPermanent)
	{
		go.transform.parent = OrganizeSceneHierachy.FindOrCreateOrganizationGO(name, setPermanent);
	}

	public static Transform FindOrCreateOrganizationGO(string name, bool setPermanent = false)
	{
		GameObject folder;
		if (OrganizeSceneHierachy.cachedGOs.ContainsKey(name))
		{
			folder = OrganizeSceneHierachy.cachedGOs[name];
		}
		else
		{
			folder = null;
		}
		if (folder == null)
		{
			folder = GameObject.Find(name);
		}
		if (folder == null)
		{
			folder = new GameObject();
			folder.name = name;
		}
		if (!OrganizeSceneHierachy.cachedGOs.ContainsKey(name))
		{
			OrganizeSceneHierachy.cachedGOs.Add(name, folder);
		}
		// A later call with false never undoes an earlier DontDestroyOnLoad, so one permanent
		// request decides for every user of that folder name.
		if (setPermanent)
		{
			DontDestroyOnLoad(folder);
		}
		return folder.transform;
	}

	/// <summary>
	/// Unity stores this inspector choice as an integer, so reordering members changes what
	/// existing scenes select.
	/// </summary>
	public enum Folder
	{
		PermanentFramework,
		PermanentUI,
		UI,
		GamePlay,
		LoadedSections,
		LemmyGFX,
		CustomName
	}
}
