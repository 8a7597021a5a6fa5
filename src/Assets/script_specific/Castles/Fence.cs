/*
 * Picks a texture and a scale for a fence from per-level lists indexed by Strength. When Strength
 * is past the end of a list, the last entry is used instead, and an empty list leaves the existing
 * texture or scale unchanged. FitScaling runs at Start and reads Strength at that moment, so
 * Strength has to be set before Start, or FitScaling called again after Strength changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fence : MonoBehaviour
{
	public List<Texture2D> MainLevelTextures;
	public List<float> ScalesPerLevel;
	[HideInInspector]
	public int Strength;
	
	public bool ZScales = true;
	public bool YScales = true;
	public bool XScales = false;
    
	public void Start ()
	{
	    FitScaling();
	}
    
	public void FitScaling()
	{
	    MeshRenderer[] shapeRends = GetComponentsInChildren<MeshRenderer>();
	    foreach (MeshRenderer rend in shapeRends)
	    {
		    // Renderers with "Shadow" in their name keep their own texture.
		    if (!rend.gameObject.name.Contains("Shadow"))
		    {
		    	if (MainLevelTextures.Count > Strength)
			   	{
			    	rend.material.mainTexture = MainLevelTextures[Strength];
		    	}              
		    	else if (MainLevelTextures.Count > 0)
		    	{
		        	rend.material.mainTexture = MainLevelTextures[MainLevelTextures.Count - 1];
		    	}
		    	else
		    	{
		    	}
		    }
		
		    if (ScalesPerLevel.Count > Strength)
		    {
	            // Scale entries are percentages: an entry of 150 gives 1.5 on each enabled axis
	            // and 1 on the others.
	            transform.GetChild(0).localScale = new Vector3(XScales ? (ScalesPerLevel[Strength] / 100f) : 1f, YScales ? (ScalesPerLevel[Strength] / 100f) : 1f, ZScales ? (ScalesPerLevel[Strength] / 100f) : 1f);
		    }              
		    else if (ScalesPerLevel.Count > 0)
		    {
	            transform.GetChild(0).localScale = new Vector3(XScales ? (ScalesPerLevel[ScalesPerLevel.Count - 1] / 100f) : 1f, YScales ? (ScalesPerLevel[ScalesPerLevel.Count - 1] / 100f) : 1f, ZScales ? (ScalesPerLevel[ScalesPerLevel.Count - 1] / 100f) : 1f);
		    }
		    else
		    {
		    } //use default scaling
	    }
	}
}
