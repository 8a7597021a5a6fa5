/*
 * Lazily instantiates one hub from a Resources prefab and exposes its inspector-assigned troop
 * data list and two prefab references as static properties. Reading any of these properties
 * creates the hub on first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class TroopDataHub : MonoBehaviour
{
	public List<TroopData> TroopDataDrops;
	public GameObject BonusGem;
	public GameObject Wight;

	private static TroopDataHub _thisController = null;

	public static TroopDataHub ThisController()
	{
		if (_thisController == null)
		{
			_thisController = ((GameObject)Instantiate(Resources.Load("BattleRecruits/TroopDataHub", typeof(GameObject)))).GetComponent<TroopDataHub>();
		}

		return _thisController;
	}

	public static List<TroopData> TroopDataInfo
	{
		get
		{
			return ThisController().TroopDataDrops;
		}
	}

	public static GameObject BonusGemInfo
	{
		get
		{
			return ThisController().BonusGem;
		}
	}

	public static GameObject WightInfo
	{
		get
		{
			return ThisController().Wight;
		}
	}
}
