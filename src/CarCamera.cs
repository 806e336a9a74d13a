/*
 * Drives the in-game camera riding on the player's camera holder: StartCamera reparents it and
 * loads per-car tuning, then Turn and Accelerate shift and roll it and scale the ShakeCam ranges
 * with speed. Stand blends its local position between two offsets in a coroutine, and Crash plays
 * a named crash clip with a delayed landing sound. Start also decides whether police light flares
 * show and hands this transform to the curved world as pivot.
 */
using System.Collections;
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class CarCamera : MonoBehaviour
{
    public enum CrashDirection
    {
        Crash_Right,
        Crash_Left
    }

    /// <summary>
    /// These are defaults only; StartCamera replaces all four with the tuning values for the
    /// current car ID.
    /// </summary>
    float _MaxAngle = 5f;
    float _CameraTurnMovement = 0.1f;
    float _CameraAccelerationMovement = 0.1f;
    float _CameraBrakingMovement = 0.1f;
    public AnimationCurve curve;
    [System.NonSerialized]
    public Transform targetTrans;
    [System.NonSerialized]
    public float speed = 0.2f;

    [SerializeField]
    AnimationCurve _TurnRotation;
    [SerializeField, Range(1, 20)]
    float _MaxShakeRotation = 5;
    [SerializeField, Range(0, 5)]
    float _MaxShakePosition = 0.15F;
    [SerializeField]
    float _CrashLAndingDelay = 1.35f;
    [SerializeField]
    Animation _Animation;

    public Vector3 cameraDelta;
    public Vector3 cameraDeltaStarting;
    public Vector3 cameraRotationStarting;

    float currentEvaluation;
    ShakeCam shakeCam;
    bool standing;

    GameObject _PoliceLights;

    void Awake()
    {
        _PoliceLights = transform.Find("PoliceLightFlares").gameObject;
    }

    void Start()
    {
        // With the daily update switch on, the flares show only in a daily race whose quest car ID
        // is Police; otherwise every daily race shows them.
        if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race)
        {
            _PoliceLights.SetActive(DailyQuestsManager.GetDailyQuestMissionInfo().carId == "Police");
        }
        else
        {
            _PoliceLights.SetActive(Global.playModeType == Global.PlayModeType.daily_race);
        }

        if(CurveWorldManager.Instance != null)
            CurveWorldManager.Instance.SetPivotPoint(transform);
    }

    public void SetStartValues()
    {
        if (targetTrans != null)
        {
            gameObject.transform.eulerAngles = new Vector3(cameraDeltaStarting.z, 90, 0);
            transform.position = new Vector3(targetTrans.position.x + cameraDeltaStarting.x, targetTrans.position.y + cameraDeltaStarting.y, 0);
        }
    }

    public void StartCamera()
    {
        shakeCam = GameController.instance.playerObj.cameraHolder.GetComponent<ShakeCam>();
        // Handling tuning
        _MaxAngle = InGameTSVManager.instance.CameraMaxAngle(PlayerCarControl.carID);
        _CameraTurnMovement = InGameTSVManager.instance.CameraTurnMove(PlayerCarControl.carID);
        _CameraAccelerationMovement = InGameTSVManager.instance.CameraAccelerationMove(PlayerCarControl.carID);
        _CameraBrakingMovement = InGameTSVManager.instance.CameraBrakingMove(PlayerCarControl.carID);


        shakeCam.rotationShakeRange = Vector3.one;
        shakeCam.positionShakeRange = Vector3.zero;

        transform.SetParent(GameController.instance.playerObj.cameraHolder);
        transform.localPosition = cameraDeltaStarting;
        transform.localEulerAngles = cameraRotationStarting;

        shakeCam.type = ShakeCam.NoiseType.Dual;
    }

    public void Stand(bool stand)
    {
        // Repeated calls with the same state are ignored, so a running blend is not restarted.
        if (stand == standing)
            return;
        StopAllCoroutines();
        StartCoroutine("Standing", stand);
        standing = stand;
    }

    public void Accelerate(float acceleration)
    {
        if (OneWheelDrivingButton.IsOnOneWheel) return;
        Vector3 pos = transform.localPosition;
        // The forward offset replaces z on each call: acceleration -1 with a braking movement of
        // 0.1 gives z = -0.1.
        pos.z = acceleration * (acceleration > 0 ? _CameraAccelerationMovement : _CameraBrakingMovement);
        transform.localPosition = pos;

        // shakeCam stays null until StartCamera runs, so before that only the offset is applied.
        if (shakeCam == null) return;

        // SpeedRatio 0.5 with the default maximum of 5 gives a rotation shake range of 2.5 on each
        // axis.
        float valueAcc = GameController.instance.playerObj.SpeedRatio * _MaxShakeRotation;
        shakeCam.rotationShakeRange = new Vector3(valueAcc, valueAcc, valueAcc);

        valueAcc = GameController.instance.playerObj.SpeedRatio * _MaxShakePosition;
        shakeCam.positionShakeRange = new Vector3(valueAcc, valueAcc, valueAcc);
    }

    public void Turn(float turn)
    {
        Vector3 localEulerAngles = transform.localEulerAngles;
        // Roll scales with speed through the curve: turn 1, max angle 5 and a curve value of 0.5
        // give 2.5 degrees.
        float maxAngle = _MaxAngle * _TurnRotation.Evaluate(GameController.instance.playerObj.SpeedRatio);
        localEulerAngles.z = turn * maxAngle;
        transform.localEulerAngles = localEulerAngles;

        // On one wheel the roll still applies but the sideways shift is skipped.
        if (OneWheelDrivingButton.IsOnOneWheel) return;

        Vector3 pos = transform.localPosition;
        pos.x = turn * _CameraTurnMovement;
        transform.localPosition = pos;
    }

    public void Crash(CrashDirection direction = CrashDirection.Crash_Right)
    {
        // A crash while the animation is playing is ignored, so the sounds and the clip are not
        // restarted.
        if (_Animation.isPlaying) return;

        SoundManager.instance.StopHornSound();
        SoundManager.instance.PlayCrashSound();
        EngineSoundController.instance.StopEngine();
        shakeCam.type = ShakeCam.NoiseType.None;
        _Animation.Play(direction.ToString());

        Invoke("PlayCrashLandingSound", _CrashLAndingDelay);
    }

    void PlayCrashLandingSound()
    {
        SoundManager.instance.PlayCrashLandingSound();
    }

    public void StopAnimation()
    {
        _Animation.Stop();
    }

    IEnumerator Standing(bool stand)
    {
        while (true)
        {
            yield return null;

            if (GameController.instance.isPaused)
                continue;
            // Progress runs from 0 to 1 over 1.5 seconds when standing and back over about 1.333
            // seconds otherwise; paused frames add nothing.
            if (stand)
                currentEvaluation += Time.deltaTime / 1.5f;
            else
                currentEvaluation -= Time.deltaTime / 1.333f;
            if (currentEvaluation > 1 || currentEvaluation < 0)
                break;
            float eval = curve.Evaluate(currentEvaluation);
            // This overwrites the whole local position, including the x and z that Turn and
            // Accelerate set, for as long as the blend runs.
            transform.localPosition = Vector3.Lerp(cameraDeltaStarting, cameraDelta, eval);
        }
        // The loop exits just past 0 or 1; clamping lets the next blend start from the exact end.
        currentEvaluation = Mathf.Clamp01(currentEvaluation);
    }
}
