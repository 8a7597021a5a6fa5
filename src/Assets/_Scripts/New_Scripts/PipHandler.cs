using UnityEngine;

public class PipHandler : MonoBehaviour
{
    public static Transform following = null;
    bool stayActive, disabled, hardDisable;
    Camera pipCam;
    GUIStyle pixelStyle;
    public static float pullOutAmount;//public getter -- used to shift UI elements
    float pullOutSpeed = 8f, pullDownSpeed = 12f, pullOutMax = 14f; //how fast the UI should pull out and in
 
    void Awake()
    {
        pipCam = GetComponent<Camera>();
        Texture2D pix = new Texture2D(1, 1);
        pix.SetPixel(0, 0, Color.yellow);
        pix.wrapMode = TextureWrapMode.Repeat;
        pix.Apply();
        pixelStyle = new GUIStyle();
        pixelStyle.normal.background = pix;

        pipCam.enabled = false; //we'll defay rendering until first use

        pullOutMax = Mathf.Min(pullOutMax, ResMaster.MaxResPullout);
    }
    Vector3 lastFollow = Vector3.zero;
	// Update is called once per frame
	void Update ()
    {
        if (MainGameController.GameState == MainGameState.VictoryPan)
        {
            hardDisable = true;
        }
	    //Mange whether it is active or not, putting code to keep between 0-1 in a separate function
        if ((MainGameController.Controller && MainGameController.Controller.fightingEggs != null && MainGameController.Controller.fightingEggs.Count == 0) || disabled)//disable on game over
        {
            stayActive = false;
            if (MainGameController.Controller.fightingEggs.Count == 0)//start up the music again after restart if we were forced to stop
            {
                SoundTool.PlayMusic(AssetController.Menu_Mellow_Loop1, true);
                disabled = false;
            }
        }
        else //else see whether we need to keep it up
        {
            //the codification here doesn't really work out but its easy to think about I guess

            //If we aren't engaged in battle we still remain active until the next time there is,
            //and until there is take the one that is closest to us.
			
            if (!stayActive && HeroScript.CurrentHero.someLeft)
            {
                //setup the music change
                SoundTool.PlayMusic(AssetController.Filo_Boss_Level, true);
            }
            if (!stayActive && !HeroScript.CurrentHero.someLeft)
            {
                //setup the music change
                SoundTool.PlayMusic(AssetController.Filo_Boss_Level, true);
                stayActive = true;
            }
            //only set if not already defined for free following
            if (!following && stayActive)
            {
                following = MainGameController.Controller.fightingEggs[0].transform;
                PlaceBehind();
            }
            if (stayActive)//don't try to update its place of the camera ain't comin'
            {
                transform.position = Vector3.MoveTowards(transform.position, followSpot(), Time.deltaTime * 5f);
				transform.LookAt(following.transform.position);
            }
        }
        ManagePulloutSpeed();
	}
	void ManagePulloutSpeed()//private
	{
		if (stayActive && MainGameController.GameState != MainGameState.VictoryPan && MainGameController.GameState != MainGameState.VictoryScreen &&
                                MainGameController.GameState != MainGameState.DefeatPan && MainGameController.GameState != MainGameState.SaveMeIntro && SaveContainer.ZoomOnAttack)
		{
			pullOutAmount = Mathf.MoveTowards(pullOutAmount, pullOutMax, Time.deltaTime * pullOutSpeed);
		}
		else
		{
			pullOutAmount = Mathf.MoveTowards(pullOutAmount, 0, Time.deltaTime * pullDownSpeed);
		}
	}
    void OnGUI()
    {
        if (stayActive && MainGameController.GameState != MainGameState.VictoryScreen && hardDisable==false)
        {
            GUI.depth = -101;
            GUI.Box(new Rect(Screen.width * .78f - 5, Screen.height * .02f - 5, Screen.width * .2f + 10, Screen.height * .2f + 10), GUIContent.none, pixelStyle);
            GUI.depth = -100;
            if (GUI.Button(new Rect(Screen.width * .78f, Screen.height * .02f, Screen.width * .2f, Screen.height * .2f), GUIContent.none))
            {
                disabled = true;
            }
            pipCam.Render();
        }
    }

    void PlaceBehind()
    {
        //place it in a sensible place
        transform.position = followSpot();
    }
    Vector3 followSpot()
    {
        lastFollow = following.transform.position - following.transform.rotation * Vector3.forward * 3 + Vector3.up * 3;
        return lastFollow;
    }
}
