/*
 * Shows a debug panel of inventory items while debug mode is active, each row with the current
 * count and buttons to give or remove one. On the first open, Update builds the rows by cloning a
 * template entry for each library item. On every active frame after that, it refreshes the counts
 * from the vault. Row buttons are renamed to the item's key so the shared click handlers can tell
 * which item to change.
 */
using ElvaRen.FFWD;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using System.Collections.Generic;

public class DebugProfileMenu : MonoSingleton<DebugProfileMenu>
{
    private UICachedPanel debugProfilePanel;
    private bool debugGUIisReady;

    public bool showProfile = false;

    protected override void Awake()
    {        
        base.Awake();

        // Moved to the permanent framework folder so the menu survives scene changes with the rest
        // of the framework objects.
        OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);    
    }

	// Use this for initialization
	void Start ()
	{
	    debugProfilePanel = UIController.Instance.GetPanel("DebugProfile (CP)");
	}

    void Update()
    {
        if (DebugManager.debugActive)
        {
            if (debugProfilePanel.IsClosed)
            {
                debugProfilePanel.Open();

                // Rows are built only once, on the first open; later opens reuse them.
                if (!debugGUIisReady)
                {
                    BuildPanel();
                }
            }

            UpdatePanel();
        }
        else
        {
            if (debugProfilePanel != null)
            {
                if (debugProfilePanel.IsOpen)
                {
                    debugProfilePanel.Close();
                }
            }
        }
    }

    private void BuildPanel()
    {
        GameObject rootPanel = debugProfilePanel.gameObject;
        UITable table = rootPanel.GetComponentInChildren<UITable>();
        DebugMenuProfileEntry profileEntry = rootPanel.GetComponentInChildren<DebugMenuProfileEntry>();

        foreach (KeyValuePair<string, ItemType> pair in ItemLibrary.AllItems)
        {
            // Items whose key contains "Egg" or "Hammer" get no row.
            if (pair.Key.Contains("Egg") || pair.Key.Contains("Hammer"))
                continue;

            // Each clone takes the template's local transform under the table, so every row
            // matches it before the table repositions them.
            GameObject newEntry = (GameObject)Instantiate(profileEntry.gameObject);
            newEntry.transform.parent = table.transform;
            newEntry.transform.localPosition = profileEntry.transform.localPosition;
            newEntry.transform.localRotation = profileEntry.transform.localRotation;
            newEntry.transform.localScale = profileEntry.transform.localScale;
            newEntry.name = pair.Key;

            DebugMenuProfileEntry entry = newEntry.GetComponent<DebugMenuProfileEntry>();
            UILabel label = entry.entryLabel;
            label.text = pair.Key;
            
            UILabel amount = entry.entryAmmount;
            amount.text = "(" + IdentityHandler.Vault.Count(pair.Key) + ")";

            UIButton getButton = entry.buttonGet;
            UIButton remButton = entry.buttonRemove;

            // Counts and labels use the dictionary key, while the buttons carry the item's
            // BrainCloudKey, which OnGetItem and OnRemoveItem read back as the item id.
            string name = pair.Value.BrainCloudKey;
            remButton.gameObject.name = name;
            getButton.gameObject.name = name;

            UIButtonDelegate getBtn = getButton.gameObject.AddComponent<UIButtonDelegate>();
            getBtn.onClick += OnGetItem;

            UIButtonDelegate remBtn = remButton.gameObject.AddComponent<UIButtonDelegate>();
            remBtn.onClick += OnRemoveItem;
        }

        // Hiding the template keeps it out of the table layout and out of UpdatePanel, which
        // collects only active entries.
        profileEntry.gameObject.SetActive(false);

        table.Reposition();

        debugGUIisReady = true;
    }

    private void UpdatePanel()
    {
        GameObject rootPanel = debugProfilePanel.gameObject;
        UITable table = rootPanel.GetComponentInChildren<UITable>();

        if (table == null)
            return;

        // Passing false excludes inactive entries, so the hidden template is skipped.
        DebugMenuProfileEntry[] entries = table.GetComponentsInChildren<DebugMenuProfileEntry>(false);

        for (int i = 0; i < entries.Length; i++)
        {
            // Counts are looked up by the label text, which is the library key set in BuildPanel.
            entries[i].entryAmmount.text = "(" + IdentityHandler.Vault.Count(entries[i].entryLabel.text) + ")";
        }
    }

    private void OnGetItem(UIButtonDelegate selectedBtn)
    {
        // Gives one unit of the item named by the clicked button's GameObject name.
        IdentityHandler.Vault.Give(selectedBtn.gameObject.name, 1, true, string.Empty, string.Empty, string.Empty);
    }

    private void OnRemoveItem(UIButtonDelegate remBtn)
    {
        IdentityHandler.Vault.Consume(remBtn.gameObject.name, 1, true);
    }
}
