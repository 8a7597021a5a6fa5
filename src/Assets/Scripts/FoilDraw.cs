/*
 * Creates on-screen GraphicItem objects (textures, labels, buttons, sliders, boxes and draggables)
 * from coordinates laid out for a 1024x768 screen, scaled to the real screen size. Each factory
 * instantiates a prefab held by a lazily created controller and scales its rect through
 * AspectRatioRect. It then fills in the item's fields, parents the item under the controller and
 * calls Settle last. Scale factors and one-pixel colour textures are computed on first read and
 * cached in statics. ClearDraws destroys items chosen by their ClearTitle and returns the rest for
 * the caller to keep.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoilDraw : MonoBehaviour {
    /// <summary>
    /// Callers give positions and sizes in this 1024x768 space; on a 2048x1536 screen both
    /// widthPercentage and heightPercentage come out as 2.
    /// </summary>
    public const float basisResolutionWidth = 1024f;
    public const float basisResolutionHeight = 768f;
    private static FoilDraw _thisController = null;
    /// <summary>
    /// These nullable caches stay null until their property is first read. Nothing here resets
    /// them, so the factors keep the screen size from that first read.
    /// </summary>
    private static float? _widthPercentage = null;
    private static float? _heightPercentage = null;
    private static float? _aspectPercentage = null;
    private static float? _aspectRatio = null;
    private static Texture2D _greenPixel = null;
    private static Texture2D _yellowPixel = null;
    private static Texture2D _redPixel = null;
    private static Texture2D _greyPixel = null;
    private static Texture2D _bluePixel = null;

    public GameObject GraphicItemPF;
    public GameObject UIRequiringGraphicItemPF;
    public GUIStyle outgoingFont;
    public GUISkin SliderSkin;

    public static bool CanSquish = true;

    /// <summary>
    /// Loads the FoilDraw prefab from Resources and instantiates it on first call; every factory
    /// below parents its item under this instance. A destroyed controller compares equal to null
    /// under Unity's overloaded equality, so it would be recreated.
    /// </summary>
    public static FoilDraw ThisController(){
        if(_thisController == null){
            _thisController = ((GameObject)GameObject.Instantiate(Resources.Load("BattleRecruits/FoilDraw", typeof(GameObject)))).GetComponent<FoilDraw>();
        }
        return _thisController;
    }
    public static float widthPercentage{
        get{
            if(_widthPercentage == null){
                _widthPercentage = Screen.width / basisResolutionWidth;
            }
            return (float)_widthPercentage;
        }
    }
    public static float heightPercentage{
        get{
            if(_heightPercentage == null){
                _heightPercentage = Screen.height / basisResolutionHeight;
            }
            return (float)_heightPercentage;
        }
    }
    /// <summary>
    /// Takes the smaller of the two axis factors, so a size scaled by it fits on both axes without
    /// distortion; at 1920x1080 the factors are 1.875 and 1.40625, so this is 1.40625.
    /// </summary>
    public static float aspectPercentage{
        get{
            if(_aspectPercentage == null){
                _aspectPercentage = Mathf.Min(widthPercentage, heightPercentage);
            }
            return (float)_aspectPercentage;
        }
    }
    public static float aspectRatio{
        get{
            if(_aspectRatio == null){
                _aspectRatio = (float)Screen.width / (float)Screen.height;
            }
            return (float)_aspectRatio;
        }
    }
    public static Texture2D greenPixel{
        get{
            if(_greenPixel == null){
                _greenPixel = textureFromColor(Color.green);
            }
            return _greenPixel;
        }
    }
    public static Texture2D yellowPixel{
        get{
            if(_yellowPixel == null){
                _yellowPixel = textureFromColor(new Color(0.8f,0.8f,0f));
            }
            return _yellowPixel;
        }
    }
    public static Texture2D redPixel{
        get{
            if(_redPixel == null){
                _redPixel = textureFromColor(new Color(1f,0f,0f));
            }
            return _redPixel;
        }
    }
    public static Texture2D greyPixel{
        get{
            if(_greyPixel == null){
                // Black at 40% alpha, giving a translucent darkening shade rather than an opaque
                // grey.
                _greyPixel = textureFromColor(new Color(0f,0f,0f,0.4f));
            }
            return _greyPixel;
        }
    }
    public static Texture2D bluePixel{
        get{
            if(_bluePixel == null){
                _bluePixel = textureFromColor(new Color(0f,0f,1f));
            }
            return _bluePixel;
        }
    }

    /// <summary>
    /// Uses the image's own pixel width and height as the unscaled size, then delegates to the Rect
    /// overload.
    /// </summary>
    public static GraphicItem Texture(Vector2 baseLocation, Texture2D image, bool maintainAspectRatio = true, string clearTitle = "", Vector2 aspectOffset = new Vector2(), int imageDepth = 0){
        Rect tempRect = new Rect(baseLocation.x, baseLocation.y, image.width, image.height);
        return FoilDraw.Texture(tempRect,image,maintainAspectRatio,clearTitle, aspectOffset, imageDepth);
    }

    public static GraphicItem Texture(Rect baseLocation, Texture2D image, bool maintainAspectRatio = true, string clearTitle = "", Vector2 aspectOffset = new Vector2(), int imageDepth = 0){

        // Texture is the only factory here that places the instance at z = imageDepth; the others
        // instantiate at the prefab's own position.
        GraphicItem instantiatedItem = ((GameObject)GameObject.Instantiate(FoilDraw.ThisController().GraphicItemPF, new Vector3(0,0,imageDepth), Quaternion.identity)).GetComponent<GraphicItem>();

        // With maintainAspectRatio true the size is scaled by aspectPercentage on both axes, so
        // the image keeps its shape; with false it stretches by the separate width and height
        // factors.
        baseLocation = AspectRatioRect(baseLocation,maintainAspectRatio, aspectOffset);

        instantiatedItem.ItemType = GraphicItemType.Texture2D;
        instantiatedItem.Location = baseLocation;
        instantiatedItem.TextureToDraw = image;
        instantiatedItem.MaintainAspectRatio = maintainAspectRatio;
        instantiatedItem.ClearTitle = clearTitle;
        instantiatedItem.ImageDepth = imageDepth;
        instantiatedItem.transform.parent = ThisController().transform;

        // Settle runs only after every field is assigned and the item is parented, so it sees the
        // final values.
        instantiatedItem.Settle();

        return instantiatedItem;
    }

    public static GraphicItem Label(Rect baseLocation, string text, Color fontColor, bool maintainAspectRatio = true, string clearTitle = "", Vector2 aspectOffset = new Vector2(), int imageDepth = 0, bool outline = true, int fontSize = 10, Font fontToUse = null, bool doWordWrap = false, TextAnchor Alignment = TextAnchor.MiddleCenter){

        GraphicItem instantiatedItem = ((GameObject)GameObject.Instantiate(FoilDraw.ThisController().GraphicItemPF)).GetComponent<GraphicItem>();

        baseLocation = AspectRatioRect(baseLocation,maintainAspectRatio, aspectOffset);

        instantiatedItem.ItemType = GraphicItemType.Label;
        instantiatedItem.Location = baseLocation;
        instantiatedItem.MaintainAspectRatio = maintainAspectRatio;
        instantiatedItem.ClearTitle = clearTitle;
        instantiatedItem.ImageDepth = imageDepth;
        instantiatedItem.Outline = outline;
        // A null font falls back to AssetController.THWACK.
        instantiatedItem.UseFont = fontToUse==null?AssetController.THWACK:fontToUse;

        // Scales only the part of the size above 2 and floors the result: 10 at aspectPercentage
        // 1.5 gives 8*1.5+2 = 14, and at 0.5 gives 6.
        instantiatedItem.FontSize = Mathf.FloorToInt((fontSize-2)*FoilDraw.aspectPercentage+2f);

        instantiatedItem.FontColor = fontColor;
        instantiatedItem.Alignment = Alignment;
        // Wrapping uses the already scaled FontSize and Location.width, so it must follow those
        // two assignments.
        instantiatedItem.Text =doWordWrap?WordWrap(text,instantiatedItem.FontSize, instantiatedItem.Location.width):text;
        instantiatedItem.transform.parent = ThisController().transform;

        instantiatedItem.Settle();

        return instantiatedItem;
    }

    /// <summary>
    /// Same as the Rect overload, with the image's pixel size as the unscaled button size.
    /// </summary>
    public static GraphicItem Button(Vector2 baseLocation, Texture2D image, GraphicItem.ButtonClickAction buttonClickAction, bool maintainAspectRatio = true, string clearTitle = "", Vector2 aspectOffset = new Vector2(),int imageDepth = 0, bool doSquishWhenClicked = true, AudioClip soundToPlayWhenClicked = null, bool playSoundOnClick = true, bool overrideNoSquish = false, bool buttonLock = true){
        Rect tempRect = new Rect(baseLocation.x, baseLocation.y, image.width, image.height);
        return FoilDraw.Button(tempRect,image,buttonClickAction,maintainAspectRatio,clearTitle,aspectOffset,imageDepth, doSquishWhenClicked, soundToPlayWhenClicked, playSoundOnClick, overrideNoSquish, buttonLock);
    }

    public static GraphicItem Button(Rect baseLocation, Texture2D image, GraphicItem.ButtonClickAction buttonClickAction, bool maintainAspectRatio = true, string clearTitle = "", Vector2 aspectOffset = new Vector2(),int imageDepth = 0, bool doSquishWhenClicked = true, AudioClip soundToPlayWhenClicked = null, bool playSoundOnClick = true, bool overrideNoSquish = false, bool buttonLock = true){
        
        GraphicItem instantiatedItem = ((GameObject)GameObject.Instantiate(FoilDraw.ThisController().GraphicItemPF)).GetComponent<GraphicItem>();
        
        baseLocation = AspectRatioRect(baseLocation,maintainAspectRatio, aspectOffset);
        
        instantiatedItem.ItemType = GraphicItemType.Button;
        instantiatedItem.Location = baseLocation;
        instantiatedItem.TextureToDraw = image;
        instantiatedItem.DoClickAction = buttonClickAction;
        instantiatedItem.MaintainAspectRatio = maintainAspectRatio;
        instantiatedItem.ClearTitle = clearTitle;
        instantiatedItem.ImageDepth = imageDepth;
        instantiatedItem.DoSquishWhenClicked = doSquishWhenClicked;
        // Squish and lock flags are only stored here; how they are used happens inside
        // GraphicItem.
        instantiatedItem.overrideNoSquish=overrideNoSquish;
        instantiatedItem.buttonLock = buttonLock;




        // When playSoundOnClick is false, SoundToPlayWhenClicked is left unassigned; when true and
        // no clip is given, the menu click sound from AssetController is used.
        if(playSoundOnClick){
            if(soundToPlayWhenClicked == null){
                soundToPlayWhenClicked = AssetController._Menu_ButtonClick;
            }
            instantiatedItem.SoundToPlayWhenClicked = soundToPlayWhenClicked;
        }
        
        instantiatedItem.transform.parent = ThisController().transform;

        instantiatedItem.Settle();

        return instantiatedItem;
    }

    public static GraphicItem Slider(Rect baseLocation, Texture2D sliderBackground = null, Texture2D sliderFill = null, Texture2D sliderThumb = null, string clearTitle = "", int minValue = 0, int maxValue = 100, int imageDepth = 0, int defaultValue = 50){
        
        // Sliders use the UIRequiringGraphicItemPF prefab instead of GraphicItemPF.
        GraphicItem instantiatedItem = ((GameObject)GameObject.Instantiate(FoilDraw.ThisController().UIRequiringGraphicItemPF)).GetComponent<GraphicItem>();
        
        // Always scales by the separate width and height factors with no offset, so a slider
        // stretches with the screen rather than keeping its shape.
        baseLocation = AspectRatioRect(baseLocation,false, new Vector2(0,0));

        instantiatedItem.ItemType = GraphicItemType.Slider;
        instantiatedItem.Location = baseLocation;
        // Any texture left null falls back to the audio-volume slider art in AssetController.
        if(sliderFill!=null){
            instantiatedItem.SliderFill = sliderFill;
        }else{
            instantiatedItem.SliderFill = AssetController.Img_AudioVolume_Color;
        }
        instantiatedItem.MinValue = minValue;
        instantiatedItem.MaxValue = maxValue;
        // defaultValue is stored as-is and is not clamped to the minValue..maxValue range here.
        instantiatedItem.CheckValue = defaultValue;
        instantiatedItem.SliderBackground = new GUIStyle();
        if(sliderBackground!=null){
            instantiatedItem.SliderBackground.normal.background = sliderBackground;
        }else{
            instantiatedItem.SliderBackground.normal.background = AssetController.Img_AudioVolume_BG;
        }
        instantiatedItem.SliderThumb = new GUIStyle();
        if(sliderThumb!=null){
            instantiatedItem.SliderThumb.normal.background = sliderThumb;
        }else{
            instantiatedItem.SliderThumb.normal.background =AssetController.Btn_AudioVolume_Knob;
        }
        // Hover and active states reuse the normal texture, so the thumb looks the same while
        // hovered or dragged.
        instantiatedItem.SliderThumb.hover.background = instantiatedItem.SliderThumb.normal.background;
        instantiatedItem.SliderThumb.active.background = instantiatedItem.SliderThumb.normal.background;
        // The left padding equals the thumb texture's width in pixels and is not screen-scaled.
        instantiatedItem.SliderThumb.padding.left = instantiatedItem.SliderThumb.normal.background.width;

        instantiatedItem.SliderBackground.stretchHeight = true;
        instantiatedItem.SliderBackground.stretchWidth = true;
        instantiatedItem.SliderThumb.stretchWidth = true;
        instantiatedItem.SliderThumb.stretchHeight = true;
        instantiatedItem.ImageDepth = imageDepth;
        instantiatedItem.ClearTitle = clearTitle;
        instantiatedItem.transform.parent = ThisController().transform;

        instantiatedItem.Settle();

        return instantiatedItem;
    }

    public static GraphicItem Box(Rect baseLocation, Color pixelColor, string clearTitle = "", int imageDepth = 0, bool maintainAspectRatio = true, Vector2 aspectOffset = new Vector2()){
        GraphicItem instantiatedItem = ((GameObject)GameObject.Instantiate(FoilDraw.ThisController().GraphicItemPF)).GetComponent<GraphicItem>();

        baseLocation = AspectRatioRect(baseLocation,maintainAspectRatio, aspectOffset);

        instantiatedItem.ItemType = GraphicItemType.Box;
        instantiatedItem.Location = baseLocation;
        instantiatedItem.MaintainAspectRatio = maintainAspectRatio;
        instantiatedItem.ClearTitle = clearTitle;
        instantiatedItem.ImageDepth = imageDepth;
        // Each Box makes its own new 1x1 texture through textureFromColor instead of reusing the
        // cached pixel textures.
        instantiatedItem.BoxImage = textureFromColor(pixelColor);
        instantiatedItem.transform.parent = ThisController().transform;

        instantiatedItem.Settle();

        return instantiatedItem;
    }
    /// <summary>
    /// topLeft and widthHeightRange mark out the area the item may be dragged in; imageWidthHeight
    /// is the size of the drawn image, scaled separately.
    /// </summary>
    public static GraphicItem Draggable(Vector2 topLeft, Vector2 widthHeightRange, Texture2D image, Vector2 imageWidthHeight, string clearTitle = "", int imageDepth = 0, bool maintainAspectRatio = true, Vector2 aspectOffset = new Vector2()){
        GraphicItem instantiatedItem = ((GameObject)GameObject.Instantiate(FoilDraw.ThisController().GraphicItemPF)).GetComponent<GraphicItem>();
        
        Rect aspectRange = AspectRatioRect(new Rect(topLeft.x, topLeft.y, widthHeightRange.x,widthHeightRange.y),maintainAspectRatio, aspectOffset);
        instantiatedItem.ItemType = GraphicItemType.Draggable;
        instantiatedItem.topLeft = new Vector2(aspectRange.x, aspectRange.y);
        instantiatedItem.widthHeightRange = new Vector2(aspectRange.width, aspectRange.height);
        // The resting spot is half the scaled area's width and height; a 200x100 scaled area gives
        // (100, 50).
        instantiatedItem.restingSpot = new Vector2(aspectRange.width/2, aspectRange.height/2);

        // Scaled from origin 0,0 with no offset, so only the resulting width and height are used.
        Rect aspectImage = AspectRatioRect(new Rect(0, 0, imageWidthHeight.x,imageWidthHeight.y),maintainAspectRatio);
        instantiatedItem.TextureToDraw = image;
        instantiatedItem.imageWidthHeight = new Vector2(aspectImage.width, aspectImage.height);
        instantiatedItem.MaintainAspectRatio = maintainAspectRatio;
        instantiatedItem.ClearTitle = clearTitle;
        instantiatedItem.ImageDepth = imageDepth;
        // The held position starts at the resting spot.
        instantiatedItem.heldSpot = instantiatedItem.restingSpot;
        instantiatedItem.transform.parent = ThisController().transform;

        instantiatedItem.Settle();

        return instantiatedItem;
    }

    /// <summary>
    /// Position is scaled per axis, then the offset is added scaled by aspectPercentage, then the
    /// size is scaled. On a 2048x768 screen (factors 2, 1 and aspect 1), Rect(100,50,200,100) with
    /// offset (10,0) becomes (210,50,200,100) when keeping aspect, or (210,50,400,100) when not.
    /// </summary>
    public static Rect AspectRatioRect(Rect toTransform, bool maintainAspectRatio = true, Vector2 aspectOffset = new Vector2()){

        toTransform.x *= FoilDraw.widthPercentage;
        toTransform.y *= FoilDraw.heightPercentage;

        toTransform.x += aspectOffset.x * FoilDraw.aspectPercentage;
        toTransform.y += aspectOffset.y * FoilDraw.aspectPercentage;

        toTransform.width *= maintainAspectRatio? FoilDraw.aspectPercentage : FoilDraw.widthPercentage;
        toTransform.height *= maintainAspectRatio? FoilDraw.aspectPercentage : FoilDraw.heightPercentage;

        return toTransform;
    }

    /// <summary>
    /// Gives the same result as AspectRatioRect with maintainAspectRatio true.
    /// </summary>
    public static Rect PartialAspectOffset(Rect basis, Vector2 aspectOffset){
        basis.x *= FoilDraw.widthPercentage;
        basis.y *= FoilDraw.heightPercentage;
        
        basis.x += aspectOffset.x * FoilDraw.aspectPercentage;
       basis.y += aspectOffset.y * FoilDraw.aspectPercentage;
       
        basis.width = basis.width * FoilDraw.aspectPercentage;
        basis.height = basis.height * FoilDraw.aspectPercentage;
        
        return basis;
    }

    /// <summary>
    /// A non-empty onlyClear takes precedence: only items whose ClearTitle contains it are
    /// destroyed. Otherwise a non-empty avoidClearing keeps the items containing it and destroys
    /// the rest. When both are empty, every item is destroyed and an empty list is returned. The
    /// input list is not modified, and the returned list is in reverse order because the loop runs
    /// backwards.
    /// </summary>
    public static List<GraphicItem> ClearDraws(List<GraphicItem> toClear, string avoidClearing = "", string onlyClear = ""){
        List<GraphicItem> stillRequired = new List<GraphicItem>();
        for(int i = toClear.Count - 1; i >= 0; i--){
            if(onlyClear != string.Empty){
                if(toClear[i].ClearTitle.Contains(onlyClear)){
                    GameObject.Destroy(toClear[i].gameObject);
                }else{
                    stillRequired.Add(toClear[i]);
                }
            }else if(avoidClearing != string.Empty){
                if(toClear[i].ClearTitle.Contains(avoidClearing)){
                    stillRequired.Add(toClear[i]);
                }else{
                    GameObject.Destroy(toClear[i].gameObject);
                }
            }else{
                GameObject.Destroy(toClear[i].gameObject);
            }
        }
        return stillRequired;
    }

    /// <summary>
    /// Builds a 1x1 texture of one colour; Repeat wrap lets it tile when drawn stretched, and Apply
    /// uploads the pixel so it shows when drawn. Every call allocates a new texture.
    /// </summary>
    public static Texture2D textureFromColor(Color toStyle){
        Texture2D styleTex = new Texture2D(1,1);
        styleTex.SetPixel(0, 0, toStyle);
        styleTex.wrapMode = TextureWrapMode.Repeat;
        styleTex.Apply();
        return styleTex;
    }

    /// <summary>
    /// Estimates characters per line as width divided by half the font size: width 200 at size 20
    /// gives 20. Each line breaks at the last space at or before that index, or exactly at it if
    /// none is found. The space stays at the start of the next line. With a threshold of 8, "hello
    /// world foo" becomes "hello", " world" and " foo" joined by newlines.
    /// </summary>
    public static string WordWrap(string toWrap, int fontSize, float width){
        string wrappedOne = toWrap;
        string wrappedFull = string.Empty;
        string addWrapBlank = string.Empty;
        int lineWrapThreshold = Mathf.FloorToInt (width / (fontSize/2f));
        
        while (wrappedOne.Length > 0) {
            int wrapIndex = lineWrapThreshold;
            
            //Check if last wrap
            if (wrapIndex >= wrappedOne.Length) {
                wrappedFull = wrappedFull + addWrapBlank + wrappedOne;
                break;
            }
            
            //Count back from lineWrapThreshold for a space
            for (; wrapIndex > 0 && wrappedOne[wrapIndex] != ' '; wrapIndex--) {}
            
            //Never found a space, just force a break.
            if (wrapIndex == 0) {
                wrapIndex = lineWrapThreshold;
            }
            
            //Split
            string lineOne = wrappedOne.Substring (0, wrapIndex);
            wrappedFull = wrappedFull + addWrapBlank + lineOne; 
            
            //Process the sudo line
            wrappedOne = wrappedOne.Remove (0, wrapIndex);
            // The separator stays empty for the first line so the result does not start with a
            // newline.
            addWrapBlank = "\n";
        }
        
        return wrappedFull;
    }
}
