/*
 * Drives one on-screen element whose fields FoilDraw fills before calling Settle. Settle names the
 * object, copies FoilDraw's outgoing font into a private label style, and clamps a slider's value.
 * Each frame, Update reads InputHandler for buttons and draggables only, keeping a press in
 * PressDown or a drag position in heldSpot. OnGUI then draws the element by its ItemType at GUI
 * depth ImageDepth, and a button fires its click action on the frame its press is released.
 */
using UnityEngine;

// An item that FoilDraw makes: a texture, label, box, button, slider or draggable, drawn in OnGUI at its Location and ImageDepth.
public class GraphicItem : MonoBehaviour {
	public delegate void ButtonClickAction();

	public GraphicItemType ItemType;
	public Rect Location;
	public Texture2D TextureToDraw;
	public bool MaintainAspectRatio;
	public string ClearTitle = string.Empty;
	/// <summary>
	/// Goes to GUI.depth; Unity draws lower depths on top of higher ones.
	/// </summary>
	public int ImageDepth;

	// label
	public string Text = string.Empty;
	public int FontSize;
	public Color FontColor = Color.white;
	public TextAnchor Alignment = TextAnchor.MiddleCenter;
	public bool Outline;
	public Font UseFont;
	[HideInInspector]
	public float CalculationNumber;	// the number that the label last showed

	// box
	public Texture2D BoxImage;

	// button
	public ButtonClickAction DoClickAction;
	public bool DoSquishWhenClicked;
	public AudioClip SoundToPlayWhenClicked;
	public bool overrideNoSquish;
	public bool buttonLock;
	public ButtonDetectionType buttonDetectionType = ButtonDetectionType.AABB;
	public float buttonDetectionOpacityThreshold = 0.5f;
	[HideInInspector]
	public bool PressDown;

	// slider
	public Texture2D SliderFill;
	public GUIStyle SliderBackground;
	public GUIStyle SliderThumb;
	public int MinValue;
	public int MaxValue = 100;
	public int CheckValue;

	// draggable
	public Vector2 topLeft;
	public Vector2 widthHeightRange;
	public Vector2 restingSpot;
	public Vector2 imageWidthHeight;
	public Vector2 heldSpot;

	private const float squishScale = 0.9f;
	private const float outlineWidth = 1f;
	private GUIStyle labelStyle;
	private GUIStyle boxStyle;

	// called by FoilDraw once it has set the item's fields
	public void Settle() {
		// Names the object after its type and title, for example "Button Quit".
		gameObject.name = ItemType.ToString() + " " + ClearTitle;
		// Copying the style keeps DrawLabel's font, size and colour changes off FoilDraw's shared
		// style.
		labelStyle = new GUIStyle(FoilDraw.ThisController().outgoingFont);
		boxStyle = new GUIStyle();
		float shown;
		// When Text is not a number, CalculationNumber keeps its old value.
		if(float.TryParse(Text, out shown))
			CalculationNumber = shown;
		if(ItemType == GraphicItemType.Slider)
			CheckValue = Mathf.Clamp(CheckValue, MinValue, MaxValue);
	}

	void Update() {
		if(ItemType == GraphicItemType.Button)
			HandleButton();
		else if(ItemType == GraphicItemType.Draggable)
			HandleDrag();
	}

	void HandleButton() {
		// while FoilDraw can't squish (a confirm box is up), only the buttons that override it answer
		if(!FoilDraw.CanSquish && !overrideNoSquish){
			PressDown = false;
			return;
		}
		InputHandler input = InputHandler.ThisController();
		// A click needs a press first: a release with no earlier press does nothing, and moving
		// the pointer off the button cancels the press.
		if(input.IsButtonEventActive(this, buttonDetectionType, ButtonEvent.Pressed)){
			PressDown = true;
		}else if(PressDown && input.IsButtonEventActive(this, buttonDetectionType, ButtonEvent.Released)){
			PressDown = false;
			SoundTool.PlaySound(SoundToPlayWhenClicked);
			if(DoClickAction != null)
				DoClickAction();
			// Returning here skips the lock below, so a button is never locked on the frame it
			// fires.
			return;
		}else if(PressDown && !input.IsTouchInside(this, buttonDetectionType)){
			PressDown = false;
		}
		if(PressDown && buttonLock){
			InputHandler.ButtonLocker(this, true);
			InputHandler.isAtLeast1ButtonHeldDown = true;
		}
	}

