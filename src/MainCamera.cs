/*
 * A single MainCamera places the camera every frame by blending the poses from all its controller
 * holders, each weighted by that holder's fade weight. The handlers registered in Start swap the
 * current controller (optionally behind a lock object), drop extra holders on a main-path reset,
 * pause or resume control, and switch rendering between the gameplay camera and the pit-stop
 * cameras. Update advances each holder's clock, removes holders whose controller is gone, averages
 * their outputs into one pose and writes it to the transform. Swapping controllers reuses one
 * shared holder rather than adding a new one. CamControllerHolder turns elapsed time into a
 * weight.
 */
using System.Collections.Generic;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;
using UnityEngine;
using UnityEngine.Rendering;
using static ElvaRen.Messages.Tentacles2Touch.CameraMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

public class MainCamera : MonoBehaviour
{

    [SerializeField]
    private Camera _gameplayInputCam;
    [SerializeField]
    private Camera _gameplayRenderCam;
    [SerializeField] private Camera _inPitstopBackCam;
    [SerializeField] private Camera _inPitstopCamera;

    public Camera InputCam { get { return _gameplayInputCam; } }

    private BaseCameraController _currentCamController;

    /// <summary>
    /// Returns defaultCamController until a controller has been set. The first Reset in
    /// SetCamController therefore applies to the default controller.
    /// </summary>
    private BaseCameraController currentCamController
    {
        get
        {
            if (this._currentCamController == null)
            {
                return defaultCamController;
            }
            return this._currentCamController;
        }
        set
        {
            _currentCamController = value;
        }
    }

    public List<CamControllerHolder> camControllers = new List<CamControllerHolder>();
    public BaseCameraController defaultCamController;

    public ShakeObject camShake;

    private CamControlSettings currentSettings = new CamControlSettings();

    private CamControllerHolder currentCamControllerHolder;
    /// <summary>
    /// Hides Component.transform with a reference cached in Awake. Control and Start both go
    /// through this cached copy.
    /// </summary>
    protected Transform transform;

    void Awake()
    {

        OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
        // An eventMask of 0 stops all four cameras from sending mouse events to scene objects.
        _gameplayRenderCam.eventMask = 0;
        _inPitstopBackCam.eventMask = 0;
        _inPitstopCamera.eventMask = 0;
        _gameplayInputCam.eventMask = 0;
        
        transform = base.transform;

        // A second MainCamera destroys itself and returns before touching _instance, so the first
        // one stays the singleton.
        if (_instance)
        {
            Debug.LogError("Two instances of MainCamera in level. THIS IS VERY BAD!!! Destroying this one now.");
            Destroy(gameObject);
            return;
        }

        _instance = this;
    }

    public static bool IsLoaded
    {
        get { return _instance != null; }
    }

    private static MainCamera _instance;
    public static MainCamera Instance
    {
        get
        {
            if (!_instance)
            {
                Debug.LogError("Trying to acces MainCamera before awake, or outside level");
                return null;
            }
            return _instance;
        }
    }

    public bool DoHideObscuring
    {
        get { return currentCamController.DoHideObscuring; }
    }

    public Quaternion LemmyRotationOffset
    {
        get
        {
            if (currentCamController == null || currentCamController.lemmyRotationOffset == null)
            {
                return Quaternion.identity;
            }
            return currentCamController.lemmyRotationOffset.localRotation;
        }
    }

    void Start()
    {
        // Built from the cached transform, so the first blend starts from the camera's pose in the
        // scene.
        currentSettings = new CamControlSettings(transform);
        MessageSystem.Register<OnMainPathReset>(OnMainPathReset, this.gameObject);
        MessageSystem.Register<ChangeToDefaultCamController>(ChangeToDefaultCamController, this.gameObject);
        MessageSystem.Register<SetCamController>(OnSetCamController, this.gameObject);
        MessageSystem.Register<LockCamController>(LockSetController, this.gameObject);
        MessageSystem.Register<UnlockCamController>(UnlockCamController, this.gameObject);
        MessageSystem.Register<DisableCamera>(message => isEnabled = false, this.gameObject);
        MessageSystem.Register<EnableCamera>(message => isEnabled = true, this.gameObject);

        // Wraps the default controller with weight 1, no fades and duration -1, so it never fades
        // out. SetCamController later swaps the controller inside this same holder.
        currentCamControllerHolder = new CamControllerHolder(defaultCamController);
        AddCamControllerHolder(currentCamControllerHolder);

        MessageSystem.Register<BeforePrePitStop>(EnterPrePitstopCam, this.gameObject);
        MessageSystem.Register<EnterPitStop>(EnterPitstopCam, this.gameObject);
        MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.LevelMessages.ExitPitStop>(GameplayCam, this.gameObject);

        MessageSystem.Register<LemmySpawned>(OnLemmySpawn, this.gameObject);

        MessageSystem.Register<TentacleConnected>(OnTentacleConnected, this);
    }

