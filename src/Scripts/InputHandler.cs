/*
 * Lazily created singleton component that each frame turns mouse, touch and keyboard state into a
 * list of pointer positions, began/ended flags, a swipe delta and one cardinal movement direction.
 * Update runs SetDeltas before CheckForInputPoints, so SetDeltas sees the previous frame's
 * inputPoint list. It then handles keyboard commands and clears ButtonLock and
 * isAtLeast1ButtonHeldDown. Static helpers reach the instance through ThisController, which spawns
 * it on first use. A one-shot callback in NextInputAction runs on the first frame with any pointer
 * down.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputHandler : MonoBehaviour {
    private static InputHandler _thisController;
    private bool newTouch = false;
    private bool finishTouch = false;
    public static bool LiftCheck = true;
    public static bool ButtonLock = false;

    public static GraphicItem Cause;

    private bool ignoreCurrentSwipe = false;
    public delegate void AfterNextInput();

    private float xDelta = 0;
    private float yDelta = 0;
    private bool yDeltaGreater = false;

    private static AfterNextInput nextInputAction;

    public static bool isAtLeast1ButtonHeldDown = false;

    public List<Vector2> inputPoint = new List<Vector2>();
    public Vector2 SwipeDelta = Vector2.zero;
    private Vector3 InputDirection = Vector3.zero;
    private float touchSensitivity = 5;

    public static InputHandler ThisController(){
        if(_thisController == null){
            // Spawns the prefab from Resources and keeps its InputHandler component; InitialConfig
            // then copies the swipe threshold from ResMaster.
            _thisController = ((GameObject)GameObject.Instantiate(Resources.Load("BattleRecruits/InputHandler", typeof(GameObject)))).GetComponent<InputHandler>();
            _thisController.InitialConfig();
        }
        return _thisController;
    }
    private void InitialConfig(){
        touchSensitivity = ResMaster.SwipeSensitivity;
    }

    void Update () {
        SetDeltas();
        CheckForInputPoints();
        HandleKeyBoard();
        // Both flags are reset after use, so a lock or held-button state lasts only until the end
        // of the next Update and must be set again every frame.
        ButtonLock = false;
        isAtLeast1ButtonHeldDown = false;
    }

    public static void ButtonLocker(GraphicItem cause, bool setLock){
        Cause = cause;
        ButtonLock = setLock;
    }

    /// <summary>
    /// Rebuilds inputPoint from the mouse and every touch, flipping y with Screen.height so points
    /// use the top-left origin that Rect checks expect; newTouch and finishTouch turn true if any
    /// source began or ended this frame.
    /// </summary>
    void CheckForInputPoints(){
        inputPoint.Clear();
        newTouch = false;
        finishTouch = false;
        if(Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0)){
            inputPoint.Add(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y));
        }
        if(Input.GetMouseButtonDown(0)){
            newTouch = true;
        }
        if(Input.GetMouseButtonUp(0)){
            finishTouch = true;
            // A release ends any swipe that SetDeltas marked as ignored.
            ignoreCurrentSwipe  = false;
        }
        foreach(Touch i in Input.touches){
            inputPoint.Add(new Vector2(i.position.x, Screen.height - i.position.y));
            if(i.phase == TouchPhase.Began){
                newTouch = true;
            }else if(i.phase == TouchPhase.Ended){
                finishTouch = true;
                ignoreCurrentSwipe = false;
            }
        }

        if(inputPoint.Count > 0){
            if(nextInputAction != null){
                nextInputAction();
                // Cleared after the call, so the action fires once.
                nextInputAction = null;
            }
        }
    }
    /// <summary>
    /// Edges count as inside; true if any one pointer lies in the rect.
    /// </summary>
    public static bool PointerInside(Rect toCheck){
        bool foundIt = false;
        if(InputHandler.ThisController().inputPoint.Count > 0){
            foreach(Vector2 pointLocation in InputHandler.ThisController().inputPoint){
                if(toCheck.xMin <= pointLocation.x &&
                  toCheck.xMax >= pointLocation.x &&
                  toCheck.yMin <= pointLocation.y &&
                  toCheck.yMax >= pointLocation.y){
                    foundIt = true;
                }
            }
        }
        return foundIt;
    }
    /// <summary>
    /// Mean of all pointers, e.g. (100,200) and (300,400) give (200,300). With no pointers both
    /// divisions are 0/0, giving NaN, which fails every comparison in IsTouchInside.
    /// </summary>
    public Vector2 AverageTouch(){
        float sumX=0;
        float sumY=0;
        for(int i = 0; i < inputPoint.Count; i++){
            sumX+=inputPoint[i].x;
            sumY+=inputPoint[i].y;
        }
        float aveX = sumX / (float)inputPoint.Count;
        float aveY = sumY / (float)inputPoint.Count;
        return new Vector2(aveX,aveY);
    }

    /// <summary>
    /// AABB tests every pointer with inclusive edges; Opacity tests only the averaged pointer with
    /// strict edges, then samples the texture's alpha there.
    /// </summary>
    public bool IsTouchInside(GraphicItem button, ButtonDetectionType buttonType){
        if(buttonType == ButtonDetectionType.AABB){
            return (InputHandler.PointerInside(button.Location));
        }else if(buttonType == ButtonDetectionType.Opacity){
            Vector2 touch = AverageTouch();
            float xTouch = touch.x;
            float yTouch = touch.y;
            Rect temp = button.Location;
            bool inX = xTouch > temp.xMin && xTouch < temp.xMax;
            bool inY = yTouch > temp.yMin && yTouch < temp.yMax;
            bool inBox = inX && inY;
            if(!inBox){
                return false;
            }
            float changeX = xTouch - temp.xMin;
            // GUI y grows downward but texture v grows upward, so v is measured from yMax.
            // Example: rect x 100, y 50, width 200, height 100, touch (150,130) gives u 50/200 =
            // 0.25 and v (150-130)/100 = 0.2.
            float changeY = temp.yMax - yTouch;
            Texture2D buttonTexture = button.TextureToDraw;
            float percentX = changeX / temp.width;
            float percentY = changeY / temp.height;
            Color pixelColor = buttonTexture.GetPixelBilinear(percentX,percentY);
            bool passed = pixelColor.a > button.buttonDetectionOpacityThreshold;
            return passed;
        }
        return false;
    }

    /// <summary>
    /// Pressed needs a pointer that began this frame, Released one that ended; the position test
    /// alone is not enough.
    /// </summary>
    public bool IsButtonEventActive(GraphicItem button, ButtonDetectionType buttonType, ButtonEvent buttonEvent){
        if(buttonEvent == ButtonEvent.Pressed){
            return IsTouchInside(button, buttonType) && newTouch;
        }else if(buttonEvent == ButtonEvent.Released){
            return IsTouchInside(button, buttonType) && finishTouch;
        }
        return false;
    }

    /// <summary>
    /// Same rect test as PointerInside, but only on a frame where a touch or click began.
    /// </summary>
    public static bool NewPointerInside(Rect toCheck){
        if(ThisController().newTouch){
            return PointerInside(toCheck);
        }
        return false;
    }
    /// <summary>
    /// Same rect test as PointerInside, but only on a frame where a touch or click ended.
    /// </summary>
    public static bool LiftedPointerInside(Rect toCheck){
        if(ThisController().finishTouch){
            return PointerInside(toCheck);
        }
        return false;
    }
    public bool IsTouchBegin(){
        return newTouch;
    }
    public bool IsTouchEnd(){
        return finishTouch;
    }

    void HandleKeyBoard(){
        if(Input.GetKeyDown(KeyCode.Space)){
            HeroScript.AttackCommand = true;
            // During the attack tutorial step, pressing Space also sets the game running.
            if(TutorialHandler.TutState == TutorialState.ATTACK){
                MainGameController.GameState = MainGameState.InMotion;
            }
        }
        if(Input.GetKeyDown(KeyCode.Z)){
            HeroScript.AbilityCommand = true;
        }
    }

    /// <summary>
    /// Leaves InputDirection and SwipeDelta zero while paused.
    /// </summary>
    void SetDeltas (){
        InputDirection = Vector3.zero;
        SwipeDelta = Vector2.zero;

        if(MainGameController.GameState != MainGameState.Paused){
            if(!ButtonLock){
                if(Input.touchCount > 0 && !isAtLeast1ButtonHeldDown){
                    // Each axis of the first touch's movement below touchSensitivity is zeroed.
                    // With a threshold of 5 and a delta of (3,-8), xDelta is 0 and yDelta is -8,
                    // which later maps to back.
                    xDelta = Mathf.Abs(Input.GetTouch(0).deltaPosition.x)>=touchSensitivity?Input.GetTouch(0).deltaPosition.x:0;
                    yDelta = Mathf.Abs(Input.GetTouch(0).deltaPosition.y)>=touchSensitivity?Input.GetTouch(0).deltaPosition.y:0;
                    // Ties count as vertical.
                    yDeltaGreater = Mathf.Abs(xDelta) <= Mathf.Abs(yDelta);
                    SwipeDelta = Input.GetTouch(0).deltaPosition;
                }else{
                    xDelta = 0;
                    yDelta = 0;
                }
            }

            if(inputPoint.Count <=0){
                LiftCheck = true;
            }
            
            // Touching while a button is held mutes the rest of that swipe until a release clears
            // the flag.
            if(Input.touchCount > 0 && isAtLeast1ButtonHeldDown){
                ignoreCurrentSwipe = true;
            }

            if(ignoreCurrentSwipe){
                xDelta = 0;
                yDelta = 0;
                SwipeDelta = Vector2.zero;
            }

            MainGameController mgc = MainGameController.Controller;

            if(mgc == null){
                // Without a game controller, InputDirection stays zero for this frame.
                return;
            }

            bool rightInput = (!yDeltaGreater && xDelta > 0) || Input.GetKeyDown(KeyCode.RightArrow) || mgc.IsDPadButtonHeld(DPadButtonType.Right);

            bool forwardInput = (yDeltaGreater && yDelta > 0) || Input.GetKeyDown(KeyCode.UpArrow)|| mgc.IsDPadButtonHeld(DPadButtonType.Up);

            bool backInput = (yDeltaGreater && yDelta < 0) || Input.GetKeyDown(KeyCode.DownArrow)|| mgc.IsDPadButtonHeld(DPadButtonType.Down);

            bool leftInput = (!yDeltaGreater && xDelta < 0) || Input.GetKeyDown(KeyCode.LeftArrow) || mgc.IsDPadButtonHeld(DPadButtonType.Left);

            // Later assignments overwrite earlier ones, so if several inputs are active the
            // priority is left, then back, then forward, then right.
            if(rightInput)InputDirection = Vector3.right;
            if(forwardInput)InputDirection = Vector3.forward;
            if(backInput)InputDirection = Vector3.back;
            if(leftInput)InputDirection = Vector3.left;
        }
    }
    public static Vector3 InDirection{
        get{
            return ThisController().InputDirection;
        }

    }
    public static AfterNextInput NextInputAction{
        get{
            return nextInputAction;
        }
        set{
            nextInputAction = value;
        }
    }
}
