using KEngine;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// The scene side of the game: the camera rig, kept across scene loads, and the holes of a match,
    /// laid out on "GameStart" and cleared each time the menu shows.
    /// </summary>
    public class SceneMgr : UnitySingleton<SceneMgr>
    {
        public BasePlayer Player;
        public FollowCamera FollowCamera;
        public SceneTools SceneTools;
        public int lastRank;
        private Light _light;

        public void Init()
        {
            var rig = Instantiate(Resources.Load<GameObject>("Prefabs/FollowCamera"));
            DontDestroyOnLoad(rig);
            FollowCamera = rig.GetComponent<FollowCamera>();
            _light = rig.GetComponentInChildren<Light>();
            FollowCamera.DefaultSetting();
            EventControl.AddListener<int>(this, "GameStart", OnGameStart);
            EventControl.AddListener<int>(this, "HoleUp", FollowCamera.ChangeDistance);
        }

        public void ResetScene()
        {
            foreach (var player in PlayerPool.Players)
            {
                if (player != null) Destroy(player.gameObject);
            }
            PlayerPool.Players.Clear();
            Player = null;
            FollowCamera.TrPlayer = null;
            FollowCamera.DefaultSetting();
        }

        public void ActiveLight(bool state)
        {
            _light.enabled = state;
        }

        /// <summary>
        /// Keeps a point inside the map: the square of BoundaryDistance in City, the circle of
        /// SphereBoundary around the scene's SphereBoundary object in Haidao.
        /// </summary>
        public Vector3 ClampInMap(Vector3 point)
        {
            Transform sphere = SceneTools != null ? SceneTools.SphereBoundary : null;
            if (sphere == null)
            {
                float b = CommonData.BoundaryDistance;
                return new Vector3(Mathf.Clamp(point.x, -b, b), point.y, Mathf.Clamp(point.z, -b, b));
            }
            Vector3 offset = new Vector3(point.x - sphere.position.x, 0, point.z - sphere.position.z);
            if (offset.magnitude <= CommonData.SphereBoundary) return point;
            offset = offset.normalized * CommonData.SphereBoundary;
            return new Vector3(sphere.position.x + offset.x, point.y, sphere.position.z + offset.z);
        }

        /// <summary>The player's hole and six rivals, each on its own spawn slot; the camera follows the player.</summary>
        private void OnGameStart(int value)
        {
            var prefab = Resources.Load<GameObject>("Prefabs/Hole");
            var user = HoleDataMgr.UserData;
            var names = ConfigMgr.Lines("RobotName");
            Player = CreateHole<PlayerHole>(prefab, "Player", user.UserName, user.Level, user.CurSkin, LayerMgr.Player);
            for (int i = 0; i < 6; i++)
            {
                string robotName = names[Random.Range(0, names.Count)];
                names.Remove(robotName);
                CreateHole<RobotHole>(prefab, "Robot" + i, robotName, Random.Range(1, user.Level + 3), Random.Range(0, ConfigMgr.SkinConfig.Count), LayerMgr.Robot);
            }
            FollowCamera.TrPlayer = Player.transform;
            FollowCamera.PlaySetting();
        }

        private T CreateHole<T>(GameObject prefab, string objectName, string playerName, int level, int skin, int layer) where T : BasePlayer
        {
            var go = Instantiate(prefab);
            go.name = objectName;
            go.transform.position = SceneTools.GetCreatePosition(SceneTools.CreatePlayerPosition.position).position;
            var hole = go.AddComponent<T>();
            hole.PlayerName = playerName;
            hole.PlayerLevel = level;
            hole.ChangeSkin(skin);
            hole.SetHole(1);
            hole.SetLayer(layer);
            PlayerPool.Players.Add(hole);
            return hole;
        }
    }
}
