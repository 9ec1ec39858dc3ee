using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Dynamic Camera class used to control the screen view calculations, mouse offset calculations, screen bounds calculations.
/// </summary>
public class DynamicCamera : MonoBehaviour
{
    public static DynamicCamera singleton;

    [Header("Info")]
    [ReadOnly]
    [SerializeField]
    Camera usedCamera;
    /// <summary>
    /// Camera target character
    /// </summary>
    public CharacterBase targetCharacter;

    /// <summary>
    /// Camera target transform
    /// </summary>
    public Transform targetTransform;
    /// <summary>
    /// Camera target position
    /// </summary>
    [ReadOnly]
    [SerializeField]
    Vector2 targetPosition;

    [ReadOnly]
    [SerializeField]
    float speedVariationCoeficent;

    [SerializeField]
    [ReadOnly]
    float mouseOffsetCoeficent;
    
    [SerializeField]
    [ReadOnly]
    bool lockX, lockY;

    Vector2 cameraCenter;

    float _extentXCamera;
    float _extentYCamera;

    [Space(30)]
    [ReadOnly]
    //If true, the camera will ignore the mouses actuals world position for mouse offset calculations
    public bool lockMouseOffset;
    //The new screen position that the will be used to calculate offsets when lockMouseOffset is on true
    [ReadOnly]
    public Vector2 lockMouseOffsetPosition;

    // Shake parameters
    bool _isShaking; // Flag to check if the camera is currently shaking
    float _shakeIntensity; // Intensity of the shake
    float _shakeDuration; // Duration of the shake
    Vector2 _shakeOffset; // Offset to apply during the shake
    float _shakeElapsedTime; // Time elapsed since the beginning of the shake

    [Header("Config")]
    [Range(0, 100)]
    /// <summary>
    /// Camera height vision field for the entire game.
    /// </summary>
    public float cameraHeight = 11;

    [Range(0, 30)]
    /// <summary>
    /// Camera distance from the game plane.
    /// </summary>
    public float cameraDistance = 15;

    [Range(0, 100)]
    /// <summary>
    /// Minimum camera speed of a start of a movement in unit the camera has to travel.
    /// </summary>
    public float camMinSpeed = 0.2f;

    [Range(0, 100)]
    /// <summary>
    /// Max speed that camera can take to reach its target position.
    /// </summary>
    public float camMaxSpeed = 45;

    [Range(0, 100)]
    /// <summary>
    /// Distance on what camera will stop speeding up and reach max speed
    /// </summary>
    public float camTDistanceToMaxSpeed = 14;

    [Space(20)]
    /// <summary>
    /// Will the camera view be offseted by the cursor in general
    /// </summary>
    public bool applyMouseOffset = true;

    [Range(0, 10)]
    /// <summary>
    /// Max mouse offset the camera can have
    /// </summary>
    public float maxOffset = 2.2f;

    [Range(0f, 0.5f)]
    /// <summary>
    /// Percentage of screed radius to take as the maxOffset
    /// </summary>
    public float screenRatioToMaxOffset = 0.45f;

    [Range(0f, 0.5f)]
    /// <summary>
    /// Start mouse offset at percentage of screen radius
    /// </summary>
    public float startOffsetAtRatio = 0.1f;

    /// <summary>
    /// Get function for extentx
    /// </summary>
    public float extentXCamera{get {return _extentXCamera;}}
    /// <summary>
    /// Get function for extenty
    /// </summary>

    public float extentYCamera{ get {return _extentYCamera;}}

    public bool isShaking{get{return _isShaking;}}

    /// <summary>
    /// DEBUG: Draws camera view bouds
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        // Recomputed here because this can run in the editor before Awake has set the extents.
        SetCameraExtents();

