using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.ActionConditionMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Tentacles2Touch;
using System;

public class LevelHandler : MonoBehaviour
{
    private static LevelHandler _instance;
    public int InLevelFrameCount { get; private set; }

    private float startTime;
    private float lastFrameTime;

    public bool isPreloading
    {
        // Frame counts 1 to 3 are preloading; from frame 4 on, when LevelPreloadDone is sent, it
        // is false.
        get { return InLevelFrameCount < 4; }
    }

    public static LevelHandler Instance
    {
        get
        {
            if (!_instance)
            {
                Debug.LogError("Trying to acces LevelHandler before awake, or outside level");
                return null;
            }
            return _instance;
        }
    }

    public static bool IsLoaded
    {
        get { return _instance != null; }
    }


    private void Awake()
    {
        // Core components are created before the duplicate check, so a second handler still
        // creates them.
        Core.CreateCoreComponents(true);

        // The first handler is kept and any later one is destroyed.
        if (_instance != null)
        {
            Debug.LogError("Two instances of LevelHandler in level. THIS IS VERY BAD!!! Destroying this one now.");
            Destroy(gameObject);
            return;
        }
        startTime = Time.realtimeSinceStartup;
        _instance = this;
    }

    void OnDestroy()
    {
        // Clears the static reference only when this handler is the registered instance.
        if (_instance == this)
            _instance = null;
    }

    private void Start()
    {
        TimeUtils.FlushTimeScaleMods();
        // Time stays stopped until frame 3 releases this key.
        TimeUtils.AddStopTime("LevelPreloading");

    }

    //Stage 1: Level frame 1, conditions and triggers are being activated and possibly looking at the previous frame position
    //-1 conditions and triggers do their .load (second half of awake)
    //2 lemmy is positioned 
    //3 the mainpath and indexed path that lemmy is on is preloaded

    //Stage 2: Level frame 2 and 3
    //4 all other lemmy related objects are instantiated, but disabled and have all their subevents preloaded (and the subevents are registered)
    //5 Geometry chunks are preloaded

    //Stage 3: level frame 4
    //6 attachments to Lemmy are instantiated, but disabled and have all their subevents preloaded (and the subevents are registered)
    //7 trigger and conditions "load" are performed that required other things to first be preloaded
    //8 Update in LevelHandler level ends and normal events can start firing.
    //9 Geometry that is far behind or very front deactivate

    //Stage 4: Ingame, objects far behind or front activate and deactivate as they approach etc.
    void Update()
    {
        InLevelFrameCount++;

        if (InLevelFrameCount == 1)
        {
            lastFrameTime = Time.realtimeSinceStartup;

        }
        else if (InLevelFrameCount == 2)
        {
            lastFrameTime = Time.realtimeSinceStartup;
        }

        else if (InLevelFrameCount == 3)
        {
            // ReSharper disable once RedundantAssignment
            lastFrameTime = Time.realtimeSinceStartup;
            // Time resumes and spawn handling begins on the same frame that the path checks start.
            TimeUtils.RemoveStopTime("LevelPreloading");
            MessageSystem.Register<BeforeLemmySpawned>(BeforeLemmySpawned, gameObject);

            activateObjectsUpdater.Update();
        }
        else if (InLevelFrameCount == 4)
        {
            activateObjectsUpdater.Update();
            // Sent only once, on frame 4, after a second pass of path activation.
            MessageSystem.Send<LevelPreloadDone>(new LevelPreloadDone());
        }
        else
        {
            activateObjectsUpdater.Update();
        }
    }

    private void BeforeLemmySpawned(BeforeLemmySpawned message)
    {
        MessageSystem.Send<ResetAllConditions>(new ResetAllConditions());

        BaseAction.ResetOnRespawnAllActions();

        TimeUtils.FlushTimeScaleMods();
    }



    [Serializable]
    public class PositionOnPathUpdater
    {
        /// <summary>
        /// The window runs from 100 units behind Lemmy to 200 ahead, so Lemmy at 1000 gives
        /// 900..1200.
        /// </summary>
        const float _activeObjectPathIntervalMin = -100;
        const float _activeObjectPathIntervalMax = 200;

        public void Update()
        {
            PositionOnMainPath lemmyPositionOnPath = Lemmy.Instance.positionOnMainPath;
            var min = lemmyPositionOnPath.pathPosition + _activeObjectPathIntervalMin;
            var max = lemmyPositionOnPath.pathPosition + _activeObjectPathIntervalMax;

            var deactivateChecks = DeactivateOnPathDistance.allObjects;
            // The list is walked backwards because CheckPathInterval can destroy objects, which
            // removes them from this list.
            for (int i = deactivateChecks.Count - 1; i >= 0; i--)
            {
                var deactivateOnPathDistance = deactivateChecks[i];
                deactivateOnPathDistance.CheckPathInterval(min, max);
            }
        }
    }

    private readonly PositionOnPathUpdater activateObjectsUpdater = new PositionOnPathUpdater();
}
