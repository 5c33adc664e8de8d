/*
 * Owns the game's weapons and routes the per-frame update to the one the tools field selects.
 * InitWeapons must run before resetWeapons or updateWeapons, since it creates and caches the fire,
 * punch, grenade and drill weapons aimed at the given target, plus a Ball weapon. The bool from
 * updateWeapons is whatever the selected weapon reports.
 */
using UnityEngine;

public class Weapons : MonoBehaviour {

	//weapons objects
	public GameObject fireWeaponObject;
	public GameObject grenadeWeaponObject;
	public GameObject drillWeaponObject;
	public GameObject resinRopeObject;
	public GameObject ballWeaponObject;
	public GameObject friendPhotoObject;
	public GUIStyle[] friendPhotoStyles;

	//enums
	public ToolEnums tools;
	public enum ToolEnums{
		NONE,
		DRAG,
		PUNCH,
		BURN,
		GRENADE,
		DRILL,
		RESINROPE,
		BALL,
		FRIENDPHOTO,
	}

	//lists
	private FireWeapon _fireWeapon;
	private PunchWeapon _punchWeapon;
	private GrenadeWeapon _grenadeWeapon;
	private DrillWeapon _drillWeapon;
	private Ball _ballWeapon;

	public void InitWeapons(Transform obj){
		_fireWeapon = FireWeapon.CreateFireWeapon(fireWeaponObject, obj, this.gameObject);
		_punchWeapon = PunchWeapon.CreatePunchWeapon(obj, this.gameObject);
		_grenadeWeapon = GrenadeWeapon.CreateGrenadeWeapon(grenadeWeaponObject, obj, this.gameObject);
		_drillWeapon = DrillWeapon.CreateDrillWeapon(drillWeaponObject, obj);
		_ballWeapon = Ball.CreateBallWeapon(ballWeaponObject, obj, 12);
	}

	/// <summary>
	/// Removes spawned fires and balls and switches the selected tool back to DRAG.
	/// </summary>
	public void resetWeapons(){
		_fireWeapon.removeFires();
		_ballWeapon.destroyBalls();
		tools = ToolEnums.DRAG;
	}

	/// <summary>
	/// NONE, DRAG, RESINROPE and FRIENDPHOTO have no branch here, so with those selected this
	/// returns false and no weapon is updated.
	/// </summary>
	public bool updateWeapons(){
		if(tools == ToolEnums.PUNCH){
			return _punchWeapon.updatePunchWeapon();
		}else if(tools == ToolEnums.BURN){
			return _fireWeapon.updateFireWeapon();
		}else if(tools == ToolEnums.GRENADE){
			return _grenadeWeapon.updateGrenadeWeapon();
		}else if(tools == ToolEnums.DRILL){
			return _drillWeapon.UpdateDrillWeapon();
		}else if(tools == ToolEnums.BALL){
			return _ballWeapon.updateBalls();
		}
		return false;
	}
}
