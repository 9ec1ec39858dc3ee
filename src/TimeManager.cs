/*
 * Drives Unity's global time scale from the networked server frame, and lets one slow-motion
 * controller override a base scale for a window of frames. FrameUpdate asks the current controller
 * for the scale at BoltNetwork.serverFrame. Only when that scale changes does it write
 * Time.timeScale, rescale the physics step and bend music and effects pitch on the shared mixer.
 * The nested controllers record a start and end frame in Set, where an end of 0 means open-ended,
 * and return the base scale outside that window. A new controller replaces the current one only at
 * equal or higher priority, unless forced.
 */
using UnityEngine;

public static class TimeManager {

    /// <summary>
    /// The one active controller that all callers share; while it is null the base scale applies.
    /// It stays installed after its window ends until RemoveSlowMotionController clears it.
    /// </summary>
    private static TimeManager.BaseSlowMotionController slowMotionController;


    public static float timeScale
    {
        get
        {
            return Time.timeScale;
        }
        set
        {
            SetTimeScale(value);
        }
    }
    /// <summary>
    /// The physics step at a time scale of 1, which is 60 steps per second; nothing here changes
    /// it.
    /// </summary>
    private static float _unscaledDeltaFrameTime = (1f / 60);
    public static float unscaledFrameDeltaTime
    {
        get
        {
            return _unscaledDeltaFrameTime;
        }
    }

    private static float _baseTimeScale = 1;
    public static float baseTimeScale
    {
        get
        {
            return _baseTimeScale;
        }
        set
        {
            _baseTimeScale = value;
        }
    }

    public static void FrameUpdate()
    {
        float tScale = GetTimeScaleAtServerFrame(BoltNetwork.serverFrame);
        // Writing only on change keeps the mixer and physics step from being reset every frame.
        if (timeScale != tScale)
        {
            timeScale = tScale;
            SoundManager.masterMixer.SetFloat("BGMPitch", tScale);
            // Effects pitch sits 55% of the way back toward 1, while music follows the scale
            // exactly: at a scale of 0.2 this gives 0.2 + 0.8 × 0.55 = 0.64.
            SoundManager.masterMixer.SetFloat("SFXPitch", Mathf.Lerp(tScale, 1f, .55f));
        }
    }

    public static float GetTimeScaleAtServerFrame(int serverFrame)
    {
        if (slowMotionController == null) return baseTimeScale;
        return slowMotionController.GetTimeScale(baseTimeScale, serverFrame);
    }
    
    /// <summary>
    /// If no slow motion controller is set OR the priority is higher than or equal to the current one's, the given controller is set.
    /// </summary>
    public static void SetSlowMotionController(TimeManager.BaseSlowMotionController sMotionController, int frameStart)
    {
        // Equal priority also replaces, so a second kill restarts the effect, but a PlayerKilled
        // controller (0) cannot displace a GameEnd one (10).
        if (slowMotionController == null || sMotionController.priority >= slowMotionController.priority)
        {
            ForceSlowMotionController(sMotionController, frameStart);
        }
    }
    public static void ForceSlowMotionController(TimeManager.BaseSlowMotionController sMotionController, int frameStart)
    {
        slowMotionController = sMotionController;
        // Set fixes the frame window, so a reused controller instance is re-based to the new
        // frameStart.
        slowMotionController.Set(frameStart);
    }
    public static void RemoveSlowMotionController()
    {
        slowMotionController = null;
    }


    private static void SetTimeScale(float tScale)
    {
        Time.timeScale = tScale;
        // Ties physics steps to real time: at a scale of 0.5 the step becomes 0.5/60, about 0.0083
        // s.
        Time.fixedDeltaTime = Time.timeScale * unscaledFrameDeltaTime;
    }

    public abstract class BaseSlowMotionController
    {
        public abstract int priority { get; }
        protected int _serverFrameStart;
        public int serverFrameStart { get { return _serverFrameStart; } }

        protected int _serverFrameEnd;
        public int serverFrameEnd { get { return _serverFrameEnd; } }

        public virtual void Set(int frameStart)
        {
            _serverFrameStart = frameStart;
        }

        public float GetTimeScale(float baseTimeScale, int serverFrame)
        {
            // The frame passed on is counted from the controller's own start, so frame 0 is
            // serverFrameStart.
            if (ServerFrameInsideRange(serverFrame))
                return _GetTimeScale(baseTimeScale, serverFrame - serverFrameStart);
            else
                return baseTimeScale;
        }

        public bool ServerFrameInsideRange(int serverFrame)
        {
            // Both ends are inclusive, and an end of 0 leaves the window open from the start frame
            // onward.
            if (serverFrame >= serverFrameStart && (serverFrame <= serverFrameEnd || serverFrameEnd == 0))
                return true;
            return false;
        }
        protected virtual float _GetTimeScale(float baseTimeScale, int frame)
        {
            return baseTimeScale;
        }
    }

    public class PlayerKilledSlowMotionController : BaseSlowMotionController
    {
        int _priority = 0;
        public override int priority
        {
            get
            {
                return _priority;
            }
        }

        int framesDuration = 85;
        float tScaleStart = 0.2f;

        public PlayerKilledSlowMotionController()
        {

        }

        public PlayerKilledSlowMotionController(int framesDuration, float tScaleStart)
        {
            this.framesDuration = framesDuration;
            this.tScaleStart = tScaleStart;
        }

        protected override float _GetTimeScale(float baseTimeScale, int controllerframe)
        {
            // framesDuration / 2 is integer division, 42 by default, so frames 0 to 42 hold
            // tScaleStart. At frame 64 the ramp is 22/42.5 ≈ 0.52 of the way, giving 0.2 + 0.8 ×
            // 0.52 ≈ 0.61.
            if(controllerframe <= framesDuration / 2)
            {
          
                return baseTimeScale * tScaleStart;
            }
            else
            {
                controllerframe -= framesDuration / 2;
                // With a base scale of 1, 0.2 ramps to 1 as the frame goes from 0 to 42.5 past the
                // midpoint.
                return Mathf.Lerp(baseTimeScale * tScaleStart, baseTimeScale, controllerframe / (framesDuration / 2f));
            }
        }

        public override void Set(int frameStart)
        {
            base.Set(frameStart);
            // Starts the window 10 frames after the given frame, and the end is computed from the
            // shifted start. At the end frame the ramp fraction is 43/42.5, which Mathf.Lerp
            // clamps to the base scale.
            _serverFrameStart += 10;
            _serverFrameEnd = serverFrameStart + framesDuration;
        }



    }

    public class GameEndSlowMotionController : BaseSlowMotionController
    {
        int _priority = 10;
        public override int priority
        {
            get
            {
                return _priority;
            }
        }

        float tScale = .5f;

        public GameEndSlowMotionController()
        {

        }
        public GameEndSlowMotionController(float tScale)
        {
            this.tScale = tScale;
        }

        protected override float _GetTimeScale(float baseTimeScale, int contollerframe)
        {
            return baseTimeScale * tScale;
        }

        public override void Set(int frameStart)
        {
            base.Set(frameStart);
            _serverFrameStart += 10;
            // An end of 0 keeps half speed in force until the controller is removed or replaced at
            // priority 10 or more.
            _serverFrameEnd = 0;
        }
    }
}
