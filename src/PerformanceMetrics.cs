/*
 * A lazily created singleton that persists across scenes. It starts a new performance record on
 * each OnSectionEnter message and ticks every open record each frame. Entering a section also
 * tells the previous record to save and close, and records that report closed are dropped from the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Framework;
using FyberPlugin;


public class PerformanceMetrics : MonoBehaviour
{
    private static PerformanceMetrics _instance;

    private List<PerformanceMetricsRecord> _records = new List<PerformanceMetricsRecord>(0);

    public static PerformanceMetrics Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            // Create only adds the component; the instance is assigned when Awake runs on it.
            Create();
            return _instance;
        }
    }

    /// <summary>
    /// Creates the performance metrics singleton.
    /// </summary>
	public static void Create() 
	{
        // if already createded, just return
		if (_instance) return;

        // create object
		GameObject go = new GameObject();
        go.AddComponent<PerformanceMetrics>();
		go.name = "_PerformanceMetrics";

        // singleton stuff
        OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(go);
	}

    private void Awake()
    {
        // if already createde: destroy
        if (_instance != null)
        {
            // A second instance destroys its own GameObject, keeping the first as the only
            // instance.
            Destroy(gameObject);
            return;
        }        

        // singleton stuff
        DontDestroyOnLoad(gameObject);
        _instance = this;
        MessageSystem.Register<OnSectionEnter>(OnSectionEnter, gameObject);
    }

    private void Update()
    {
        // Iterating backwards keeps RemoveAt from skipping the record after the removed one.
        for (int i = _records.Count - 1; i >= 0 ; i--)
        {
            _records[i].Update();

            if (_records[i].hasClosed)
            {
                _records.RemoveAt(i);
            }
        }
    }

    private void OnSectionEnter(OnSectionEnter message)
    {
        _records.Add(new PerformanceMetricsRecord());

        // The record just before the newest belongs to the previous section; older ones were
        // already told to close.
        if (_records.Count > 1)
        {
            _records[_records.Count - 2].SaveAndClose();
        }
    }

}