        Gizmos.DrawWireCube(new Vector3(transform.position.x, transform.position.y, 0), new Vector3(extentXCamera * 2, extentYCamera * 2, 0));
    }

    /// <summary>
    /// Just update camera properties after serialized variables are changed
    /// </summary>
    void OnValidate() 
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, -cameraDistance);
        usedCamera = gameObject.GetComponent<Camera>();
        usedCamera.orthographic = false;
        // Vertical field of view chosen so a plane cameraDistance away shows exactly cameraHeight
        // units; with 11 and 15 that is 2*atan(5.5/15), about 40.3 degrees.
        usedCamera.fieldOfView = 2f * Mathf.Atan(cameraHeight * 0.5f / cameraDistance) * Mathf.Rad2Deg;
        SetCameraExtents();
        CalcSpeedVariationCoeficent();
        CalcMouseOffsetCoeficent();

    }

    void Awake()
    {
        singleton = this;
        targetPosition = transform.position;
        SetCameraExtents();
    }

    void Start() 
    {
        // When the map is shorter or narrower than the view, that axis is pinned to the map centre
        // and never moves afterwards.
        if (MapInfo.singleton.size.y < extentYCamera * 2) 
        {
            lockY = true;
            transform.position = new Vector3(transform.position.x, MapInfo.singleton.center.y, -cameraDistance);
        }
        if (MapInfo.singleton.size.x < extentYCamera * usedCamera.aspect * 2) 
        {
            lockX = true;
            transform.position = new Vector3(MapInfo.singleton.center.x, transform.position.y, -cameraDistance);
        }
        
        cameraCenter = transform.position;
    }

    void Update() 
    {
        if (targetTransform != null || targetCharacter != null)
        {
            float targetPositionY = targetPosition.y;
            float targetPositionX = targetPosition.x;
            // A character target takes priority over a transform; with neither set the last
            // targetPosition is kept.
            if (targetCharacter != null) 
            {
                targetPositionX = targetCharacter.characterCollider.bounds.center.x;
                targetPositionY = targetCharacter.characterCollider.bounds.center.y;
            }
            else 
            {
                targetPositionX = targetTransform.position.x;
                targetPositionY = targetTransform.position.y;
            }
            //Mouse OffSet
            if (applyMouseOffset) 
            {
                //Offset calculation based on mouse screen position
                float offsetMouseX;
                float offsetMouseY;
                if (!lockMouseOffset) 
                {
                    offsetMouseX = Input.mousePosition.x / Screen.width;
                    offsetMouseY = Input.mousePosition.y / Screen.height;
                }
                else 
                {
                    offsetMouseX = lockMouseOffsetPosition.x / Screen.width;
                    offsetMouseY = lockMouseOffsetPosition.y / Screen.height;
                } 
                // Cursor position as a ratio centred on the screen middle, each axis in -0.5..0.5.
                Vector2 offsetPosition = new Vector2(offsetMouseX - 0.5f, offsetMouseY - 0.5f);


                if (offsetPosition.magnitude > startOffsetAtRatio)
                {
                    // The offset grows only past startOffsetAtRatio and stops growing at
                    // screenRatioToMaxOffset; the raw centred ratio vector stays added too, so the
                    // total slightly exceeds maxOffset.
                    offsetPosition += offsetPosition.normalized * ((Mathf.Clamp(offsetPosition.magnitude, 0, screenRatioToMaxOffset) - startOffsetAtRatio) * mouseOffsetCoeficent);
                    //Apply offsets
                    targetPositionX += offsetPosition.x;
                    targetPositionY += offsetPosition.y;
                }
            }

            //Clampping offsets inside the bounds
            if (targetPositionY - extentYCamera < MapInfo.singleton.minBounds.y) 
            {
                targetPositionY = MapInfo.singleton.minBounds.y + extentYCamera;
            }
            else if (targetPositionY + extentYCamera > MapInfo.singleton.maxBounds.y) 
            {
                targetPositionY = MapInfo.singleton.maxBounds.y - extentYCamera;
            }

            // Recomputed each frame so a changed aspect ratio (window resize) still clamps
            // correctly.
            _extentXCamera = usedCamera.aspect * extentYCamera;
            if (targetPositionX - _extentXCamera < MapInfo.singleton.minBounds.x) 
            {
                targetPositionX = MapInfo.singleton.minBounds.x + _extentXCamera;
            }
            else if (targetPositionX + _extentXCamera > MapInfo.singleton.maxBounds.x) 
            {
                targetPositionX = MapInfo.singleton.maxBounds.x - _extentXCamera;
            }
            
            targetPosition = new Vector2(targetPositionX, targetPositionY);
        }            

        // Movement integrates from cameraCenter, not transform.position, so shake offsets never
        // accumulate into the followed position.
        float newPositionY = cameraCenter.y;
        float newPositionX = cameraCenter.x;

        Vector2 speed = CalcCamSpeed(cameraCenter, targetPosition);

        if(!lockY) 
        {
           newPositionY += speed.y;
        }
        if(!lockX) 
        {
            newPositionX += speed.x;
        }
        transform.position = new Vector3(newPositionX, newPositionY, -cameraDistance);
        cameraCenter = new Vector2(newPositionX, newPositionY);

        if (isShaking)
        {
            // A new random offset each frame, radius up to _shakeIntensity, applied after the base
            // position is written.
            _shakeOffset = Random.insideUnitCircle * _shakeIntensity;

            // Apply the offset to the current position
            this.transform.position += (Vector3)_shakeOffset;

            // Update elapsed time
            _shakeElapsedTime += Time.deltaTime;

            // Check if it's time to stop shaking
            if (_shakeElapsedTime >= _shakeDuration) 
            {
                _isShaking = false;
            }
        }
    }

    //Calculate variation of camera speed between min and max.
    void CalcSpeedVariationCoeficent() 
    {
        // Speed rises linearly with distance; with defaults (45-0.2)/14 is 3.2 per unit.
        // camTDistanceToMaxSpeed of zero divides by zero.
        speedVariationCoeficent = (camMaxSpeed - camMinSpeed)/camTDistanceToMaxSpeed;
    }

    /// <summary>
    /// Sets a new max speed and recalculates the speed variation between min and max
    /// </summary>
    public void runTimeSpeedVariationChange(float newSpd)
    {
        camMaxSpeed = newSpd;
        this.CalcSpeedVariationCoeficent();
    }

    /// <summary>
    /// Recalculates the max offset based on max offeset and corresponding screen ratio
    /// </summary>
    public void runTimeMaxMouseOffsetChange(float newOffset)
    {
        maxOffset = newOffset;
        CalcMouseOffsetCoeficent();
    }

    //Calculate offset between screen ratios and actual max offset
    void CalcMouseOffsetCoeficent() 
    {
        // Maps the screen ratio band between startOffsetAtRatio and screenRatioToMaxOffset onto
        // 0..maxOffset; with defaults 2.2/(0.45-0.1) is about 6.29 world units per ratio unit.
        // Equal ratios divide by zero.
        mouseOffsetCoeficent = maxOffset/(screenRatioToMaxOffset - startOffsetAtRatio);
    }

    //Calculate the delta speed the camera will have 
    Vector2 CalcCamSpeed(Vector2 from, Vector2 to)
    {
        //Calculate the direction the camera will travel
        Vector2 delta = to - from;
        float distance = delta.magnitude;

        if (distance > camTDistanceToMaxSpeed)
        {
            // Beyond camTDistanceToMaxSpeed the speed is capped at camMaxSpeed, since min plus
            // coefficient times that distance equals max.
            delta = delta.normalized * (camMinSpeed + speedVariationCoeficent * camTDistanceToMaxSpeed);
        }
        else
        {
            delta = delta.normalized * (camMinSpeed + speedVariationCoeficent * distance);
        }

        delta *= Time.deltaTime;

        // The step is never longer than the remaining distance, so the camera lands on the target
        // instead of overshooting and jittering around it.
        if (delta.magnitude < distance)
        {
            return delta;
        }

        return delta.normalized * distance;
    }

    //Called to set the internal values of camera extents
     void SetCameraExtents() 
     {
        _extentYCamera = cameraHeight/2;
        _extentXCamera = usedCamera.aspect * extentYCamera;
    }

    /// <summary>
    /// Calculates world position of mouse
    /// </summary>
    public Vector2 GetMouseWorldPosition() 
    {
        //The cameraDistance as Z is important if in 2D projection or it wont be calculated right
        return usedCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, cameraDistance));
    }

    /// <summary>
    /// Returns the x,y vector of the right top camera corner
    /// </summary>
    public Vector2 maxViewCamera() 
    {
        return maxViewCamera(transform.position);
    }

    /// <summary>
    /// Returns the x,y vector of the right top camera corner
    /// </summary>
    public Vector2 maxViewCamera(Vector2 pos) 
    {
        return new Vector3(pos.x + _extentXCamera, pos.y + extentYCamera);
    }

    /// <summary>
    /// Returns the x,y vector of the left bottom camera corner
    /// </summary>
    public Vector2 minViewCamera() 
    {
        return minViewCamera(transform.position);
    }

    /// <summary>
    /// Returns the x,y vector of the left bottom camera corner
    /// </summary>
    public Vector2 minViewCamera(Vector2 pos) 
    {
        return new Vector2(pos.x - _extentXCamera, pos.y - extentYCamera);
    }

    /// <summary>
    /// In case the mouse offset is not wanted.
    /// lockMouseOffset = true;
    /// lockMouseOffsetPosition = mousPos;
    /// </summary>
    /// <param name="mousPos"></param>
    public void LockMouseOffset(Vector2 mousPos)
    {
        lockMouseOffset = true;
        lockMouseOffsetPosition = mousPos;
    }

    /// <summary>
    /// In case the mouse offset is not wanted 
    /// lockMouseOffset= false;
    /// </summary>
    public void UnlockMouseOffset()
    {
        lockMouseOffset = false;
    }

    /// <summary>
    /// Restarts any running shake with the new values rather than stacking them.
    /// </summary>
    public void Shake(float  duration, float intensity)
    {
        _isShaking = true;
        _shakeDuration = duration;
        _shakeIntensity = intensity;
        _shakeElapsedTime = 0;
    }

    public void StopShake()
    {
        _isShaking = false;
    }
}
