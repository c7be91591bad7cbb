/*
 * Keeps a registry of UI panels keyed by name, opens, closes and toggles them, and tracks which
 * ones it opened so they can be closed together. Awake can call LoadAllPanels, which instantiates
 * the UI root, every menu-panel prefab and every FSM prefab from Resources, then places each panel
 * under the input camera or under a named parent panel. Panels join the registry through
 * RegisterPanel, and the open and close calls look them up by their GameObject name. Static
 * helpers use the singleton instance's cameras, found by tag in Update when unassigned, to
 * hit-test the UI and to convert between gameplay world, viewport, screen and UI world positions.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ElvaRen.Framework;

/// <summary>
/// Creator is the base singleton type's second type argument and supplies the Resources path string
/// for this controller.
/// </summary>
public class UIController : MonoRSCSingleton<UIController, UIController.Creator> {

    public struct Creator : SingletonCreator
    {
        public string ResourcePath
        {
            get
            {
                return "UI/RSC_UIController";
            }
        }
    }

    /// <summary>
    /// Static, and set true at the end of Awake whether or not panels were loaded there.
    /// </summary>
    public static bool AllPanelsLoaded = false;

    [SerializeField]
    private GameObject itemPanelPrefab;
    public GameObject ItemPanelPrefab
    {
        get
        {
            return itemPanelPrefab;
        }
    }

    /// <summary>
    /// These three cameras may start unassigned. Update keeps trying to find them by tag until they
    /// are set.
    /// </summary>
    [SerializeField]
    private UICamera uiInputCamera;
    [SerializeField]
    private UICamera uiCamera;
    [SerializeField]
    private UICamera uiCameraFront;

    public bool loadAllPanelsOnCreate = false;

    /// <summary>
    /// base.Awake runs first, before the object is moved in the hierarchy or any panels are loaded.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        OrganizeSceneHierachy.MoveToPermanentUIFolder(gameObject);
        // Reads transform.parent, so the move above must have given this object a parent.
        gameObject.transform.parent.gameObject.layer = 31;

        if (loadAllPanelsOnCreate)
        {
            LoadAllPanels();
        }

        AllPanelsLoaded = true;
    }

    /// <summary>
    /// Keys are panel names with any "(Clone)" suffix removed. Only RegisterPanel adds entries, and
    /// the first panel registered under a name is kept.
    /// </summary>
    private readonly Dictionary<string, UICachedPanel> panels = new Dictionary<string, UICachedPanel>();
    public Dictionary<string, UICachedPanel> Panels
    {
        get
        {
            return panels;
        }
    }


    /// <summary>
    /// Panels opened through OpenPanel or reported through PanelOpened, held without duplicates.
    /// CloseAllPanels empties it.
    /// </summary>
    private readonly List<UICachedPanel> openPanels = new List<UICachedPanel>();
    
    private int frameCounter = 0;

    /// <summary>
    /// Each missing camera is looked up by tag on every frame until found. Once a field is set, it
    /// is never searched again.
    /// </summary>
    void Update()
    {
        if (uiInputCamera == null)
        {
            //try to find it
            GameObject inputCamera = GameObject.FindGameObjectWithTag("UIInputCamera");
            if (inputCamera != null)
            {
                uiInputCamera = inputCamera.GetComponent<UICamera>();
            }
        }

        if (uiCamera == null)
        {
            GameObject renderCamera = GameObject.FindGameObjectWithTag("UIRenderCamera");
            if (renderCamera != null)
            {
                uiCamera = renderCamera.GetComponent<UICamera>();
            }
        }

        if (uiCameraFront == null)
        {
            GameObject renderCameraFront = GameObject.FindGameObjectWithTag("UIRenderCameraFront");
            if (renderCameraFront != null)
            {
                uiCameraFront = renderCameraFront.GetComponent<UICamera>();
            }
        }

        frameCounter++;
    }

#region Public methods
    /// <summary>
    /// Casts a ray from the input camera through the screen point. Its length is far clip minus
    /// near clip, for example 100 - 0.3 = 99.7. The ray tests the input camera's culling mask, OR'd
    /// with the front camera's mask when one is set. Returns false when there is no input camera.
    /// </summary>
    public static bool CheckForInterfaceHit(Vector2 screenPosition)
    {
        if (MonoRSCSingleton<UIController,UIController.Creator>.Instance.uiInputCamera != null)
        {
            Ray ray = MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiInputCamera.GetComponent<Camera>().ScreenPointToRay(screenPosition);
            float maxDistance = (MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiInputCamera.GetComponent<Camera>().farClipPlane - MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiInputCamera.GetComponent<Camera>().nearClipPlane);
            if (Physics.Raycast(ray, maxDistance, MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiInputCamera.GetComponent<Camera>().cullingMask | (MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiCameraFront != null ? MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiCameraFront.GetComponent<Camera>().cullingMask : 0)))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only the front camera is null-checked, but the ray is built from the input camera, so both
    /// must be set. Length and layer mask come from the front camera.
    /// </summary>
    public static bool CheckForInterfaceHitGUIFront(Vector2 screenPosition)
    {
        if (MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiCameraFront != null)
        {
            Ray ray = MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiInputCamera.GetComponent<Camera>().ScreenPointToRay(screenPosition);
            float maxDistance = (MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiCameraFront.GetComponent<Camera>().farClipPlane - MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiCameraFront.GetComponent<Camera>().nearClipPlane);
            if (Physics.Raycast(ray, maxDistance, MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiCameraFront.GetComponent<Camera>().cullingMask))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Projects a gameplay world point to the main camera's viewport, then back out through the
    /// input camera at depth uiDepth. This places UI over a gameplay object.
    /// </summary>
    public static Vector3 GameplayWorldToUIWorld(Vector3 worldPos, float uiDepth, Vector2 viewportPosOffset)
    {
        Vector3 viewportPos = GameplayWorldToViewport(worldPos, uiDepth, viewportPosOffset);

        return MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiInputCamera.GetComponent<Camera>().ViewportToWorldPoint(viewportPos);
    }

    /// <summary>
    /// The viewport z from the main camera is dropped and replaced by uiDepth. Example: a point at
    /// viewport (0.5, 0.5) with offset (0.1, 0) and depth 5 gives (0.6, 0.5, 5).
    /// </summary>
    public static Vector3 GameplayWorldToViewport(Vector3 worldPos, float uiDepth, Vector2 viewportPosOffset)
    {
        Vector3 viewportPos = Camera.main.WorldToViewportPoint(worldPos);
        Vector3 viewportPosAndLayer = new Vector3(viewportPos.x + viewportPosOffset.x, viewportPos.y + viewportPosOffset.y, uiDepth);

        return viewportPosAndLayer;
    }

    /// <summary>
    /// This conversion and the two below all go through the input camera, so they need it to be
    /// set.
    /// </summary>
    public static Vector3 ScreenToUIWorld(Vector3 screenPos)
    {
        return MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiInputCamera.GetComponent<Camera>().ScreenToWorldPoint(screenPos);
    }

    public static Vector3 UIWorldToScreen(Vector3 uiWorldPosition)
    {
        return MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiInputCamera.GetComponent<Camera>().WorldToScreenPoint(uiWorldPosition);
    }

    public static Vector3 ViewportToUIWorld(Vector3 viewportPos)
    {
        return MonoRSCSingleton<UIController, UIController.Creator>.Instance.uiInputCamera.GetComponent<Camera>().ViewportToWorldPoint(viewportPos);
    }

    public UICachedPanel OpenPanel(string name)
    {
        return this.OpenPanel(name, null);
    }

    /// <summary>
    /// Looks up by the GameObject name, which RegisterPanel has already stripped of "(Clone)", so
    /// it matches the registry key.
    /// </summary>
    public UICachedPanel OpenPanel(UICachedPanel panel)
    {
        return this.OpenPanel(panel.name, null);
    }

    /// <summary>
    /// An unknown name, or a registered entry that is now null, logs an error and returns null.
    /// Otherwise the panel is opened with the given closing callback and then tracked as open.
    /// </summary>
    public UICachedPanel OpenPanel(string name, Action onClosing)
    {
        UICachedPanel panel;
        if (!panels.TryGetValue(name, out panel))
        {
            Debug.LogError("OpenPanel: Panel not found: " + name);
            return null;
        }

        if (panel == null)
        {
            Debug.LogError("Panel was null!!! " + name);
            return null;
        }

        panel.Open(onClosing, null);

        PanelOpened(panel);

        return panel;
    }

    /// <summary>
    /// Public, so panels opened some other way can still be tracked. The Contains check prevents
    /// duplicate entries.
    /// </summary>
    public void PanelOpened(UICachedPanel panel)
    {
        if (!openPanels.Contains(panel))
        {
            openPanels.Add(panel);
        }
    }

    /// <summary>
    /// An unknown name only logs. A registered panel is closed and removed from the open list even
    /// if it was never recorded as open.
    /// </summary>
    public void ClosePanel(string name)
    {
        UICachedPanel panel;
        if (!panels.TryGetValue(name, out panel))
        {
            Debug.LogError(string.Format("Cannot close panel with name '{0}', since it does not exist", name));
            return;
        }

        panel.Close();
        openPanels.RemoveSwapLast(panel);
    }

    /// <summary>
    /// Only removes the panel from tracking and does not close it.
    /// </summary>
    public void PanelClosed(UICachedPanel panel)
    {
        openPanels.RemoveSwapLast(panel);
    }

    public void ClosePanel(UICachedPanel panel)
    {
        ClosePanel(panel.name);
    }

    /// <summary>
    /// Chooses by the panel GameObject's activeSelf rather than by the open list, so a panel
    /// activated outside this class is closed on toggle.
    /// </summary>
    public void TogglePanel(string name)
    {
        if (!panels.ContainsKey(name))
        {
            Debug.LogError(string.Format("Cannot toggle panel with name '{0}', since it does not exist", name));
            return;
        }

        if (panels[name].gameObject.activeSelf)
            ClosePanel(name);
        else
            OpenPanel(name);
    }

    public void TogglePanel(UICachedPanel panel)
    {
        if (panel != null && panels.ContainsKey(panel.name))
        {
            TogglePanel(panel.name);
        }
        else
        {
            Debug.LogError("Panel not found!");
        }
    }

    /// <summary>
    /// Closes each tracked panel, then clears the list. Panels never recorded as open are not
    /// touched.
    /// </summary>
    public void CloseAllPanels()
    {
        for (int i = 0; i < openPanels.Count; i++)
        {
            openPanels[i].Close();            
        }
        openPanels.Clear();
    }

    /// <summary>
    /// Same as CloseAllPanels, but calls CloseImmidiate on each panel.
    /// </summary>
    public void CloseAllPanelsImmediate()
    {
        for (int i = 0; i < openPanels.Count; i++)
        {
            openPanels[i].CloseImmidiate();
        }
        openPanels.Clear();
    }

    /// <summary>
    /// On a miss the error is logged and the out value, null, is returned, so callers must check
    /// for it.
    /// </summary>
    public UICachedPanel GetPanel(string name)
    {
        UICachedPanel panel;
        if (!panels.TryGetValue(name, out panel))
        {
            Debug.LogError(string.Format("Could not find panel with name '{0}'", name));
        }
        return panel;
    }

    /// <summary>
    /// Removes "(Clone)" and everything after it, for example "Shop(Clone)" becomes "Shop", and
    /// renames the GameObject to match so later lookups by panel.name agree with the key. A
    /// duplicate name logs a warning and leaves the first panel in place.
    /// </summary>
    public void RegisterPanel(UICachedPanel panel)
    {
        var name = panel.gameObject.name;
        if (name.Contains("(Clone)"))
        {
            name = name.Substring(0, name.IndexOf("(Clone)"));
            panel.gameObject.name = name;
        }


        if (panels.ContainsKey(name))
        {
            Debug.LogWarning("Panel '" + name + "' is already loaded. Skipping...");
            return;
        }

        panels.Add(name, panel);

        // A panel is hidden after registering unless it has a PlayMakerFSM or is marked
        // DontCloseAfterInitialization.
        if (panel.GetComponent<PlayMakerFSM>() == null && !panel.DontCloseAfterInitialization)
        {
            panel.gameObject.SetActive(false);
        }
    }
#endregion

#region Public methods
    /// <summary>
    /// Works in three steps: it instantiates the UI root and takes the input camera from it,
    /// instantiates and places every panel prefab, then instantiates the FSM prefabs under the
    /// root.
    /// </summary>
    public void LoadAllPanels()
    {
        // Instantiate UI root
        GameObject UIRoot = (GameObject)GameObject.Instantiate(Resources.Load("UI/RSC_UIRoot"));
        UIRoot.name = "_UIRoot";
        OrganizeSceneHierachy.MoveToPermanentUIFolder(UIRoot);
        uiInputCamera = UIRoot.GetComponentInChildren<UICamera>();

        // Instantiate all panels
        UnityEngine.Object[] panelsNGUI = Resources.LoadAll("UI/MenuPanels", typeof(GameObject));
        // Matches panelsNGUI by index. Skipped prefabs leave a null slot, which the placement loop
        // skips.
        GameObject[] instances = new GameObject[panelsNGUI.Length];
        for (int i = 0; i < panelsNGUI.Length; i++)
        {
            string name = panelsNGUI[i].name;

            // A prefab whose name is already in the registry is not instantiated again.
            if (panels.ContainsKey(name))
            {
                Debug.LogWarning("Panel '" + name + "' is already loaded. Skipping...");
                continue;
            }

            GameObject instance = (GameObject)GameObject.Instantiate(panelsNGUI[i]);
            instances[i] = instance;

            // An inactive prefab is reported but still instantiated.
            if ((panelsNGUI[i] as GameObject).activeSelf == false)
            {
                Debug.LogError("UI Prefab (" + panelsNGUI[i].name + ") was not enabled");
            }
        }

        // Placement runs only after every instance exists, so a parent can be found whatever order
        // the prefabs loaded in.
        for (int i = 0; i < instances.Length; i++)
        {
            GameObject go = instances[i];
            if (go == null)
                continue;

            // Position and scale are saved before reparenting, because setting transform.parent
            // keeps world values and rewrites local ones. The saved world position is reused below
            // as the local offset under the camera.
            Vector3 position = go.transform.position;
            Vector3 scale = go.transform.localScale;

            UICachedPanel panel = go.GetComponent<UICachedPanel>();
            if (panel != null && panel.ParentUnder != null)
            {
                GameObject parentPanel = FindParent(instances, panel.ParentUnder.name);
                if (parentPanel != null && parentPanel.transform.childCount > 0)
                {
                    // A child panel goes under the first child of its parent, at local zero, with
                    // its own scale restored.
                    go.transform.parent = parentPanel.transform.GetChild(0);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = scale;
                    continue;
                }
                else
                {
                    // When the parent is missing or has no children, the panel falls back to the
                    // input camera and an error is logged. It then keeps its saved position and
                    // scale, like any unparented panel.
                    go.transform.parent = uiInputCamera.transform;
                    Debug.LogError(string.Format("UIController: Couldnt find parent panel for panel: {0} , parent name: {1}", go.name, panel.ParentUnder.name));
                }
            }
            else
            {
                go.transform.parent = uiInputCamera.transform;
            }

            go.transform.localPosition = position;
            go.transform.localScale = scale;
        }


        // Instantiate all FSM's
        UnityEngine.Object[] FSMs = Resources.LoadAll("UI/FSM", typeof(GameObject));
        for (int i = 0; i < FSMs.Length; i++)
        {
            GameObject instance = (GameObject)GameObject.Instantiate(FSMs[i]);
            instance.transform.parent = UIRoot.transform;
        }

    }

    /// <summary>
    /// Returns the first non-null instance whose name matches exactly, or null if none does.
    /// </summary>
    private GameObject FindParent(GameObject[] gameObjects, string parentName)
    {
        for (int i = 0; i < gameObjects.Length; i++)
        {
            if (gameObjects[i] != null && gameObjects[i].name == parentName)
            {
                return gameObjects[i];
            }
        }

        return null;
    }

#endregion

}