    private void OnTentacleConnected(TentacleConnected message)
    {
        // Turns the connection point into a main-path position and passes it to the controller of
        // every holder.
        float pathPosition = CameraPathHandler.Instance.MainPath.GetClosestPathPosition(message.Position);

        for (int i = 0; i < camControllers.Count; i++)
        {
            camControllers[i].controller.AdjustCamera(pathPosition);
        }
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        return _gameplayInputCam.WorldToScreenPoint(position);
    }

    public Ray ScreenPointToRay(Vector3 position)
    {
        return _gameplayInputCam.ScreenPointToRay(position);
    }

    public Transform GetGameplayCamTransform()
    {
        return _gameplayInputCam.transform;
    }

    /// <summary>
    /// The pre-pit-stop and pit-stop handlers both switch rendering from the gameplay camera to the
    /// two pit-stop cameras. Exiting the pit stop and a Lemmy spawn switch it back.
    /// </summary>
    private void EnterPrePitstopCam(BeforePrePitStop message)
    {
        _gameplayRenderCam.enabled = false;
        _inPitstopCamera.enabled = true;
        _inPitstopBackCam.enabled = true;
    }

    private void EnterPitstopCam(EnterPitStop message)
    {
        _gameplayRenderCam.enabled = false;
        _inPitstopCamera.enabled = true;
        _inPitstopBackCam.enabled = true;
    }

    private void GameplayCam(ElvaRen.Messages.Tentacles2Touch.LevelMessages.ExitPitStop message)
    {
        _gameplayRenderCam.enabled = true;
        _inPitstopCamera.enabled = false;
        _inPitstopBackCam.enabled = false;
    }

    private void OnLemmySpawn(LemmySpawned message)
    {
        _gameplayRenderCam.enabled = true;
        _inPitstopCamera.enabled = false;
        _inPitstopBackCam.enabled = false;
    }

    private void OnMainPathReset(OnMainPathReset message)
    {
        CleanUpControllers();
    }

    void OnSetCamController(SetCamController message)
    {
        SetCamController(message.CameraController, message.LockObject);
    }

    /// <summary>
    /// Refuses a null controller. It also refuses while a lock object is set and the caller passes
    /// a different one: with lock X set, only a call that passes X can switch.
    /// ChangeToDefaultCamController passes no lock, so it has no effect while locked. The outgoing
    /// controller is reset before it is replaced.
    /// </summary>
    void SetCamController(BaseCameraController controller, Object lockObject = null)
    {
        if (controller == null)
        {
            Debug.LogError("Trying to set null camera controller");
            return;
        }

        if (_lockObject && _lockObject != lockObject) return;

        if (this.currentCamController != null)
            this.currentCamController.Reset();
        
        this.currentCamController = controller;

        currentCamControllerHolder.controller = currentCamController;

        // Puts the shared holder back if Update removed it because its controller was destroyed.
        if (!camControllers.Contains(currentCamControllerHolder))
        {
            camControllers.Add(currentCamControllerHolder);
        }
    }

    Object _lockObject = null;

    public void LockSetController(LockCamController message)
    {
        _lockObject = message.LockObject;
    }

    public void UnlockCamController(UnlockCamController message)
    {
        _lockObject = null;
    }

    void ChangeToDefaultCamController(ChangeToDefaultCamController message)
    {
        SetCamController(defaultCamController);
    }

    void Update()
    {
        // The camera stays still while no level is loaded, while the level is preloading, or after
        // a DisableCamera message.
        if (!LevelHandler.IsLoaded || LevelHandler.Instance.isPreloading)
            return;

        if (!isEnabled) return;

        // Iterates backwards so that removing a holder does not skip the one after it. A holder's
        // clock still advances in the same pass in which it is removed.
        for (int i = camControllers.Count - 1; i >= 0; i--)
        {
            camControllers[i].UpdateTime(Time.deltaTime);
            if (!camControllers[i].controller)
            {
                RemoveCamControllerHolder(camControllers[i]);
            }
        }

        // With no holders, the last stored pose (for example one set by MoveTo) is applied again.
        if (camControllers.Count > 0)
        {
            currentSettings = AverageHolders(camControllers);
        }
        
        Control(currentSettings);
    }

    public void RemoveCamControllerHolder(CamControllerHolder controllerHolder)
    {
        if (camControllers.Contains(controllerHolder))
        {
            camControllers.Remove(controllerHolder);
        }
    }