	void HandleDrag() {
		InputHandler input = InputHandler.ThisController();
		Rect range = new Rect(topLeft.x, topLeft.y, widthHeightRange.x, widthHeightRange.y);
		// With no pointer down, the drag ends and the image goes back to its resting spot.
		if(input.inputPoint.Count == 0){
			PressDown = false;
			heldSpot = restingSpot;
		}else if(PressDown || InputHandler.NewPointerInside(range)){
			PressDown = true;
			Vector2 pointer = input.AverageTouch() - topLeft;
			heldSpot = new Vector2(Mathf.Clamp(pointer.x, 0, range.width), Mathf.Clamp(pointer.y, 0, range.height));
		}
	}

	void OnGUI() {
		GUI.depth = ImageDepth;
		switch(ItemType){
		case GraphicItemType.Texture2D:
			GUI.DrawTexture(Location, TextureToDraw);
			break;
		case GraphicItemType.Button:
			GUI.DrawTexture(PressDown && DoSquishWhenClicked ? Squished(Location) : Location, TextureToDraw);
			break;
		case GraphicItemType.Box:
			boxStyle.normal.background = BoxImage;
			GUI.Box(Location, GUIContent.none, boxStyle);
			break;
		case GraphicItemType.Label:
			DrawLabel();
			break;
		case GraphicItemType.Slider:
			// The fill is the value's fraction of the range. Min 0, Max 100 and value 25 give a
			// quarter-width fill.
			float filled = (CheckValue - MinValue) / (float)(MaxValue - MinValue);
			GUI.DrawTexture(new Rect(Location.x, Location.y, Location.width * filled, Location.height), SliderFill);
			// The slider returns a float that is rounded to an int each frame, so CheckValue stays
			// a whole number.
			CheckValue = Mathf.RoundToInt(GUI.HorizontalSlider(Location, CheckValue, MinValue, MaxValue, SliderBackground, SliderThumb));
			break;
		case GraphicItemType.Draggable:
			Vector2 center = topLeft + heldSpot;
			// The image is centred on the held spot.
			GUI.DrawTexture(new Rect(center.x - imageWidthHeight.x / 2, center.y - imageWidthHeight.y / 2, imageWidthHeight.x, imageWidthHeight.y), TextureToDraw);
			break;
		}
	}

	void DrawLabel() {
		labelStyle.font = UseFont;
		labelStyle.fontSize = FontSize;
		labelStyle.alignment = Alignment;
		if(Outline){
			labelStyle.normal.textColor = Color.black;
			for(int i = 0; i < 4; i++){
				// The four passes use offsets (-1,0), (1,0), (0,-1) and (0,1) times outlineWidth,
				// drawing black copies around the text.
				Vector2 offset = new Vector2(i < 2 ? (i * 2 - 1) * outlineWidth : 0, i >= 2 ? (i * 2 - 5) * outlineWidth : 0);
				GUI.Label(new Rect(Location.x + offset.x, Location.y + offset.y, Location.width, Location.height), Text, labelStyle);
			}
		}
		// The coloured text is drawn last, so it sits over its black outline.
		labelStyle.normal.textColor = FontColor;
		GUI.Label(Location, Text, labelStyle);
	}

	static Rect Squished(Rect rect) {
		// Shrinks the rect to 90% about its centre. For example, 100x50 at (0,0) becomes 90x45 at
		// (5,2.5).
		float width = rect.width * squishScale;
		float height = rect.height * squishScale;
		return new Rect(rect.x + (rect.width - width) / 2, rect.y + (rect.height - height) / 2, width, height);
	}
}
