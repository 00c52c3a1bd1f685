/*
 * Builds the city layout when the scene starts and exposes editor context-menu tools for the
 * building hierarchy. Awake registers with SceneMgr and destroys previously spawned prefabs. It
 * then fills each slot under "building" with a random prefab named in Config/buildingArea and adds
 * a street-lamp prefab. Next it configures physics on collider objects whose names start with a
 * level digit, and passes every transform to BuildingPool. GetCreatePosition hands out spawn
 * points without repeats. OffShadowCast works on the buildings that SetBuildingAttribute
 * collected.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using BlackHole;
using KEngine;

public class SceneTools : MonoBehaviour
{
	public Transform Building;
	public Transform SphereBoundary;
	public Transform CreatePlayerPosition;
	public string TagName = "building";
	public List<Transform> BuildingAreaList = new List<Transform>();

	private List<Transform> _createPositions = new List<Transform>();
	private List<Transform> _buildBuffer = new List<Transform>();
	private BaseBuilding tmpBuilding;

	void Awake()
	{
		UnitySingleton<SceneMgr>.Instance.SceneTools = this;
		// DestroyImmediate also works in edit mode, so the same method serves the context menu.
		ClearBuildings();
		LoadBuildings();
		SetBuildingAttribute();

		// Gathered after loading so the newly spawned prefabs reach the pool.
		Transform[] allTransform = gameObject.GetComponentsInChildren<Transform>();
		BuildingPool.InitPool(allTransform);
	}

	[ContextMenu("Load Buildings")]
	public void LoadBuildings()
	{
		_createPositions.Clear();
		BuildingAreaList.Clear();
		CreatePlayerPosition = UnityEngineExtend.GetChildByName(transform, "CreatePlayerPosition");
		// Each direct child becomes one spawn point, and the list is rebuilt on every load.
		for (int i = 0; i < CreatePlayerPosition.childCount; i++)
		{
			_createPositions.Add(CreatePlayerPosition.GetChild(i));
		}

		//获取建筑父节点
		Building = transform.Find("building");
		//获取球体边界
		SphereBoundary = transform.Find("SphereBoundary");

		// With no "building" child, no prefabs or street lamp are spawned.
		if (Building == null)
		{
			return;
		}

		List<Transform> list = new List<Transform>();
		list.AddRange( Building.GetComponentsInChildren<Transform>() );
		// GetComponentsInChildren includes the parent and descendants at any depth. Removing the
		// parent leaves every descendant as a slot.
		list.Remove( Building );

		List<string> areaList = new List<string>();
		// One area name per line; empty lines are dropped. Any trailing '\r' is kept here, which
		// is why only the prefab path is trimmed.
		areaList.AddRange(Resources.Load<TextAsset>( "Config/buildingArea" ).text.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries));

		// There must be at least as many names as slots, since each slot consumes one name and an
		// empty list makes the index throw.
		LoadBuilding(list, areaList);

		//街道挡板

		BuildingAreaList.Add(UnityEngineExtend.CreateLocalChild(gameObject, Resources.Load<GameObject>("Prefabs/Buildings/Streetlamp")).transform);
	}

	//获得人物位置
	public Transform GetCreatePosition(Vector3 position)
	{
		// Moving the parent carries all its spawn-point children with it.
		CreatePlayerPosition.position = position;
		// Random.Range with ints excludes the maximum. Each point is removed once used, so after
		// all are taken the next call throws. The ±1 jitter in x and z is applied to the returned
		// transform itself.
		int index = Random.Range(0, _createPositions.Count);
		Transform e = _createPositions[index];
		_createPositions.Remove(e);
		e.position += new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
		return e;
	}

	[ContextMenu("Clear Buildings")]
	public void ClearBuildings()
	{
		foreach (var item in BuildingAreaList)
		{
			DestroyImmediate(item.gameObject);
		}

		BuildingAreaList.Clear();
	}

	[ContextMenu("Clear All Rigidbody")]
	public void ClearAllRigidbody()
	{
		Transform[] allTransform = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform t in allTransform)
		{
			if (t.GetComponent<BoxCollider>() != null)
			{
				Rigidbody rig = t.GetComponent<Rigidbody>();
				if (rig != null)
				{
					DestroyImmediate(rig);
				}

				BaseBuilding building = t.GetComponent<BaseBuilding>();
				if (building != null)
				{
					DestroyImmediate(building);
				}
			}
		}
	}

	[ContextMenu("Set Building Attribute")]
	public void SetBuildingAttribute()
	{
		Transform[] allTransform = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform t in allTransform)
		{
			// The first character of the name sets the level. A name starting with "3" gives mass
			// 3 and drag 3. Digits 1 to 6 and 8 qualify; 7 and 9 do not.
			string level = t.name.Substring(0, 1);
			if (t.GetComponent<BoxCollider>() == null)
			{
				continue;
			}
			if (level == "1" || level == "2" || level == "3" || level == "4" || level == "5" || level == "6" ||
				level == "8")
			{
				// Components are added only when missing, so repeated runs do not stack them.
				if (t.GetComponent<BaseBuilding>() == null)
				{
					t.gameObject.AddComponent<BaseBuilding>();
				}
				_buildBuffer.Add(t);
				Rigidbody rig = t.GetComponent<Rigidbody>();
				if (rig == null)
				{
					rig = t.gameObject.AddComponent<Rigidbody>();
				}
				t.gameObject.layer = LayerMgr.Building;
				t.tag = "building";
				rig.mass = int.Parse(level);
				// Kinematic, so physics does not move the building until something clears this
				// flag.
				rig.isKinematic = true;
				rig.drag = rig.mass;
			}
		}
	}

	public void OffShadowCast(int level = -1)
	{
		foreach (var item in _buildBuffer)
		{
			// Destroyed entries compare equal to null in Unity and are skipped.
			if (item == null)
			{
				continue;
			}
			tmpBuilding = item.GetComponent<BaseBuilding>();
			if (tmpBuilding != null)
			{
				// A level of 0 or below, including the default -1, disables shadows on every
				// building. Level 10 or more affects buildings up to level 3, and 15 or more up to
				// level 5. For example, at level 12 a level-2 building loses its shadow but a
				// level-4 one keeps it. Shadows are never switched back on here.
				if ((tmpBuilding.Level <= 3 && level >= 10) || (tmpBuilding.Level <= 5 && level >= 15) || level <= 0)
				{
					if (item.gameObject.GetComponent<MeshRenderer>() != null)
					{
						item.gameObject.GetComponent<MeshRenderer>().shadowCastingMode =
							UnityEngine.Rendering.ShadowCastingMode.Off;
					}
				}
			}
		}
	}

	private void LoadBuilding(List<Transform> list, List<string> areaList)
	{
		for (int i = 0; i < list.Count; i++)
		{
			// Names are drawn at random without replacement. The slot is renamed to the raw name.
			int a = Random.Range(0, areaList.Count);
			string item = areaList[a];
			areaList.Remove(item);
			var parent = list[i];
			parent.name = item;
			var prefab = Resources.Load<GameObject>("Prefabs/Buildings/" + item.Trim());
			if (prefab != null)
			{
				var buildGo = UnityEngineExtend.CreateLocalChild(parent.gameObject, prefab);
				BuildingAreaList.Add(buildGo.transform);

			}
			else
			{
				// A missing prefab is logged, and the slot keeps its new name but stays empty.
				Log.Error("prefab is null... Prefabs/Buildings/" + item);
			}
		}
	}

	[ContextMenu("Set Tag Name")]
	public void SetTagName()
	{
		Transform[] allTransform = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform t in allTransform)
		{
			string level = t.name.Substring(0, 1);
			// Unlike SetBuildingAttribute, this needs no collider and skips level 8.
			if (level == "1" || level == "2" || level == "3" || level == "4" || level == "5" || level == "6")
			{
				t.gameObject.tag = TagName;
			}
		}
	}

	[ContextMenu("Add Rigidbody And BaseBuilding Script To Building")]
	public void AddRigidbodyToBuilding()
	{
		Transform[] allTransform = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform t in allTransform)
		{
			string level = t.name.Substring(0, 1);
			if (level == "1" || level == "2" || level == "3" || level == "4" || level == "5" || level == "6")
			{
				// Rigidbodies added here keep Unity defaults. Mass, drag and kinematic are set
				// only by SetBuildingAttribute.
				if (t.GetComponent<BoxCollider>() != null)
				{
					t.gameObject.tag = TagName;
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb == null)
					{
						t.gameObject.AddComponent<Rigidbody>();
					}
					BaseBuilding building = t.gameObject.GetComponent<BaseBuilding>();
					if (building == null)
					{
						t.gameObject.AddComponent<BaseBuilding>();
					}
				}
			}
		}
	}

	[ContextMenu("Clear Rigidbody By Tag Name")]
	public void ClearRigidbodyByTagName()
	{
		Transform[] allTransform = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform t in allTransform)
		{
			// Only the Rigidbody is removed; any BaseBuilding component stays.
			if (t.gameObject.tag == TagName)
			{
				Rigidbody rig = t.GetComponent<Rigidbody>();
				if (rig != null)
				{
					DestroyImmediate(rig);
				}
			}
		}
	}

}
