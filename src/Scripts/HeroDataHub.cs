/*
 * Instantiates the HeroDataHub prefab from Resources on first request and exposes its
 * HeroDataDrops list through the static HeroDataInfo property.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroDataHub : MonoBehaviour {
    public List<HeroData> HeroDataDrops;

    private static HeroDataHub _thisController = null;
    public static HeroDataHub ThisController(){
        if(_thisController == null){
            _thisController = ((GameObject)GameObject.Instantiate(Resources.Load("BattleRecruits/HeroDataHub", typeof(GameObject)))).GetComponent<HeroDataHub>();
        }
        return _thisController;
    }
    public static List<HeroData> HeroDataInfo{
        get{
            return ThisController().HeroDataDrops;
        }
    }
}