    public void AddCamControllerHolder(CamControllerHolder controllerHolder)
    {
        if (!camControllers.Contains(controllerHolder))
        {
            camControllers.Add(controllerHolder);
        }
    }

    public void CleanUpControllers()
    {

        // Walking backwards removes every holder except the shared current one.
        for (int i = camControllers.Count - 1; i >= 0; i--)
        {
            if (camControllers[i] == currentCamControllerHolder) continue;
            camControllers.RemoveAt(i);
        }

    }

    public void ShakeCamera()
    {
        camShake.StartShake();
    }

    public void Control(CamControlSettings settings)
    {
        // A NaN x marks an invalid pose, and the transform is then left where it is.
        if (float.IsNaN(settings.position.x))
        {
            return;
        }
        transform.position = settings.position;
        transform.rotation = settings.rotation;
    }

    public void MoveTo(Transform trans)
    {
        MoveTo(trans.position, trans.rotation);
    }

    /// <summary>
    /// Overwrites the stored pose and applies it at once. The controllers take this pose as their
    /// starting point on the next Update.
    /// </summary>
    public void MoveTo(Vector3 position, Quaternion rotation)
    {
        currentSettings.position = position;
        currentSettings.rotation = rotation;

        Control(currentSettings);
    }

    private bool isEnabled = true;

    /// <summary>
    /// Each controller's Control receives the previous blended pose. Positions and the forward and
    /// up vectors are summed with weights and then divided by the total weight. Example: weights 1
    /// and 3 at x=0 and x=4 give (0·1 + 4·3)/4 = 3. If any controller returns a NaN x, the previous
    /// pose is kept for this frame.
    /// </summary>
    private CamControlSettings AverageHolders(List<CamControllerHolder> holders)
    {
        Vector3 position = Vector3.zero;
        Vector3 camForward = Vector3.zero;
        Vector3 camUp = Vector3.zero;

        CamControlSettings settings = new CamControlSettings();

        float totalWeight = 0.0f;
        for (int i = 0; i < holders.Count; i++)
        {
            float weight = holders[i].GetCurrentWeight();
            // Called even for holders with zero weight, so their controllers keep advancing their
            // own state.
            settings = holders[i].controller.Control(currentSettings, Time.deltaTime);
            totalWeight += weight;
            if (float.IsNaN(settings.position.x))
            {
                return currentSettings;
            }
            position += settings.position * weight;
            camForward += (settings.rotation * Vector3.forward) * weight;
            camUp += (settings.rotation * Vector3.up) * weight;
        }
        // When all weights are zero, nothing is divided and the last blended pose is kept.
        if (totalWeight <= 0.0f)
        {
            return currentSettings;
        }
        position /= totalWeight;
        camForward /= totalWeight;
        camUp /= totalWeight;

        settings.position = position;
        // If the forward vectors cancel out, the rotation returned by the last controller is kept.
        // Fields that are not blended also come from the last controller.
        if (camForward != Vector3.zero)
        {
            settings.rotation = Quaternion.LookRotation(camForward, camUp);
        }
        
        return settings;
    }
}


/// <summary>
/// Wraps one controller with a running clock and converts that time into a blend weight.
/// </summary>
[System.Serializable]
public class CamControllerHolder
{
    public float fadeInDuration;
    public float fadeOutDuration;
    public float duration;

    private float _time = 0.0f;

    public float time { get { return _time; } }
    public float weight;

    public BaseCameraController controller;

    public CamControllerHolder()
    {

    }

    public CamControllerHolder(BaseCameraController controller)
    {
        this.controller = controller;
        this.duration = -1;
        this.fadeInDuration = 0.0f;
        this.fadeOutDuration = 0.0f;
        this._time = 0.0f;
        this.weight = 1.0f;
    }

    

    public void UpdateTime(float deltaTime)
    {
        _time += Time.deltaTime;
    }

    /// <summary>
    /// Returns 0 while the controller's GameObject is inactive in the hierarchy. Otherwise the
    /// weight rises linearly over fadeInDuration. When duration is not -1, it falls over the final
    /// fadeOutDuration seconds, clamped to 0..1. The result is then scaled by the weight field.
    /// Examples: fadeIn 2 at time 0.5 gives 0.25, and duration 10 with fadeOut 2 at time 9 gives
    /// (10−9)/2 = 0.5.
    /// </summary>
    public float GetCurrentWeight()
    {
        float weight = 1.0f;
        if (!controller.gameObject.activeInHierarchy) return 0.0f;
        if (time < fadeInDuration)
        {
            weight = time / fadeInDuration;
        }
        else
        {
            if (duration != -1
                && time > (duration - fadeOutDuration))
            {
                weight = Mathf.Clamp01((duration - time) / fadeOutDuration);
            }
        }
        return weight * this.weight;
    }

}
